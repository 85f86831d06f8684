extern alias party;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DORRIFEN.Tests.Comm;
using ch.jalvetia.econ.Resx;
using Core.Logic.ProgrammerAccess;
using DORRIFEN.Communication.RemoteAccess;
using DORRIFEN.Logic;
using Jalvetia.Drarodex.Output;
using System.Collections.Generic;
using DORRIFEN.Data;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using jalvetia_ex1_bbc_battery_statistic;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using NUnit.Framework;
using RabbitMQ.Client;
using ChairSide = party::RemoteParty.ChairSide;
using ChairFileData = party::Jalvetia.Econ.Core.Comm.RemoteAccess.FileData;
using ChairUserInfo = party::Jalvetia.Econ.Core.Comm.RemoteAccess.UserInfo;

namespace DORRIFEN.Tests.RemoteAccess
{
    /// <summary>
    /// A remote support session through the real broker (tests/rabbitmq.sh) to the stand-in remote party.
    /// </summary>
    [TestFixture]
    public class RemoteAccessTests
    {
        private Uri broker;
        private string channelName;

        [SetUp]
        public void SetUp()
        {
            CommunicationSettings.Uri_FunnyToad = "amqp://guest:guest@127.0.0.1:5672/";
            broker = new Uri(CommunicationSettings.Uri_FunnyToad);
            channelName = "test-" + Guid.NewGuid();
            try
            {
                new ConnectionFactory { Uri = broker }.CreateConnection().Close();
            }
            catch (Exception ex)
            {
                if (Environment.GetEnvironmentVariable("CI") == "true")
                    Assert.Fail("RabbitMQ broker not reachable: " + ex.Message);
                Assert.Ignore("RabbitMQ broker not reachable (run tests/rabbitmq.sh): " + ex.Message);
            }
        }

        [Test]
        public void SessionReadsAndWritesValuesFilesAndChats()
        {
            using (var chair = new ChairSide(broker, channelName, "secret"))
            using (var client = new RemoteClient(new RemoteClientSettings()))
            {
                chair.Device.SetBinary(0x1234, Encoding.UTF8.GetBytes("X1-0042\0"));
                chair.Device.AddFile("/ERRORS/SYSEXC01.XL", new byte[] { 1, 2, 3 });
                chair.Device.SetValue(0x77, 0x0504);
                chair.User = new ChairUserInfo { UserId = "0", AccessLevel = "Service", Name = "Chair" };
                string chairGot = null, clientGot = null;
                var chatArrived = new ManualResetEventSlim();
                chair.ChatMessageReceived += (s, e) => chairGot = e;
                client.ChatMessageReceived += (s, e) => { clientGot = e; chatArrived.Set(); };

                client.OpenChannel(broker, channelName, "secret");
                Assert.AreEqual(ConnectError.Ok, client.ConnectAsync().Result);
                Assert.AreEqual(ChairSide.ProtocolVersion, client.ServerProtocolVersion);
                Assert.AreEqual(AuthenticationResult.successful, client.Authenticate(new UserInfo { UserId = "7", Name = "Tech" }, out var remoteUser));
                Assert.AreEqual("Chair", remoteUser.Name);

                var values = client.ReadGobexStringsBulk(new System.Collections.Generic.List<uint> { 0x1234, 0x9999 });
                Assert.AreEqual("X1-0042", values[0x1234]);
                Assert.IsNull(values[0x9999]);
                Assert.IsTrue(client.WriteByteArrayToSystem(0x55, new byte[] { 9, 8 }).Result);
                CollectionAssert.AreEqual(new byte[] { 9, 8 }, chair.Device.GetBinary(0x55));
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, client.ReadFileAsync("/ERRORS/SYSEXC01.XL", null, false).Result);
                var monitorValue = new byte[2];
                Assert.IsTrue(client.GetMonitorValue(0x77, monitorValue));
                CollectionAssert.AreEqual(new byte[] { 4, 5 }, monitorValue);

                client.SendChatMessage("Hello chair");
                Assert.AreEqual("Hello chair", chairGot);
                chair.SendChatMessage("Hello support");
                Assert.IsTrue(chatArrived.Wait(5000));
                Assert.AreEqual("Hello support", clientGot);
            }
        }

        [Test]
        public void GobexValuesAndSystemBlocksReadAndWritten()
        {
            using (var chair = new ChairSide(broker, channelName, "secret"))
            using (var client = new RemoteClient(new RemoteClientSettings()))
            {
                chair.Device.SetValue(0x80CD0001, 1234);
                chair.Device.SetValue(0x80CD0002, unchecked((uint)-5));
                chair.Language = (uint)Jalvetia.Drarodex.Output.ELanguage.EE_LANGUAGE_DEUTSCH;
                client.OpenChannel(broker, channelName, "secret");
                Assert.AreEqual(ConnectError.Ok, client.ConnectAsync().Result);
                Assert.AreEqual(Jalvetia.Drarodex.Output.ELanguage.EE_LANGUAGE_DEUTSCH, client.EconRLanguage);

                var gobex = Joined(client).Gobex;
                try
                {
                    var param = NewInt32(0x80CD0001);
                    Assert.AreEqual(1234, ((Int32Parameter)gobex.DoReadGobexValue(param, 5000)).ActualValue);
                    param.PendingWriteValue = 77;
                    var written = new TaskCompletionSource<bool>();
                    gobex.DoWriteGobexValue(param, (sender, ok) => written.SetResult(ok));
                    Assert.IsTrue(written.Task.Wait(5000) && written.Task.Result);
                    Assert.IsTrue(chair.Device.TryGetValue(0x80CD0001, out var value));
                    Assert.AreEqual(77u, value);

                    var bulk = new TaskCompletionSource<Dictionary<uint, byte[]>>();
                    gobex.DoReadGobexBulkValuesAsync(new List<BaseParameter> { NewInt32(0x80CD0001), NewInt32(0x80CD0002), NewInt32(0x80CD0003) }, null,
                        (sender, values) => bulk.SetResult(values));
                    Assert.IsTrue(bulk.Task.Wait(5000));
                    CollectionAssert.AreEqual(BitConverter.GetBytes(77), bulk.Task.Result[0x80CD0001]);
                    CollectionAssert.AreEqual(BitConverter.GetBytes(-5), bulk.Task.Result[0x80CD0002]);
                    param.PendingWriteValue = 78;
                    Assert.IsTrue(gobex.DoWriteGobexValueAsync(param).Wait(5000));
                    // The task ends only when the remote write is done.
                    Assert.IsTrue(chair.Device.TryGetValue(0x80CD0001, out value));
                    Assert.AreEqual(78u, value);

                    var statistics = new BatteryStatisticData { maxLimitBatteryVoltage = 28.5f };
                    Assert.AreEqual(SystemWritingResponse.SUCCESS, gobex.DoResetBatteryStatisticConfigAsync(statistics).Result);
                    var stored = ProtoBuf.Serializer.Deserialize<BatteryStatisticData>(
                        new System.IO.MemoryStream(gobex.ReadByteArrayFromSystem((uint)Jalvetia.Drarodex.Output.Guids.GUID_CBELE_METADATA_DSC011_RO)));
                    Assert.AreEqual(28.5f, stored.maxLimitBatteryVoltage);
                }
                finally
                {
                    GobexHandlerInstance.Uninstall();
                }
            }
        }

        [Test]
        public void TheProgrammerStateOfTheChairChangesThroughTheSession()
        {
            using (var chair = new ChairSide(broker, channelName, "secret"))
            using (var client = new RemoteClient(new RemoteClientSettings()))
            {
                client.OpenChannel(broker, channelName, "secret");
                Assert.AreEqual(ConnectError.Ok, client.ConnectAsync().Result);
                var handler = ProgrammerStateMachineHandler.CreateHandler(Joined(client));
                try
                {
                    Assert.IsTrue(handler.DoChangeProgrammerStateAsync(EAccessMode.EE_ACCESS_MODE_CONFIGURABLE).Result);
                    Assert.AreEqual(State.Configurable, handler.GetActualProgrammerState());
                    Assert.IsTrue(chair.Device.TryGetValue((uint)Jalvetia.Drarodex.Output.Guids.GUID_X1_PROGRAMMER_ACCESS_STATUS_RO, out var state));
                    Assert.AreEqual((uint)State.Configurable, state);
                }
                finally
                {
                    handler.Dispose();
                    GobexHandlerInstance.Uninstall();
                }
            }
        }

        [Test]
        public void MediaFilesGoBothWaysAndTheSpecialFileNamesReachTheChair()
        {
            using (var chair = new ChairSide(broker, channelName, "secret"))
            using (var client = new RemoteClient(new RemoteClientSettings()))
            {
                ChairFileData chairGot = null;
                FileData clientGot = null;
                var fileArrived = new ManualResetEventSlim();
                chair.MediaFileReceived += (s, e) => chairGot = e;
                client.MediaFileReceived += (s, e) => { clientGot = e; fileArrived.Set(); };
                client.OpenChannel(broker, channelName, "secret");
                Assert.AreEqual(ConnectError.Ok, client.ConnectAsync().Result);
                Assert.IsTrue(client.IsMediaFileSupported());

                client.SendMediaFile("photo.jpg", new byte[] { 1, 2, 3 }, null);
                Assert.AreEqual("photo.jpg", chairGot.fileName);
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, chairGot.data);
                chair.SendMediaFile(new ChairFileData { fileName = "seat.png", data = new byte[] { 7, 8 }, totalSize = 2 });
                Assert.IsTrue(fileArrived.Wait(5000));
                Assert.AreEqual("seat.png", clientGot.fileName);
                CollectionAssert.AreEqual(new byte[] { 7, 8 }, clientGot.data);

                client.SetSpecialFileNames("\\PHOTOS", "8FA00001.bin");
                Assert.AreEqual("\\PHOTOS", chair.PhotoAlbumDirectory);
                Assert.AreEqual("8FA00001.bin", chair.InfraredConfigurationFile);
            }
        }

        [Test]
        public void SessionReportsTheRemainingTimeAndTheLinkQualityUntilTheChairIsGone()
        {
            var chair = new ChairSide(broker, channelName, "secret");
            using (var client = new RemoteClient(new QuickPingSettings()))
            {
                int countdown = 0;
                var countdownArrived = new ManualResetEventSlim();
                var qualities = new System.Collections.Concurrent.BlockingCollection<ConnectionQuality>();
                string error = null;
                client.RemoteTimeoutCountdown += (s, e) => { countdown = e; countdownArrived.Set(); };
                client.UpdateConnectionQuality += (s, e) => qualities.Add(e.Quality);
                client.CommunicationFatalError += (s, e) => error = e;
                client.OpenChannel(broker, channelName, "secret");
                Assert.AreEqual(ConnectError.Ok, client.ConnectAsync().Result);

                chair.SendTimeoutCountdown(3725);
                Assert.IsTrue(countdownArrived.Wait(5000));
                Assert.AreEqual(3725, countdown);
                Assert.IsTrue(qualities.TryTake(out var quality, 5000));
                Assert.AreEqual(ConnectionQuality.Good, quality);

                chair.Dispose();
                while (qualities.TryTake(out quality, 5000) && quality != ConnectionQuality.Bad)
                {
                }
                Assert.AreEqual(ConnectionQuality.Bad, quality);
                Assert.AreEqual(AppResources.Msg_Connection_Lost, error);
            }
        }

        /// <summary>
        /// The link is checked every PingResponseTimeout; a short one keeps the test short.
        /// </summary>
        private class QuickPingSettings : RemoteClientSettings
        {
            public override int PingResponseTimeout => 500;
        }

        /// <summary>
        /// The session's proxy as RemoteProxy.CreateInterface joins it: the client and the program's GobexHandler
        /// reading and writing through it (made without the constructor that asks the WPF App for services).
        /// </summary>
        private static RemoteProxy Joined(RemoteClient client)
        {
            var proxy = new RemoteProxy();
            typeof(RemoteProxy).GetProperty(nameof(RemoteProxy.Interface)).SetValue(proxy, client);
            typeof(RemoteProxy).GetProperty(nameof(RemoteProxy.Gobex)).SetValue(proxy, GobexHandlerInstance.Install(("_remoteAccess", client)));
            return proxy;
        }

        private static Int32Parameter NewInt32(uint guid)
        {
            return new Int32Parameter { Guid = guid, DataType = ParameterDataType.Int32, Int32ParamTypeRef = new Int32ParameterType() };
        }

        [Test]
        public void WrongSharedSecretIsReportedAndNothingDecrypts()
        {
            using (var chair = new ChairSide(broker, channelName, "secret"))
            using (var client = new RemoteClient(new RemoteClientSettings()))
            {
                string chairGot = null, error = null;
                chair.ChatMessageReceived += (s, e) => chairGot = e;
                client.CommunicationFatalError += (s, e) => error = e;

                client.OpenChannel(broker, channelName, "wrong secret");
                Assert.AreEqual(ConnectError.WrongChannelOrKey, client.ConnectAsync().Result);
                Assert.AreEqual(AppResources.Msg_WrongChannelOrKey, error);
                client.SendChatMessage("Hello chair");
                Assert.IsNull(chairGot);
            }
        }
    }
}
