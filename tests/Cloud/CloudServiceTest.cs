/*
 * Runs the cloud client calls against a local CloudServer on a free loopback port. SetUp adds one
 * user with access for domain 9, starts the server, and sends user storage to a new temp folder.
 * It then builds a LegacyCloudService with no URL and points the shared static URL at the local
 * server. TearDown stops the server and deletes the folder. The tests cover online and offline
 * login, feature lists, device registration, configuration upload, connection-log sessions and the
 * parsing of server time text.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CloudServer;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Request;
using Jalvetia.Econ.Cloud.Models.Request.Body;
using Jalvetia.Econ.Cloud.Services;
using Jalvetia.Econ.Core.Logic.CloudClient;
using NUnit.Framework;

namespace DORRIFEN.Tests.Cloud
{
    /// <summary>
    /// The cloud jobs through the client library, against the cloud stand-in on this machine.
    /// </summary>
    [TestFixture]
    public class CloudServiceTest
    {
        private CloudServer.CloudServer _server;
        private LegacyCloudService _cloud;
        private string _dataFolder;
        private readonly CloudUserLogin _login = new CloudUserLogin { Username = "tech@example.org", Password = "secret" };

        [SetUp]
        public void SetUp()
        {
            // Binding to port 0 makes the system pick a free port, and the listener is stopped at
            // once so the server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _server = new CloudServer.CloudServer();
            var user = new CloudUser { Id = 42, Username = _login.Username, Password = _login.Password, FirstName = "Ada" };
            // Access level 8 for domain 9, valid for 30 days, is what the login test later reads
            // back as (EAccessLevel)8.
            user.Access.Add(new CloudAccess { DomainCode = 9, AccessLevel = 8, AccessLevelExpiration = DateTime.Now.AddDays(30), RevalidatePeriod = 3600 });
            _server.Users.Add(user);
            _server.Start(port);

            _dataFolder = Path.Combine(Path.GetTempPath(), "cloudtest-" + Guid.NewGuid());
            // DataFolder is static, so stored and offline users go to the temp folder that
            // TearDown removes.
            UsersStorageWrapper.DataFolder = _dataFolder;
            // Built at start with the default address, as AppRegistrations does; then the main
            // window's address box points the program at the stand-in.
            CloudServiceClientBase.Url = null;
            _cloud = new LegacyCloudService(new UsersStorageWrapper());
            CloudServiceClientBase.Url = $"http://127.0.0.1:{port}/";
        }

        [TearDown]
        public void TearDown()
        {
            _server.Stop();
            // Directory.Delete throws on a missing folder, and a test that stores nothing may
            // never create it.
            if (Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }
        }

        [Test]
        public async Task LoginReadsUserAndAccessLevel_WrongPasswordIsRefused()
        {
            // Fails early if the server cannot be reached, before any login is tried.
            Assert.IsTrue(await _cloud.IsCloudHostServiceAccessibleAsync());

            var details = await _cloud.GetUserDetails(_login);

            Assert.AreEqual(ResponseStatusCode.Ok, details.StatusCode);
            Assert.AreEqual(42, details.Id);
            Assert.AreEqual((EAccessLevel)8, details.FindAccess(9).AccessLevel);
            Assert.IsTrue(details.FindAccess(9).IsValid());
            // A successful login stores its details as CurrentUserDetails.
            Assert.AreSame(details, _cloud.CurrentUserDetails);

            var refused = await _cloud.GetUserDetails(new CloudUserLogin { Username = _login.Username, Password = "wrong" });
            Assert.AreEqual(ResponseStatusCode.InvalidCredentials, refused.StatusCode);
            // A refused login returns InvalidCredentials and leaves the earlier details as the
            // current user.
            Assert.AreSame(details, _cloud.CurrentUserDetails);
        }

        [Test]
        public async Task FeaturesOfTheLicenceAreRead()
        {
            // The server looks features up by the request path without its leading slash, query
            // included, so this entry answers "/pro?domainCode=9".
            _server.Features["pro?domainCode=9"] = new System.Collections.Generic.List<CloudFeature> { new CloudFeature { Feature = "RemoteCanConnect", ReadAccessLevel = 8, WriteAccessLevel = 9 } };

            var response = await _cloud.GetFeatures("/pro?domainCode=9");

            Assert.AreEqual(ResponseStatusCode.Ok, response.StatusCode);
            // The feature name text is mapped onto the FeatureType enum, and write level 9 becomes
            // (EAccessLevel)9.
            Assert.AreEqual(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.RemoteCanConnect, response.FeatureAccess.Single().Feature);
            Assert.AreEqual((EAccessLevel)9, response.FeatureAccess.Single().WriteAccessLevel);
            // Nothing is stored for the basic path, so that request does not end with Ok.
            Assert.AreNotEqual(ResponseStatusCode.Ok, (await _cloud.GetFeatures("/basic?domainCode=9")).StatusCode);
        }

        [Test]
        public async Task RegisteredDeviceIsListedAtNextLogin()
        {
            var request = new RegisterProgrammingDeviceRequest
            {
                Hardware = "PC",
                OperatingSystem = MachineInfo.GetOs(),
                UniversallyUniqueIdentifier = MachineInfo.DeviceUuid(),
                Name = "Workshop PC"
            };

            var result = await _cloud.RegisterProgrammingDevice(_login, request);

            Assert.AreEqual(ResponseStatusCode.Ok, result.StatusCode);
            // The server files registered devices under the machine's UUID.
            Assert.AreEqual(MachineInfo.DeviceUuid(), _server.Users[0].Devices.Keys.Single());
            var details = await _cloud.GetUserDetails(_login);
            // The registered name comes back in the device list of the next login's details.
            Assert.AreEqual("Workshop PC", details.ProgrammingDevice.RegisteredDevices.Single().Name);
        }

        [Test]
        public async Task ConfigurationFileIsHeldByServer()
        {
            // The bytes include CR LF, a zero and 255, so any text or line-ending conversion on
            // the way would change the content and fail the compare.
            var content = new byte[] { 1, 2, 13, 10, 0, 255, 45, 45 };
            var config = new ChairConfiguration
            {
                UserEmail = _login.Username,
                Password = _login.Password,
                ConfigurationFileName = "chair.xpa",
                ChairSeriaNumber = "12345678",
                Configuration = content
            };

            // Uses a separate CloudServiceClient that sends to the service's ApiUrl.
            Assert.IsTrue(await new CloudServiceClient().SendConfigurationFile(_cloud.ApiUrl, config));

            var held = _server.ConfigurationFiles.Single();
            Assert.AreEqual("12345678", held.ChairSerialNumber);
            Assert.AreEqual("chair.xpa", held.FileName);
            CollectionAssert.AreEqual(content, held.Content);
        }

        [Test]
        public async Task ConnectionLogSessionIsOpenedAddedToAndEnded()
        {
            var client = new CloudServiceClient();
            // The session id returned on creation ties the later add and end calls to the same
            // server session.
            var sessionId = await client.CreateConnectionLogSessionAsync(new ConnectionLogSessionCreate
            {
                UserEmail = _login.Username, Password = _login.Password, UserIdDorriFen = "42", WheelchairSn = "N/A"
            });
            await client.AddToConnectionLogSessionAsync(new ConnectionLogSessionAdd { UserEmail = _login.Username, Password = _login.Password, SessionID = sessionId });
            await client.EndConnectionLogSessionAsync(new ConnectionLogSessionEnd
            {
                UserEmail = _login.Username, Password = _login.Password, SessionID = sessionId, ConnectionTermination = "SessionDisconnected"
            });

            var session = _server.Sessions[sessionId];
            Assert.AreEqual("42", (string)session.Created["userIdDorriFen"]);
            // One add call gives exactly one entry.
            Assert.AreEqual(1, session.Entries);
            Assert.AreEqual("SessionDisconnected", session.Termination);
            // Once the session has ended, adding to it throws.
            Assert.ThrowsAsync<Exception>(() => client.AddToConnectionLogSessionAsync(
                new ConnectionLogSessionAdd { UserEmail = _login.Username, Password = _login.Password, SessionID = sessionId }));
        }

        [Test]
        public async Task OfflineLoginChecksPin()
        {
            var details = await _cloud.GetUserDetails(_login);
            // Stores PIN 1234 for user 42 together with the online details, then clears the
            // current user so that only the offline login can set it again.
            _cloud.UpdateOfflinePin(new OfflineLogin { Id = 42, Pin = "1234" }, details);
            _cloud.CurrentUserDetails = null;

            // A wrong PIN is refused and no current user is set.
            var refused = _cloud.GetUserDetailsOffline(new OfflineLogin { Id = 42, Pin = "4321" });
            Assert.AreEqual(ResponseStatusCode.InvalidCredentials, refused.StatusCode);
            Assert.IsNull(_cloud.CurrentUserDetails);

            var offline = _cloud.GetUserDetailsOffline(new OfflineLogin { Id = 42, Pin = "1234" });
            Assert.AreEqual(ResponseStatusCode.Ok, offline.StatusCode);
            // The offline details keep the access level of the earlier online login.
            Assert.AreEqual((EAccessLevel)8, offline.FindAccess(9).AccessLevel);
            Assert.AreSame(offline, _cloud.CurrentUserDetails);
            // Recording offline time for domain 9 makes HasOfflineTime true, and a fresh storage
            // wrapper reads user 42 back from disk.
            _cloud.UpdateOfflineTime(new OfflineLogin { Id = 42 }, 9);
            Assert.IsTrue(_cloud.HasOfflineTime);
            Assert.AreEqual(42, new UsersStorageWrapper().OfflineUsers().Single().UserId);
        }

        [Test]
        public void AGmtTimeIsTakenAsUniversalTime()
        {
            // GMT is read as UTC, so 12:00 GMT is expected as 12:00 UTC converted to the machine's
            // local time.
            var local = Jalvetia.Econ.Core.Utilities.CloudClientTools.TextToDateTime("Sat Jul 01 12:00:00 GMT 2023", new System.Globalization.CultureInfo("en-US"));

            Assert.AreEqual(TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2023, 7, 1, 12, 0, 0), TimeZoneInfo.Local), local);
        }

        [Test]
        public void AnEdtTimeGetsNoExtraHour()
        {
            var local = Jalvetia.Econ.Core.Utilities.CloudClientTools.TextToDateTime("Sat Jul 01 12:00:00 EDT 2023", new System.Globalization.CultureInfo("en-US"));

            // EDT is UTC minus four hours with daylight saving already included, so 12:00 EDT is
            // expected as 16:00 UTC converted to local time.
            Assert.AreEqual(TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2023, 7, 1, 16, 0, 0), TimeZoneInfo.Local), local);
        }
    }
}
