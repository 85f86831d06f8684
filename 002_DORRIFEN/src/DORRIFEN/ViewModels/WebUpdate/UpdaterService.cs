/*
 * Launches the installer, uploads seat presets and updates firmware on a connected system, handing
 * the actual transfers to the system file access service. That service's progress notifications
 * are re-raised through UploadSeatProgress and UploadFirmwareProgress, with firmware progress also
 * logged. A firmware update runs UpdateFirmware, which may first ask for confirmation through
 * IsPatchApplicable. It then parses the file as an XfpFile and calls WriteFileToSystem.
 * WriteFileToSystem keeps the machine awake and pauses the cloud idle service while the write
 * runs. The version queries, cancel and folder removal pass straight through to the same service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Core.Logic.WebUpdater;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Logic.EmergencyFwUpload;
using DORRIFEN.Utilities.Authenticode;
using DORRIFEN.Utilities.Execution;
using Prism.Services.Dialogs;
using jalvetia.x1menutree.v00;
using belviVel;
using X1FlashWriterLib.Core;

namespace DORRIFEN.ViewModels.WebUpdate
{
	public class UpdaterService
    {
        private readonly ICloudServiceProvider _cloudProvider;
        private readonly ISystemFileAccessService _systemFileAccessService;
        private readonly INotificationDialogService _notificationDialogService;

        public UpdaterService(ICloudServiceProvider cloudServiceProvider, ISystemFileAccessService systemFileAccessService, INotificationDialogService notificationDialogService)
        {
            _cloudProvider = cloudServiceProvider;
            _systemFileAccessService = systemFileAccessService;
            _notificationDialogService = notificationDialogService;

            // Unsubscribing before subscribing means each progress handler is attached only once
            // to the service, so progress is not relayed twice.
            _systemFileAccessService.NotifyProgressOfFwUpdate -= DisplayProgress;
            _systemFileAccessService.NotifyProgressOfFwUpdate += DisplayProgress;

            _systemFileAccessService.NotifyProgressOfSeatPresetsUpdate -= DisplayProgressSeat;
            _systemFileAccessService.NotifyProgressOfSeatPresetsUpdate += DisplayProgressSeat;
        }

        /// <summary>
        /// Provide notifications that the progress of the upload of the seat presets.
        /// </summary>
        public event EventHandler<int> UploadSeatProgress;

        /// <summary>
        /// Provide notifications that the progress of the upload of the firmware.
        /// </summary>
        public event EventHandler<int> UploadFirmwareProgress;

        /// <summary>
        /// Starts the econ installer.
        /// </summary>
        public void StartEconInstaller()
        {
            // The using block disposes only this Process object; the started installer keeps
            // running after the block ends.
            using (Process setupProcess = new Process())
            {
                // The installer starts only when its Authenticode signature check passes;
                // otherwise an error message is shown and the window stays open.
                if (AuthenticodeTools.IsTrusted(EconEnvironment.EconSetupExeFilePath, true, null))
                {
                    setupProcess.StartInfo = new ProcessStartInfo(EconEnvironment.EconSetupExeFilePath, string.Empty);
                    setupProcess.Start();

                    // The main window is closed right after the installer starts, and both
                    // Application.Current and MainWindow may be null.
                    Application.Current?.MainWindow?.Close();
                }
                else
                {
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Installer_Signature_Invalid);
                }
            }
        }

        
        public async Task<bool> UploadFileSeatPresets()
        {
            var result = false;
            // A null path returns false without touching the file system; a path to a missing file
            // makes ReadAllBytes throw to the caller.
            if (EconEnvironment.EconSeatPresetsBinFilePath != null)
            {
                byte[] file = File.ReadAllBytes(EconEnvironment.EconSeatPresetsBinFilePath);
                result = await _systemFileAccessService.UploadFile(2179072012, file);
            }
            return result;
        }

        // Event to the UI with the progress of the upload
        private void DisplayProgressSeat(object sender, int progress)
        {
            UploadSeatProgress?.Invoke(sender, progress);
        }

        // Event to the UI with the progress of the upload
        private void DisplayProgress(object sender, int progress)
        {
            // Logging is skipped when no logger has been set up, but progress is still forwarded
            // to the UI.
            if (EconLogger.Log != null)
            {
                EconLogger.Log.Debug($"The upload file to system progress is: {progress}");
            }
            
            UploadFirmwareProgress?.Invoke(sender, progress);
        }

        public async Task<bool> UpdateFirmware(string filename = "")
        {
            // Result starts as true, so declining the confirmation dialog returns true even though
            // nothing is written.
            var result = true;

            var deviceList = XpaDataContainerBase.Current().DeviceList;
            // The null check on deviceList short-circuits before IsPatchApplicable, which
            // enumerates the same list without its own null guard.
            var isPatchApplicable = deviceList != null && IsPatchApplicable();

            if (deviceList != null && deviceList.Count > 0 &&  isPatchApplicable )
            {
                // btnResult stays No unless the dialog callback sets it. Closing the dialog any
                // way other than Yes therefore aborts the update.
                var btnResult = ButtonResult.No;
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Txt_popupFwUpdateBth, NotificationDialogButton.YesNo, r => btnResult = r.Result);

                if (btnResult != ButtonResult.Yes) 
                {
                    return result;
                }
            }

            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    // The whole file is read into memory and parsed from a MemoryStream.
                    var xfpBytes = File.ReadAllBytes(filename);

                    MemoryStream tempFwSourceStream = new MemoryStream(xfpBytes);
                    XfpFile _xfpFile;

                    try
                    {
                        _xfpFile = new XfpFile(filename, tempFwSourceStream);
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be parsed as XFP is deleted from disk before the
                        // exception is rethrown to the outer handler.
                        File.Delete(filename);
                        result = false;
                        throw ex;
                    }
                    result = await WriteFileToSystem(_xfpFile);
                }
                else
                {
                    // An empty filename shows a prompt to select a file; result stays true in this
                    // case.
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_SelectXFPFirst);
                }
            }
            catch (Exception exception)
            {
                result = false;
                if (EconLogger.Log != null)
                {
                    EconLogger.Log.Error($"FirmwareUpdate failed: {exception}");
                }

                // Sleep is resumed here because a throw inside WriteFileToSystem skips that
                // method's own ResumeSleep call.
                PowerManagement.ResumeSleep();
            }

            return result;
        }

        private async Task<bool> WriteFileToSystem(XfpFile xfpFile)
        {
            // Before you start
            PowerManagement.DisableSleep();

            // The cloud idle service is paused for the length of the write and restarted
            // afterwards; a null provider skips both calls.
            _cloudProvider?.StopIdleService();
            var result = await _systemFileAccessService.WriteXfp(xfpFile, false);
            PowerManagement.ResumeSleep();
            _cloudProvider?.StartIdleService();
            

            return result;
        }

        public bool IsPatchApplicable()
        {
            var applyPatch = false;
            var patchApplicableDevices = new List<string>(); 
            var emFwUpload = new EmFwUpload();
            // When the stored patch job config cannot be read, a default PatchJobs is written back
            // and checked instead.
            var patchJobs = emFwUpload.ReadPatchJobs();
            if(patchJobs == null)
            {

                //  handle the case if config cannot be loaded (should normally exists)
                EconLogger.Log.Debug("Execute patch jobs: failed to load PatchJobs config data");
                patchJobs = new PatchJobs();
                emFwUpload.StorePatchJobs(patchJobs);
                EconLogger.Log.Debug("Execute patch jobs: default PatchJobs config data restored");
            }
            foreach (PatchJob patchJob in patchJobs.AllPatchJobs)
            {
                // The list is cleared for each patch job, so its count only reflects devices
                // matching the current job.
                patchApplicableDevices.Clear();
                foreach (var device in XpaDataContainerBase.Current().DeviceList)
                {
                    // Trim removes NUL characters from both ends of the model number, so "AB\0\0"
                    // becomes "AB" before it is matched against PatchedDevices.
                    var modelNumber = device.HwVersion.ModelNumber.Trim((char)0x00);
                    if (patchJob.PatchedDevices.Contains(modelNumber))
                    {
                        VersionsInfoContext deviceHwVersion = new VersionsInfoContext();
                        deviceHwVersion.MajorVersion = device.HwVersion.MajorVer;
                        deviceHwVersion.MinorVersion = device.HwVersion.MinorVer;

                        VersionsInfoContext deviceSwVersion = new VersionsInfoContext();
                        deviceSwVersion.MajorVersion = device.MainStMgrSwVersion.Major;
                        deviceSwVersion.MinorVersion = device.MainStMgrSwVersion.Minor;
                        deviceSwVersion.ReleaseVersion = device.MainStMgrSwVersion.Release;

                        VersionsInfoContext patchHwVersion = new VersionsInfoContext();
                        patchHwVersion.MajorVersion = patchJob.HwVersion.MajorVersion;
                        patchHwVersion.MinorVersion = patchJob.HwVersion.MinorVersion;

                        VersionsInfoContext patchSwVersion = new VersionsInfoContext();
                        patchSwVersion.MajorVersion = patchJob.StMgrSwVersion.MajorVersion;
                        patchSwVersion.MinorVersion = patchJob.StMgrSwVersion.MinorVersion;
                        patchSwVersion.ReleaseVersion = patchJob.StMgrSwVersion.ReleaseVersion;
                        // A device counts only when the hardware comparison returns 2 and the
                        // state manager software comparison returns 0; hardware compares major and
                        // minor, software also compares release.
                        if (VersionsInfoContext.CompareVersions(deviceHwVersion, patchHwVersion) == 2 &&
                            VersionsInfoContext.CompareVersions(deviceSwVersion, patchSwVersion) == 0)
                        {
                            patchApplicableDevices.Add(modelNumber);
                        }
                    }
                }
                // OR-ing across jobs means one matching device under any patch job makes the
                // result true.
                applyPatch = applyPatch || patchApplicableDevices.Count > 0;
            }

            return applyPatch;
        }

        public Task<uint> GetInstalledSeatPresetVersion()
        {
            // This and the next three methods forward directly to the system file access service.
            return _systemFileAccessService.GetInstalledSeatPresetVersion();
        }

        public Task<XfpVersion> GetInstalledFirmwareVersion()
        {
            return _systemFileAccessService.GetInstalledFirmwareVersion();
        }

        public void CancelSystemUpdate()
        {
            _systemFileAccessService.CancelSystemUpdate();
        }

        public void RemoveSystemUpdateFolder()
        {
           _systemFileAccessService.RemoveSystemUpdateFolder(); 
        }
    }
}
