/*
 * Runs WebUpdateProvider against a local UpdateServer that serves files from a fresh temporary
 * folder. It checks version lookup, downloads, release notes, package validation and certificate
 * checks. SetUp creates the folder, starts the server and the provider, and deletes earlier
 * downloads; TearDown disposes both and deletes the folder and the downloads again. Downloads go
 * to fixed EconEnvironment paths shared by all tests, so each test's File.Exists checks depend on
 * this cleanup on both sides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Core.Logic.WebUpdater;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Utilities;
using galvitix.econ.Core.Utilities;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Server;
using Jalvetia.Econ.Core.Utilities;
using NUnit.Framework;
using Prism.Events;
using X1FlashWriterLib.Core;

namespace DORRIFEN.Tests.WebUpdate
{
    /// <summary>
    /// The web update jobs through the update provider and the update screen's model, against the
    /// update server stand-in on this machine. The setup's Authenticode check (WinVerifyTrust) isn't
    /// tested here; the writing to the device is (SystemUpdateWriteTest).
    /// </summary>
    [TestFixture]
    public class WebUpdateTest
    {
        private UpdateServer.UpdateServer _server;
        private string _serverFolder;
        private WebUpdateProvider _provider;

        [SetUp]
        public void SetUp()
        {
            // A GUID in the folder name keeps each test's server files apart from every other run.
            _serverFolder = Path.Combine(Path.GetTempPath(), "UpdateServer" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_serverFolder);
            _server = new UpdateServer.UpdateServer(_serverFolder);
            _server.Start();
            _provider = new WebUpdateProvider();
            DeleteDownloads();
        }

        [TearDown]
        public void TearDown()
        {
            _provider.Dispose();
            _server.Dispose();
            Directory.Delete(_serverFolder, true);
            DeleteDownloads();
        }

        [Test]
        public void UpdateCheckAtTheSettingsAddressFindsNewerProgram()
        {
            // One line per product tag and version. There is no seat presets line, so that lookup
            // gives null below.
            File.WriteAllText(Path.Combine(_serverFolder, WebUpdateProvider.VersionListFile), "DorriFen 1.2.0\nFwPackage 2.3.4\n");
            // A test version would check at the settings' address (WebUpdateViewModel.WebUpdateUri); this build is a release
            // (VersionInfo.TestVersionFlag "0") and the view model needs WPF, so that rule isn't reached here and the versions are
            // checked at the stand-in's address. The settings file naming the stand-in is the setup of the release assertion.
            var savedPath = ApplicationStettingsProvider.SettingsFilePath;
            var events = new EventAggregator();
            var brand = new BrandManager(events, new AccessLevelModel(), new ProcessManager(), null);
            try
            {
                ApplicationStettingsProvider.SettingsFilePath = Path.Combine(_serverFolder, "EconSettings.xml");
                File.WriteAllText(ApplicationStettingsProvider.SettingsFilePath, $"<EconSettings><WebUpdateUri>{_server.Url}</WebUpdateUri></EconSettings>");
                ApplicationStettingsProvider.ApplicationConfigLoad(events, brand);
            }
            finally
            {
                // The previous settings path is restored even if the load throws, so later tests
                // read the usual file.
                ApplicationStettingsProvider.SettingsFilePath = savedPath;
            }

            var available = _provider.GetActualVersion(_server.Url, ProductTag.DorriFen);

            Assert.AreEqual("1.2.0", available.ToString());
            // 1.2.0 is newer than the running 1.1.9, and CompareVersions reports that as 1.
            Assert.AreEqual(1, VersionsInfoContext.CompareVersions(available, Running));
            Assert.IsNull(_provider.GetActualVersion(_server.Url, ProductTag.SeatPresets));
            // A release checks at the brand's address, the update server's, whatever the settings name (not called here).
            Assert.AreEqual(ServerSettings.UpdateServerUrl, brand.CurrentProcess.WebUpdateUri());
        }

        [Test]
        public void UnreachableServerGivesNoVersionAndAFailure()
        {
            var messages = new List<bool>();
            _provider.OnWebUpdateMessage += (message, success) => messages.Add(success);
            // The server is shut down before the request, so the lookup fails and exactly one
            // failure message is expected.
            _server.Dispose();

            Assert.IsNull(_provider.GetActualVersion(_server.Url, ProductTag.DorriFen));
            CollectionAssert.AreEqual(new[] { false }, messages);
        }

        [Test]
        public async Task FirmwarePackageAndSeatPresetsAreDownloadedToTheUpdateFolder()
        {
            // The seat presets file is 3 bytes and is the second download. The last progress value
            // asserted below equals that length.
            File.WriteAllBytes(Path.Combine(_serverFolder, "FW_Package.bin"), MakeXfp(2, 3, 4, new byte[100000]));
            File.WriteAllBytes(Path.Combine(_serverFolder, "seatpres.bin"), new byte[] { 1, 2, 3 });
            bool? completed = null;
            long lastProgress = 0;
            _provider.OnUpdateCompleted += success => completed = success;
            _provider.OnUpdateProgress += (size, progress, file) => lastProgress = progress;

            // Sources and targets are paired by list position.
            await _provider.WebUpdateStart(
                new List<string> { _server.Url + "FW_Package.bin", _server.Url + "seatpres.bin" },
                new List<string> { EconEnvironment.EconFirmwarePackageBinFilePath, EconEnvironment.EconSeatPresetsBinFilePath });

            Assert.AreEqual(true, completed);
            Assert.AreEqual(3, lastProgress);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, File.ReadAllBytes(EconEnvironment.EconSeatPresetsBinFilePath));
            // The version is read from the downloaded package at its fixed path and is the 2.3.4
            // that MakeXfp wrote.
            var downloaded = MetaFileReader.ReadLocalXfpVersion();
            Assert.AreEqual(new uint[] { 2, 3, 4 }, new[] { downloaded.Major, downloaded.Minor, downloaded.Release });
        }

        [Test]
        public async Task ReleaseNotesThatAreMissingAreReportedSo()
        {
            // Only two of the three release notes named below exist on the server.
            File.WriteAllText(Path.Combine(_serverFolder, "ECON-W_OEM_Setup.pdf"), "notes");
            File.WriteAllText(Path.Combine(_serverFolder, "FW_Package.pdf"), "notes");
            List<bool> reported = null;
            _provider.OnDownloadReleaseNotesCompleted += results => reported = results;

            await _provider.DownloadReleaseNotes(_server.Url, EconEnvironment.EconWebUpdateCachePath,
                new List<string> { "ECON-W_OEM_Setup.pdf", "FW_Package.pdf", "seatpres.pdf" }, new List<bool> { false, false, false });

            // One result per name, in order: the two present files give true, and the missing
            // seatpres.pdf gives false and leaves no file.
            CollectionAssert.AreEqual(new[] { true, true, false }, reported);
            Assert.IsTrue(File.Exists(EconEnvironment.EconSetupPdfFilePath));
            Assert.IsFalse(File.Exists(EconEnvironment.EconSeatPresetsPdfFilePath));
        }

        [Test]
        public async Task MissingDownloadFailsAndLeavesNoFile()
        {
            var messages = new List<bool>();
            bool? completed = null;
            _provider.OnWebUpdateMessage += (message, success) => messages.Add(success);
            _provider.OnUpdateCompleted += success => completed = success;

            // The server folder holds no FW_Package.bin here. The download fails with one failure
            // message and a false completion, and no partial file is left at the target.
            await _provider.WebUpdateStart(new List<string> { _server.Url + "FW_Package.bin" },
                new List<string> { EconEnvironment.EconFirmwarePackageBinFilePath });

            Assert.AreEqual(false, completed);
            CollectionAssert.AreEqual(new[] { false }, messages);
            Assert.IsFalse(File.Exists(EconEnvironment.EconFirmwarePackageBinFilePath));
        }

        [Test]
        public void CorruptFirmwarePackageIsRejected()
        {
            // Flipping the last body byte leaves the stored CRC-32 unchanged, so it no longer
            // matches and the constructor throws.
            var package = MakeXfp(2, 3, 4, new byte[] { 5, 6, 7, 8 });
            package[package.Length - 1] ^= 0xFF;

            Assert.Throws<InvalidDataException>(() => new XfpFile("FW_Package.bin", new MemoryStream(package)));
            // Four bytes are shorter than the 28-byte header of seven words, and are rejected the
            // same way.
            Assert.Throws<InvalidDataException>(() => new XfpFile("FW_Package.bin", new MemoryStream(new byte[] { 0x54, 0xE8, 0, 0 })));
        }

        [Test]
        public void UpdateServerCertificateNeedsCleanTlsAndTheExpectedSubject()
        {
            // One 2048-bit key signs both self-signed certificates, each valid from a day ago to a
            // day ahead, so only their subjects differ.
            using (var rsa = RSA.Create(2048))
            using (var chain = new X509Chain())
            {
                var request = new CertificateRequest(CertificateTools.ExpectedCertificateSubject, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
                var other = new CertificateRequest("CN=other.example", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                    .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));

                // Accepted only with no TLS policy errors and the expected subject. A chain error
                // alone rejects it, and a wrong subject is rejected with an error text naming that
                // subject.
                Assert.IsTrue(CertificateTools.ValidateCertificate(cert, chain, SslPolicyErrors.None, CertificateTools.ExpectedCertificateSubject, out _));
                Assert.IsFalse(CertificateTools.ValidateCertificate(cert, chain, SslPolicyErrors.RemoteCertificateChainErrors, CertificateTools.ExpectedCertificateSubject, out _));
                Assert.IsFalse(CertificateTools.ValidateCertificate(other, chain, SslPolicyErrors.None, CertificateTools.ExpectedCertificateSubject, out var error));
                StringAssert.Contains("CN=other.example", error);
            }
        }

        /// <summary>
        /// The running program's version as the update screen compares it (its model's
        /// UpdateButtonState needs WPF at run time, so it isn't called here).
        /// </summary>
        private static VersionsInfoContext Running => new VersionsInfoContext { MajorVersion = 1, MinorVersion = 1, ReleaseVersion = 9 };

        /// <summary>
        /// Seven 32-bit words in BitConverter's byte order: tag, header length, version, a zero
        /// word and the CRC-32 of the body, followed by the body.
        /// </summary>
        private static byte[] MakeXfp(uint major, uint minor, uint release, byte[] body)
        {
            var header = new uint[] { (uint)DataBlockTypes.XfpHeader, XfpFile.HeaderLength, major, minor, release, 0u, Crc32.Compute(body) };
            return header.SelectMany(value => BitConverter.GetBytes(value)).Concat(body).ToArray();
        }

        /// <summary>
        /// Deletes each fixed download and release-notes path that exists, so the next test starts
        /// without them.
        /// </summary>
        private static void DeleteDownloads()
        {
            foreach (var file in new[] { EconEnvironment.EconFirmwarePackageBinFilePath, EconEnvironment.EconSeatPresetsBinFilePath,
                EconEnvironment.EconSetupPdfFilePath, EconEnvironment.EconFirmwarePackagePdfFilePath, EconEnvironment.EconSeatPresetsPdfFilePath })
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
    }
}
