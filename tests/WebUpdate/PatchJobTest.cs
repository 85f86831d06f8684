/*
 * Tests UpdaterService.IsPatchApplicable against patch jobs stored through EmFwUpload and one
 * power base device in the XPA data container. SetUp deletes the patch-jobs file, registers a
 * container holding the device and makes it the active one. TearDown undoes both, so each test
 * starts with no stored list. Tests change the device's versions in place after the service is
 * built, and the answer changes with them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using belviVel;
using Core.Logic.WebUpdater;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Logic.EmergencyFwUpload;
using DORRIFEN.ViewModels.WebUpdate;
using Jalvetia.Econ.Core.DataModel;
using jalvetia.x1menutree.v00;
using NUnit.Framework;
using X1FlashWriterLib.Core;

namespace DORRIFEN.Tests.WebUpdate
{
    /// <summary>
    /// The update screen's question whether a patch job of the stored patch-job list fits the
    /// connected system (UpdaterService.IsPatchApplicable over EmFwUpload's list).
    /// </summary>
    [TestFixture]
    public class PatchJobTest
    {
        /// <summary>
        /// The system-file service UpdaterService is built with; the patch check never calls it.
        /// </summary>
        private class UnusedFileAccess : ISystemFileAccessService
        {
            public event EventHandler<int> NotifyProgressOfSeatPresetsUpdate;
            public event EventHandler<int> NotifyProgressOfFwUpdate;

            /// <summary>
            /// Every member throws NotSupportedException, so a test fails at once if the code under
            /// test reaches the file service.
            /// </summary>
            public Task<bool> UploadFile(uint targetFilePath, byte[] presetsData) => throw new NotSupportedException();
            public Task<bool> WriteXfp(XfpFile xfpFile, bool localFiles) => throw new NotSupportedException();
            public Task<uint> GetInstalledSeatPresetVersion() => throw new NotSupportedException();
            public Task<XfpVersion> GetInstalledFirmwareVersion() => throw new NotSupportedException();
            public Task CancelSystemUpdate() => throw new NotSupportedException();
            public Task RemoveSystemUpdateFolder() => throw new NotSupportedException();
        }

        private X1TopoDevice _powerBase;
        private UpdaterService _updater;

        [SetUp]
        public void SetUp()
        {
            // Removes a list left by an earlier run; File.Delete does nothing when the file is
            // absent.
            File.Delete(EmFwUpload.PatchJobsFilePath);
            // The model number carries trailing NUL characters, yet the tests expect a job naming
            // X1-PB to match it, so the match has to disregard that padding.
            _powerBase = new X1TopoDevice
            {
                HwVersion = new X1HwVersionInfo { ModelNumber = "X1-PB\0\0", MajorVer = 1, MinorVer = 5 },
                MainStMgrSwVersion = new X1SwVersionInfo { Major = 1, Minor = 2, Release = 3 }
            };
            XpaDataContainer.getInstance().Add(new XpaContainerItem { Identifier = "PatchJobTest", DeviceList = new List<X1TopoDevice> { _powerBase } });
            XpaDataContainerBase.ActiveContainerName = "PatchJobTest";
            _updater = new UpdaterService(null, new UnusedFileAccess(), null);
        }

        [TearDown]
        public void TearDown()
        {
            XpaDataContainer.getInstance().Remove("PatchJobTest");
            XpaDataContainerBase.ActiveContainerName = string.Empty;
            File.Delete(EmFwUpload.PatchJobsFilePath);
        }

        [Test]
        public void WithoutAPatchJobListNothingAppliesAndTheEmptyDefaultIsStored()
        {
            // With no file, ReadPatchJobs gives null. After IsPatchApplicable the same read gives
            // an empty list, so the check stores an empty default list when none exists.
            Assert.IsNull(new EmFwUpload().ReadPatchJobs());

            Assert.IsFalse(_updater.IsPatchApplicable());

            CollectionAssert.IsEmpty(new EmFwUpload().ReadPatchJobs().AllPatchJobs);
        }

        [Test]
        public void AJobFitsOlderHardwareOfItsModelWithTheSameStartManagerOnly()
        {
            // Worked case: the device's hardware 1.5 is below the job's 2.0 (relation "<") and its
            // start manager 1.2.3 equals the job's 1.2.3 (relation "="), so the job applies.
            var job = new PatchJob
            {
                PatchedDevices = new List<string> { "X1-PB" },
                HwVersion = new VersionsInfoContext { MajorVersion = 2, MinorVersion = 0 },
                HwVersionRelation = "<",
                StMgrSwVersion = new VersionsInfoContext { MajorVersion = 1, MinorVersion = 2, ReleaseVersion = 3 },
                StMgrVersionRelation = "=",
                FwFiles = new List<string> { "pb.xfw" }
            };
            new EmFwUpload().StorePatchJobs(new PatchJobs { AllPatchJobs = new List<PatchJob> { job } });

            var stored = new EmFwUpload().ReadPatchJobs().AllPatchJobs[0];
            // ExecAction is never set on the job, yet it reads back as FwUpdate after the file
            // round trip.
            Assert.AreEqual(PatchJob.ActionType.FwUpdate, stored.ExecAction.ActionType);
            Assert.AreEqual("pb.xfw", stored.FwFiles[0]);
            Assert.IsTrue(_updater.IsPatchApplicable());

            // Release 4 makes the start manager 1.2.4, no longer equal to 1.2.3, so the job no
            // longer applies.
            _powerBase.MainStMgrSwVersion.Release = 4;
            Assert.IsFalse(_updater.IsPatchApplicable());

            _powerBase.MainStMgrSwVersion.Release = 3;
            // With the start manager matching again, hardware 2.5 is not below 2.0, so the job
            // fails on hardware alone.
            _powerBase.HwVersion.MajorVer = 2;
            Assert.IsFalse(_updater.IsPatchApplicable());
        }

        [Test]
        public void AFittingJobCountsEvenWhenALaterJobDoesNotFit()
        {
            var fits = new PatchJob
            {
                PatchedDevices = new List<string> { "X1-PB" },
                HwVersion = new VersionsInfoContext { MajorVersion = 2, MinorVersion = 0 },
                HwVersionRelation = "<",
                StMgrSwVersion = new VersionsInfoContext { MajorVersion = 1, MinorVersion = 2, ReleaseVersion = 3 },
                StMgrVersionRelation = "=",
                FwFiles = new List<string> { "pb.xfw" }
            };
            var other = new PatchJob
            {
                PatchedDevices = new List<string> { "X1-JS" },
                HwVersion = new VersionsInfoContext { MajorVersion = 2, MinorVersion = 0 },
                HwVersionRelation = "<",
                StMgrSwVersion = new VersionsInfoContext { MajorVersion = 1, MinorVersion = 2, ReleaseVersion = 3 },
                StMgrVersionRelation = "=",
                FwFiles = new List<string> { "js.xfw" }
            };
            // The device is not X1-JS, so the second job doesn't fit; one fitting job ahead of it
            // is still enough for a true answer.
            new EmFwUpload().StorePatchJobs(new PatchJobs { AllPatchJobs = new List<PatchJob> { fits, other } });

            Assert.IsTrue(_updater.IsPatchApplicable());
        }

        [Test]
        public void AnUpdateWithoutADeviceListDoesNotThrow()
        {
            // The job names only devices. The active container's DeviceList is null, and
            // UpdateFirmware with an empty path is still expected to return true.
            new EmFwUpload().StorePatchJobs(new PatchJobs { AllPatchJobs = new List<PatchJob> { new PatchJob { PatchedDevices = new List<string> { "X1-PB" } } } });
            XpaDataContainer.getInstance().Add(new XpaContainerItem { Identifier = "PatchJobTestNoDevices", DeviceList = null });
            XpaDataContainerBase.ActiveContainerName = "PatchJobTestNoDevices";
            try
            {
                Assert.IsTrue(_updater.UpdateFirmware(string.Empty).Result);
            }
            finally
            {
                // Only this second container is removed here; TearDown resets the active name and
                // removes the first container.
                XpaDataContainer.getInstance().Remove("PatchJobTestNoDevices");
            }
        }
    }
}
