/*
 * Uploads resource files to a connected device when the device lacks them. IsRequired picks a zip
 * package from the logical master's hardware type and software version, deletes the local cache
 * folder and extracts the package into it, setting EmergencyUploadActive and FilesUnpacked on the
 * connector. UploadMissingFiles runs that check if nothing is unpacked yet. It then asks the
 * device which cached files it lacks under InternalPath and sends each one through
 * EmergencyUploadMetaFile while a progress window is shown and the main window is disabled. Device
 * calls block on their async results, so these methods block the calling thread and marshal UI
 * work through the connector's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Ionic.Zip;

namespace DORRIFEN.Logic.Connector
{
    public class EmergencyUpdate
    {
        #region Private Fields

        /// <summary>
        /// Connector whose flags, proxy, progress window and dispatcher this class reads and
        /// writes; this class keeps no state of its own besides this reference.
        /// </summary>
        private readonly DeviceConnectorBase _deviceConnectorBase;

        #endregion

        public EmergencyUpdate(DeviceConnectorBase deviceConnectorBase)
        {
            _deviceConnectorBase = deviceConnectorBase;
        }

        internal string LocalCachePath => EconEnvironment.EconEmergencyUpdateCachePath;

        #region Checks

        internal void UploadMissingFiles()
        {
            // Once files are unpacked, the check is skipped; otherwise IsRequired runs, and the
            // upload stops unless it switched EmergencyUploadActive on.
            if (!_deviceConnectorBase.FilesUnpacked) { IsRequired(); if (!_deviceConnectorBase.EmergencyUploadActive) return; }

            var uploadList = new List<string>();

            //read local files
            var localDir = new DirectoryInfo(LocalCachePath);
            // Files are compared by name only: a file counts as missing when the device reports
            // nothing at InternalPath plus its name, and contents are not checked.
            var localMetaFilesEnumerable = localDir.EnumerateFiles();
            foreach (var file in localMetaFilesEnumerable)
            {
                var externalName = _deviceConnectorBase.InternalPath + file.Name;
                // Each existence check blocks until the device answers.
                var isExisting = _deviceConnectorBase.DeviceAccess.Gobex.IsFileExisting(externalName).GetAwaiter().GetResult();
                if (isExisting) continue;

                EconLogger.Log.Trace("Emergency upload. File " + file.Name + " not available -> marked for upload...");
                uploadList.Add(file.Name);
            }

            if (uploadList.Count > 0)
            {
                EconLogger.Log.Trace($"Emergency upload. {uploadList.Count} files need to be uploaded...");
                // The progress window is created and shown on the UI thread with Invoke, so it
                // exists before the first upload updates it.
                _deviceConnectorBase.Dispatcher.Invoke((Action)(() =>
                {
                    _deviceConnectorBase.Progress = new Progress
                    {
                        Owner = Application.Current?.MainWindow,
                        Title = AppResources.Txt_ProgressTitleUpdateResources,
                        IsIndeterminate = false,
                    };
                    if (Application.Current?.MainWindow != null)
                        Application.Current.MainWindow.IsEnabled = false;
                    _deviceConnectorBase.Progress.Show();
                }));
                // count gives each file its 1-based position; with three files the progress text
                // reads 1/3, 2/3 and 3/3.
                var count = 0;
                try
                {
                    foreach (var meta in uploadList)
                    {
                        count++;
                        EmergencyUploadMetaFile(meta, uploadList.Count, count);
                    }
                }
                catch (Exception e)
                {
                    // An upload failure stops the remaining files and is only logged; the finally
                    // block still closes the window and re-enables the main window.
                    EconLogger.Log.Error(e);
                }
                finally
                {
                    _deviceConnectorBase.Dispatcher.Invoke((Action)(() =>
                    {
                        _deviceConnectorBase.Progress.Close();
                        if (Application.Current?.MainWindow != null)
                            Application.Current.MainWindow.IsEnabled = true;
                    }));
                }
            }
        }

        /// <summary>
        /// Uploads one named file from the cache; the name is matched case-insensitively against
        /// the folder's files, and a name with no match uploads nothing.
        /// </summary>
        internal void EmergencyUploadMetaFile(string metaFile, int fileCount, int fileOrder)
        {
            // Does nothing unless IsRequired has switched emergency upload on.
            if (!_deviceConnectorBase.EmergencyUploadActive) return;

            EconLogger.Log.Trace("Emergency upload meta file: " + metaFile + "...");
            if (_deviceConnectorBase.DeviceAccess != null)
            {
                var localDir = new DirectoryInfo(LocalCachePath);
                var localMetaFilesEnumerable = localDir.EnumerateFiles();
                foreach (var file in localMetaFilesEnumerable)
                {
                    if (!file.Name.Equals(metaFile, StringComparison.InvariantCultureIgnoreCase)) continue;

                    // get the local bytes
                    var fileBytes = File.ReadAllBytes(file.FullName);
                    EconLogger.Log.Trace("Emergency upload. Uploading file " + file.Name + "...");
                    // A file count of zero means no shared progress window: the file is written
                    // with the connector's own progress handler and the state moves to LoadFiles.
                    // UploadMissingFiles passes at least 1, so its calls take the other path.
                    if (fileCount == 0)
                    {
                        _deviceConnectorBase.DeviceAccess.Gobex.WriteFileAsync(
                            _deviceConnectorBase.InternalPath + file.Name,
                            fileBytes,
                            _deviceConnectorBase.OnProgressChanged).GetAwaiter().GetResult();
                        _deviceConnectorBase.SetConnectedState(ConnectState.LoadFiles);

                        return;
                    }

                    // handle multiple files on progress bar
                    _deviceConnectorBase.Dispatcher.Invoke((Action)(() =>
                    {
                        _deviceConnectorBase.Progress.StatusText.Text = AppResources.Txt_ProgressStatusUpdateResources;
                        // Shows the position among all files, for example 2/5 for the second of
                        // five.
                        _deviceConnectorBase.Progress.TextOnProgress.Text = fileOrder.ToString() + "/" + fileCount.ToString();
                    }));
                    _deviceConnectorBase.DeviceAccess.Gobex.WriteFileAsync(
                        _deviceConnectorBase.InternalPath + file.Name,
                        fileBytes,
                        (o, prog) =>
                        {
                            _deviceConnectorBase.Dispatcher.Invoke((Action)(() =>
                            {
                                // Each progress report is marshalled to the UI thread before it
                                // touches the window.
                                _deviceConnectorBase.Progress.CurentProgress = prog;
                            }));
                        }).GetAwaiter().GetResult();

                    // Stops after the first matching file.
                    return;
                }
            }
            else
            {
                EconLogger.Log.Warn("Emergency upload. No connection to the system!");
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns true only when a package was chosen for the logical master and extracted; every
        /// false path leaves EmergencyUploadActive false.
        /// </summary>
        bool IsRequired()
        {
            // Cleared first, so any early return leaves the upload inactive.
            _deviceConnectorBase.EmergencyUploadActive = false;

            // if the local folder doesn't exist -> create it...
            if (!Directory.Exists(LocalCachePath))
            {
                Directory.CreateDirectory(LocalCachePath);
            }
            // ReSharper disable once InvertIf
            if (_deviceConnectorBase.NetTopoDevs != null)
            {
                // A logical master that is missing or not a supported hardware type falls through
                // to the generic check, and when that check is false the method ends with a
                // warning.
                var logMastDev = _deviceConnectorBase.NetTopoDevs.GetLogicalMaster<X1NetTopoDevice>();
                string zipFilename = null;
                if (logMastDev != null && IsPrideSupportedDeviceType(logMastDev))
                {
                    zipFilename = ManagePrideZipFilename(logMastDev);
                }
                else if (IsGenericSupportedDeviceType())
                {
                    zipFilename = null;
                }
                else
                {
                    EconLogger.Log.Warn("Emergency upload. No logical master found...");
                    return false;
                }

                // Switched on as soon as a package name is chosen; the catch below clears it again
                // if the package cannot be read or extracted.
                _deviceConnectorBase.EmergencyUploadActive = zipFilename != null;

                if (zipFilename == null)
                {
                    EconLogger.Log.Warn("Emergency upload. No zip file for the system version found/needed...");
                    return false;
                }

                // Now try to open zip and unpack it
                try
                {
                    // The package name is a bare file name, so it is resolved against the
                    // process's current directory.
                    using (var zip = ZipFile.Read(zipFilename))
                    {
                        var localDir = new DirectoryInfo(LocalCachePath);
                        if (localDir.Exists)
                        {
                            // The folder is deleted with all its subfolders; if deletion throws,
                            // the catch treats it like an unreadable package.
                            localDir.Delete(true);
                        }

                        // as some files need all the same name only differ in path,
                        // so we cant overwrite them, we need to delete the folder first
                        zip.ExtractAll(LocalCachePath, ExtractExistingFileAction.OverwriteSilently);
                        EconLogger.Log.Trace("Emergency upload. Files unpacked from " + zipFilename);
                        // While this stays true, UploadMissingFiles skips the check and uses the
                        // extracted files as they are.
                        _deviceConnectorBase.FilesUnpacked = true;
                    }
                }
                catch (Exception e)
                {
                    EconLogger.Log.Trace($"Emergency upload. Exception while handling zip package: {e}");
                    _deviceConnectorBase.EmergencyUploadActive = false;
                    return false;
                }
            }
            else
            {
                EconLogger.Log.Trace("Emergency upload. No topo devices found, unknown system version...");
                _deviceConnectorBase.EmergencyUploadActive = false;
                return false;
            }
            return true;
        }

        bool IsGenericSupportedDeviceType()
        {
            return false;
        }

        /// <summary>
        /// Maps the master's main application version to a package, comparing only major, minor and
        /// release because the fourth part is fixed at 0. For example, 1.74.20 gets Files
        /// 1.2.4.zip, 1.50.3 gets Files 1.1.18.zip and 1.20.0 gets Files 1.0.14.zip. Anything above
        /// 1.74.22, such as 1.74.23, gets null, which IsRequired reports as no package found.
        /// </summary>
        string ManagePrideZipFilename(X1NetTopoDevice logMastDev)
        {
            EconLogger.Log.Trace(
                $"Emergency upload. Current system version {logMastDev.MainApplicationSwVersion.Major}.{logMastDev.MainApplicationSwVersion.Minor}.{logMastDev.MainApplicationSwVersion.Release} ");

            var curVersion = new Version((int)logMastDev.MainApplicationSwVersion.Major,
                (int)logMastDev.MainApplicationSwVersion.Minor,
                (int)logMastDev.MainApplicationSwVersion.Release,
                0);

            // now check which zip to use
            String zipFilename;
            // If version higher then latest supported version, we cant provide a zip
            if (curVersion.CompareTo(new Version(1, 74, 22, 0)) > 0)
            {
                zipFilename = null;
            }
            else if (curVersion.CompareTo(new Version(1, 74, 16, 0)) >= 0)
            {
                zipFilename = @"Files 1.2.4.zip";
            }
            else if (curVersion.CompareTo(new Version(1, 32, 18, 0)) >= 0)
            {
                zipFilename = @"Files 1.1.18.zip";
            }
            else
            {
                zipFilename = @"Files 1.0.14.zip";
            }
            return zipFilename;
        }

        /// <summary>
        /// True only for the listed device type identifiers; any other logical master gets no
        /// versioned package.
        /// </summary>
        bool IsPrideSupportedDeviceType(X1NetTopoDevice logMastDev)
        {
            // Which hardware versions are supported?
            return logMastDev.HwVersion.DeviceTypeGuid == 0x8001000A ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80010019 ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80010010 ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80010028 ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80019046 ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80015029 ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80015034 ||
                   logMastDev.HwVersion.DeviceTypeGuid == 0x80015035;
        }

        #endregion
    }
}
