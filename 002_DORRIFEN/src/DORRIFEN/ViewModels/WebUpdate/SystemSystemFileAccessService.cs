/*
 * Sends firmware packages and seat preset data to a connected device through a shared
 * GobexHandler, or writes firmware to a local "Update" folder, and reads back the installed
 * firmware and preset versions. WriteXfp loads the existing xfwlist.xpb, which is a protobuf
 * payload followed by a 4-byte CRC32. It updates that list in place while choosing which package
 * entries changed, then writes the list before the changed files. Each device transfer reports
 * through OnFirmwareUpdateProgress, which turns per-file percent into overall percent. Static
 * flags record an unreadable list or preset file and short-circuit version queries until a
 * disconnect or an update run resets them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using belviVel;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using Jalvetia.Econ.Core.Utilities.Logging;
using galvitix.econ.Core.Utilities;
using Jalvetia.Econ.Infrastructure.Controls.Popup;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.Logic;
using ProtoBuf;
using X1FlashWriterLib.Core;
using jalvetia.x1menutree.v00;
using Convert = System.Convert;

namespace DORRIFEN.ViewModels.WebUpdate
{
    /// <summary>
    /// Implements ISystemFileAccessService. Upload state lives in instance fields, while the two
    /// "not available" flags are static and so shared by every instance.
    /// </summary>
    public class SystemSystemFileAccessService : ISystemFileAccessService
    {
        /// <summary>
        /// Both events carry a percentage: overall firmware progress for the first, raw transfer
        /// progress for the second.
        /// </summary>
        public event EventHandler<int> NotifyProgressOfFwUpdate;
        public event EventHandler<int> NotifyProgressOfSeatPresetsUpdate;

        /// <summary>
        /// Id passed to ReadGobexStringAsync to ask the device where the seat preset file lives;
        /// the path itself is never hard-coded here.
        /// </summary>
        private const uint SeatPresetsPathId = 0x81E2000C;

        /// <summary>
        /// Total transfers in the current firmware run, set to the upload count plus one for the
        /// list file; used only to scale progress.
        /// </summary>
        private int _numberOfFiles;
        /// <summary>
        /// Completed transfers, incremented after the list write and after each successful file
        /// write.
        /// </summary>
        private int _numberOfFilesDone;
        /// <summary>
        /// Set by CancelSystemUpdate, cleared at the start of WriteXfp, and checked between file
        /// transfers.
        /// </summary>
        private bool _isCancelPending;
        /// <summary>
        /// Set when a read of the preset file returned null, so later version queries skip the
        /// device; cleared on disconnect, on a successful read, or after a successful firmware
        /// write.
        /// </summary>
        private static bool _seatPresetsNotAvailable;
        private static bool _xfwListNotAvailable;

        public SystemSystemFileAccessService()
        {
            // Every device call below first checks this handler for null and otherwise does
            // nothing.
            X1Access = GobexHandler.GetInstance();
            // The handler stays subscribed, so every disconnect resets the flags.
            App.ResolveEventAggregator.GetEvent<DisconnectedEvent>().Subscribe(SystemDisconnected);
        }

        /// <summary>
        /// Resetting both flags lets the next connection query the device again instead of reusing
        /// a result from the previous one.
        /// </summary>
        private void SystemDisconnected(DisconnectedEventArgs disconnectedEventArgs)
        {
            _seatPresetsNotAvailable = false;
            _xfwListNotAvailable = false;
        }

        private GobexHandler X1Access { get; set; }

        /// <summary>
        /// Passes the transfer percentage through unchanged, unlike the firmware handler, because a
        /// preset upload is a single file.
        /// </summary>
        private void OnSeatPresetsUpdateProgress(object sender, int progress)
        {
            EconLogger.Log?.Debug($"already done: {progress}");
            NotifyProgressOfSeatPresetsUpdate?.Invoke(sender, progress);
        }

        /// <summary>
        /// Writes preset bytes to the path the device reports for SeatPresetsPathId. Returns false
        /// when there is no handler, when the write reports failure, or when any step throws; the
        /// exception is logged, not rethrown.
        /// </summary>
        public async Task<bool> UploadFile(uint targetFilePath, byte[] presetsData)
        {
            bool result = false;

            if (X1Access != null)
            {
                try
                {
                    // The target path is read fresh from the device on every call.
                    var daPath = (await X1Access.ReadGobexStringAsync(SeatPresetsPathId));
                    result = await X1Access.WriteFileAsync(daPath, presetsData, OnSeatPresetsUpdateProgress);
                }
                catch (Exception ex)
                {
                    EconLogger.Log?.Error(ex);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts one transfer's percent into run-wide percent. Example with 4 files and 1 done
        /// at 50%: 100/4*1 = 25 plus 100/4*0.5 = 12.5, giving 37.5, which the cast truncates to 37.
        /// </summary>
        private void OnFirmwareUpdateProgress(object sender, int progress)
        {
            // When all counted files are done, or both counters are still zero, the raw value is
            // passed on; this also keeps the zero-count case away from the division.
            if (_numberOfFiles == _numberOfFilesDone)
            {
                NotifyProgressOfFwUpdate?.Invoke(this, progress);
                return;
            }
            var alreadyDoneProgress = 100.0 / _numberOfFiles * _numberOfFilesDone;
            var addProgress = 100.0 / _numberOfFiles * (progress / 100.0);
            var newProgress = (int)(alreadyDoneProgress + addProgress);
            EconLogger.Log?.Debug($"already done: {alreadyDoneProgress} partially: {addProgress} total: {newProgress}");
            NotifyProgressOfFwUpdate?.Invoke(this, newProgress);
        }

        /// <summary>
        /// Runs a full firmware update and returns true on success. Missing device path ids throw
        /// to the caller, while folder, read, CRC and write problems are logged and return false.
        /// </summary>
        public async Task<bool> WriteXfp(XfpFile xfpFile,  bool localFiles)
        {
            // Cleared here so a cancel from an earlier run does not abort this one.
            _isCancelPending = false;

            byte[] readBuffer = null;

            var filePath = string.Empty;
            var listPath = string.Empty;

            if (!localFiles)
            {
                // Create the SD folders if they don't exist

                if (X1Access != null)
                {
                    // Get the xfwlist.xpb path first
                    listPath = (await X1Access.ReadGobexStringAsync(FileOperation.GUID_PROG_FILE_XFW_LIST_PATH));
                    // A null path means the device does not provide this id; this exception is not
                    // caught inside the method.
                    if (listPath == null)
                    {
                        throw new Exception("Read GUID_PROG_FILE_XFW_LIST_PATH returned null! Writing Xfp files is not supported by this sw version!");
                    }

                    // Get the xfw file target path
                    filePath = (await X1Access.ReadGobexStringAsync(FileOperation.GUID_PROG_FILE_XFW_PATH));
                    if (filePath == null)
                    {
                        throw new Exception("Read GUID_PROG_FILE_XFW_PATH returned null! Writing Xfp files is not supported by this sw version!");
                    }

                    Console.WriteLine("ListPath: " + listPath);
                    Console.WriteLine("FilePath: " + filePath);

                    try
                    {
                        // Removes the list file name to get its folder, for example
                        // "A/B/xfwlist.xpb" becomes "A/B/"; Replace removes every occurrence of
                        // that name.
                        var humbTwo = listPath.Replace(@"xfwlist.xpb", string.Empty);
                        var res = await X1Access.IsDirectoryExisting(humbTwo);

                        // Create directory if it doesn't exist
                        if (!res)
                        {
                            res = await X1Access.MakeDirectory(humbTwo);
                        }

                        // If the folder still cannot be confirmed or created, the update stops
                        // before anything is written.
                        if (!res)
                        {
                            EconLogger.Log?.Error(AppResources.Msg_NoSDCard);
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log?.Error(e);
                        return false;
                    }

                    try
                    {
                        var res = await X1Access.IsDirectoryExisting(filePath);

                        // Create directory if it doesn't exist
                        if (!res)
                        {
                            res = await X1Access.MakeDirectory(filePath);
                        }

                        if (!res)
                        {
                            EconLogger.Log.Error(AppResources.Msg_XfpError);
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        return false;
                    }

                    

                    try
                    {
                        // The read also reports through the firmware progress handler, so the
                        // progress bar moves while the old list loads.
                        readBuffer = await X1Access.ReadFileAsync(listPath, OnFirmwareUpdateProgress, false);

                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        return false;
                    }
                }
            }
            else
            {
                // Local mode uses paths relative to the working directory. readBuffer stays null,
                // so a fresh empty list is always built and every entry counts as changed.
                listPath = @"Update\xfwlist.xpb";
                filePath = @"Update\Devices\";
            }

            // Take over the read file, otherwise we create a empty new one
            XfwList xfwList;
            // A missing, empty or one-byte buffer is treated as "no list on the device", and an
            // empty list with a new version object is created instead.
            if (readBuffer == null || readBuffer.Length == 0 || readBuffer.Length == 1)
            {
                xfwList = new XfwList { xfpVersion = new XfpVersion() };
            }
            else
            {
                // The last 4 bytes hold the checksum, so only the bytes before them are given to
                // the protobuf deserializer.
                using (var stm = new MemoryStream(readBuffer, 0, readBuffer.Length - 4))
                    xfwList = Serializer.Deserialize<XfwList>(stm);
                // The stored checksum is read in machine byte order, then those 4 bytes are
                // zeroed, because PrepareXfwListData computes the CRC over the payload plus 4 zero
                // bytes; without zeroing, a valid file would never match.
                var computeSum = BitConverter.ToUInt32(readBuffer, readBuffer.Length - 4);
                readBuffer[readBuffer.Length - 4] = 0;
                readBuffer[readBuffer.Length - 3] = 0;
                readBuffer[readBuffer.Length - 2] = 0;
                readBuffer[readBuffer.Length - 1] = 0;
                var sum = Crc32.Compute(readBuffer);
                // A mismatched checksum stops the run before anything on the device is deleted or
                // written.
                if (sum != computeSum)
                {
                    EconLogger.Log.Error($"CRC doesn't match! Expected: {sum:X}, Actual: {computeSum:X}");
                    return false;
                }
            }

            Console.WriteLine("XFP Version: " + xfpFile.GetVersion());
            Console.WriteLine("XFWList Version: " + xfwList.xfpVersion.major + "." + xfwList.xfpVersion.minor + "." + xfwList.xfpVersion.release);
            
            // xfwList is changed in place by the following steps, and the changed list is what
            // gets written.
            var resultFlag = await WriteFilesToSystem(xfpFile, localFiles, xfwList, listPath, filePath, OnFirmwareUpdateProgress);
            // Progress is pushed to 100 after the run; on failure it is followed by 0 so listeners
            // see a reset.
            OnFirmwareUpdateProgress(this, 100);
            if (!resultFlag)
            {
                OnFirmwareUpdateProgress(this, 0);
            }

            return resultFlag;
        }

        /// <summary>
        /// Returns true without writing anything when the package version already equals the list's
        /// "major.minor.release". For example, package "2.1.0" against list 2, 1, 0 writes nothing.
        /// </summary>
        private async Task<bool> WriteFilesToSystem(XfpFile xfpFile, bool localFiles, XfwList xfwList, string listPath, string filePath, EventHandler<int> displayProgress)
        {
            var ret = true;
            if (!xfpFile.GetVersion().Equals(xfwList.xfpVersion.major + "." + xfwList.xfpVersion.minor + "." + xfwList.xfpVersion.release))
            {
                // The device list supplies hardware versions for the compatibility filter.
                var devices = XpaDataContainerBase.Current().DeviceList;

                // The old list is deleted before any new file is written.
                await X1Access.DeleteFileAsync(listPath);

                // Create a list of files which should be uploaded
                var upLoadList = PrepareListFiles(xfpFile, xfwList, devices);

                // The extra one counts the list file, which is written first.
                _numberOfFiles = upLoadList.Count + 1;
                _numberOfFilesDone = 0;

                // Prepare Xfwdata
                var xfwListData = PrepareXfwListData(xfwList, xfpFile);

                // Write XfwList
                ret = await WriteXfwListData(xfwListData, listPath, localFiles);
                if (ret)
                {
                    ret = await WriteXfwFilesToSystem(upLoadList, localFiles, filePath);
                }
            }
            // On success both flags clear, so the next version query reads the device again; on
            // failure both are set, so queries return defaults until a disconnect.
            _xfwListNotAvailable = !ret;
            _seatPresetsNotAvailable = !ret;

            return ret;
        }

        /// <summary>
        /// Builds the changed-file list, then drops incompatible entries from it and from the
        /// stored list, checking each one against the hardware of the device at index 1 of the
        /// device list.
        /// </summary>
        private List<XfwFile> PrepareListFiles(XfpFile xfpFile, XfwList xfwList, List<X1TopoDevice> devices)
        {
            var uploadList = CreateEvaluateUploadList(xfpFile, xfwList);

            // Check for HW version of X1 controller now
            uploadList.RemoveAll(a =>
            {
                // The file name's part before the first dot is parsed as hex, for example
                // "1A2B.xfw" gives 0x1A2B = 6699.
                var testValue = Convert.ToUInt32(a.UploadFileName.Substring(0, a.UploadFileName.IndexOf('.')), 16);
                return xfpFile.IsSwCompatibleHwVersion(devices[1].HwVersion.DeviceTypeGuid, testValue, devices[1].HwVersion.MajorVer) == false;
            });

            // Filtering the stored list as well keeps incompatible entries out of the list that is
            // written back.
            xfwList.xfwFile.RemoveAll(a =>
            {
                var testValue = Convert.ToUInt32(a.fileName.Substring(0, a.fileName.IndexOf('.')), 16);
                return xfpFile.IsSwCompatibleHwVersion(devices[1].HwVersion.DeviceTypeGuid, testValue, devices[1].HwVersion.MajorVer) == false;
            });
            return uploadList;
        }

        /// <summary>
        /// Stamps the package version and the unconditional flag into the list, serializes it, and
        /// appends the CRC.
        /// </summary>
        private byte[] PrepareXfwListData(XfwList xfwList, XfpFile xfpFile)
        {
            // GetVersion must give at least three dot-separated integer parts, or indexing or
            // parsing throws.
            xfwList.xfpVersion.major = uint.Parse(xfpFile.GetVersion().Split('.')[0], CultureInfo.CurrentCulture);
            xfwList.xfpVersion.minor = uint.Parse(xfpFile.GetVersion().Split('.')[1], CultureInfo.CurrentCulture);
            xfwList.xfpVersion.release = uint.Parse(xfpFile.GetVersion().Split('.')[2], CultureInfo.CurrentCulture);
            // isUnconditional is 1 only when the options value has the 0x00020000 bit set.
            if ((xfpFile.GetOptions() & 0x00020000) == 0x00020000)
            {
                xfwList.isUnconditional = 1;
            }
            else
            {
                xfwList.isUnconditional = 0;
            }

            byte[] buffer;

            using (var ms = new MemoryStream())
            {
                Serializer.Serialize(ms, xfwList);
                var bytes = ms.ToArray();

                // The 4 extra bytes start as zeros and are still zero when the CRC is computed.
                // This is the same layout the read check in WriteXfp rebuilds.
                buffer = new byte[bytes.Length + 4];
                Buffer.BlockCopy(bytes, 0, buffer, 0, bytes.Length);
                var crc = Crc32.Compute(buffer);

                var bytes1 = BitConverter.GetBytes(crc);
                // The CRC goes into the last 4 bytes in machine byte order, which matches
                // BitConverter.ToUInt32 on the read side.
                Buffer.BlockCopy(bytes1, 0, buffer, bytes.Length, bytes1.Length);
            }

            return buffer;
        }

        /// <summary>
        /// Writes the list file and returns false only when a device write fails. With no handler
        /// it returns true without writing.
        /// </summary>
        private async Task<bool> WriteXfwListData(byte[] xfwListData, string listPath, bool localFiles)
        {
            if (localFiles)
            {
                // For "Update\xfwlist.xpb" the directory is "Update", and it is created if needed.
                Directory.CreateDirectory(Path.GetDirectoryName(listPath));
                File.WriteAllBytes(listPath, xfwListData);
            }
            else
            {
                if (X1Access != null)
                {
                    // Write file as defined in constants
                    Console.WriteLine("WriteFile: " + listPath);

                    var success = await X1Access.WriteFileAsync(listPath, xfwListData, OnFirmwareUpdateProgress);
                    // Counted even when the write failed, so the list's share of progress is
                    // included before later file progress.
                    _numberOfFilesDone++;
                    if (!success)
                    {
                        EconEnvironment.EconMessage(NotificationType.Trace, "Write File to target failed: " + listPath);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Writes each queued file to filePath plus its upload name and stops at the first failed
        /// device write or a pending cancel.
        /// </summary>
        private async Task<bool> WriteXfwFilesToSystem(List<XfwFile> upLoadList, bool localFiles, string filePath)
        {
            _ = XpaDataContainerBase.Current().DeviceList;
            
            if (localFiles)
            {
                Directory.CreateDirectory(filePath);
            }
            else
            {
                //Create Folder, when it doesn't exist
                if (X1Access != null && !(await X1Access.IsDirectoryExisting(filePath)))
                {
                    await X1Access.MakeDirectory(filePath);
                }
            }

            var success = true;
            var counter = 1;
            foreach (var a in upLoadList)
            {
                // Cancel is seen only between files; a transfer already in progress is stopped
                // through CancelFileTransfer instead.
                if (_isCancelPending)
                {
                    return false;
                }

                // Plain concatenation, so filePath must already end with a separator, as both the
                // local and device paths do.
                string usedFilePath = filePath + a.UploadFileName;

                // Write file as defined in constants
                Console.WriteLine("WriteFile: " + usedFilePath);

                if (localFiles)
                {
                    File.WriteAllBytes(usedFilePath, a.RawData);
                }
                else
                {
                    if (X1Access != null)
                    {
                        success = await X1Access.WriteFileAsync(usedFilePath, a.RawData, OnFirmwareUpdateProgress);
                        if (!success)
                        {
                            EconEnvironment.EconMessage(NotificationType.Trace, "Write File to target failed: " + usedFilePath);
                            return false;
                        }
                        // Only successful transfers count toward progress.
                        _numberOfFilesDone++;
                    }
                }
                // Thread.Sleep blocks the running thread for one second after every file, in both
                // modes.
                System.Threading.Thread.Sleep(1000);
                counter++;
            }

            return success;
        }

        /// <summary>
        /// Compares each package entry with the stored list by software GUID and updates matching
        /// list entries in place. It returns the entries whose version changed. Entries that are
        /// neither containers nor generic binaries and that carry start-manager software are
        /// skipped entirely.
        /// </summary>
        private static List<XfwFile> CreateEvaluateUploadList(XfpFile xfpFile, XfwList xfwList)
        {
            var upLoadList = new List<XfwFile>();

            foreach (var xfw in xfpFile.XfwFiles)
            {
                if (xfw.HasGenericContainer())
                {
                    var newItem = false;
                    // A container holds several versions; each is matched to its own list entry.
                    var fileVersions = xfw.GetGenericContainerFileVersions();
                    foreach (var fileVersion in fileVersions)
                    {
                        XfwFile xfwListEntry = null;
                        foreach (var xfwf in xfwList.xfwFile)
                        {
                            if (fileVersion.SwGuid == xfwf.versionInfo.swGuid)
                            {
                                xfwListEntry = xfwf;
                                break;
                            }
                        }

                        if (xfwListEntry == null)
                        {
                            // This should NEVER happen
                            Console.WriteLine("No swVersion info found for GUID: " + fileVersion.SwGuid + "!");
                            // A missing entry is created and named after the first contained GUID
                            // in hex, so every version in one container maps to that file name.
                            xfwListEntry = new XfwFile {versionInfo = new VersionStruct()};
                            xfwListEntry.fileName = fileVersions[0].SwGuid.ToString("X") + ".xfw";
                            xfw.UploadFileName = xfwListEntry.fileName;
                            xfwList.xfwFile.Add(xfwListEntry);
                        }

                        // Containers compare only major, minor and release. Build fields are then
                        // set to "x" because the container versions do not provide them.
                        if (fileVersion.Major != xfwListEntry.versionInfo.major ||
                            fileVersion.Minor != xfwListEntry.versionInfo.minor ||
                            fileVersion.Release != xfwListEntry.versionInfo.release)
                        {
                            newItem = true;

                            xfw.UploadFileName = xfwListEntry.fileName;

                            xfwListEntry.versionInfo.major = fileVersion.Major;
                            xfwListEntry.versionInfo.minor = fileVersion.Minor;
                            xfwListEntry.versionInfo.release = fileVersion.Release;
                            xfwListEntry.versionInfo.swGuid = fileVersion.SwGuid;

                            // update build data and sw guid version
                            xfwListEntry.versionInfo.buildDate = "x";
                            xfwListEntry.versionInfo.buildTime = "x";
                            xfwListEntry.versionInfo.userId = "x";
                        }
                    }

                    // A container is queued once if any of its versions changed.
                    if (newItem)
                    {
                        upLoadList.Add(xfw);
                    }
                }
                else if (xfw.HasGenericSoftwareBinary())
                {
                    GenericEvaluation(xfwList, xfw, upLoadList);
                }
                else if (!xfw.HasStartMgrSw())
                {
                    // The remaining entries are matched by their main software GUID, and a new
                    // list entry takes the name from CreateFileName.
                    XfwFile xfwListEntry = null;
                    foreach (var xfwf in xfwList.xfwFile)
                    {
                        if (xfw.GetMainSwVersion().Guid() == xfwf.versionInfo.swGuid)
                        {
                            xfwListEntry = xfwf;
                            break;
                        }
                    }

                    if (xfwListEntry == null)
                    {
                        //This should NEVER happen
                        Console.WriteLine("No swVersion info found for GUID: " + xfw.GetMainSwVersion().Guid() + "!");
                        xfwListEntry = new XfwFile {versionInfo = new VersionStruct()};
                        xfw.UploadFileName = xfw.CreateFileName();
                        xfwListEntry.fileName = xfw.UploadFileName;
                        xfwList.xfwFile.Add(xfwListEntry);
                    }

                    FillVersionInfo(xfw, xfwListEntry, upLoadList);
                }
            }
            return upLoadList;
        }

        /// <summary>
        /// Matches a generic binary by GUID, creates its list entry if missing, and queues it when
        /// major, minor, release or GUID differ, copying those values into the entry.
        /// </summary>
        private static void GenericEvaluation(XfwList xfwList, XfwFile xfw, List<XfwFile> upLoadList)
        {
            XfwFile xfwListEntry = null;
            foreach (var xfwf in xfwList.xfwFile)
            {
                if (xfw.GetGenericSoftwareBinaryVersion().SwGuid == xfwf.versionInfo.swGuid)
                {
                    xfwListEntry = xfwf;
                    break;
                }
            }

            if (xfwListEntry == null)
            {
                xfwListEntry = new XfwFile {versionInfo = new VersionStruct()};
                // GUID as uppercase hex without padding, for example 47 gives "2F.xfw".
                xfw.UploadFileName = xfw.GetGenericSoftwareBinaryVersion().SwGuid.ToString("X") + ".xfw";
                xfwListEntry.fileName = xfw.UploadFileName;
                xfwList.xfwFile.Add(xfwListEntry);
            }

            // The GUID check matters only for entries found by GUID when the comparison above uses
            // the same value.
            if (xfw.GetGenericSoftwareBinaryVersion().Major != xfwListEntry.versionInfo.major ||
                xfw.GetGenericSoftwareBinaryVersion().Minor != xfwListEntry.versionInfo.minor ||
                xfw.GetGenericSoftwareBinaryVersion().Release != xfwListEntry.versionInfo.release ||
                xfwListEntry.versionInfo.swGuid != xfw.GetGenericSoftwareBinaryVersion().SwGuid)
            {
                xfw.UploadFileName = xfwListEntry.fileName;
                upLoadList.Add(xfw);

                xfwListEntry.versionInfo.major = xfw.GetGenericSoftwareBinaryVersion().Major;
                xfwListEntry.versionInfo.minor = xfw.GetGenericSoftwareBinaryVersion().Minor;
                xfwListEntry.versionInfo.release = xfw.GetGenericSoftwareBinaryVersion().Release;
                xfwListEntry.versionInfo.swGuid = xfw.GetGenericSoftwareBinaryVersion().SwGuid;

                // update build data and sw guid version
                xfwListEntry.versionInfo.buildDate = "x";
                xfwListEntry.versionInfo.buildTime = "x";
                xfwListEntry.versionInfo.userId = "x";
            }
        }

        /// <summary>
        /// Queues the file if any version field of its main software differs from the list entry,
        /// then copies every compared field into the entry so the written list matches what was
        /// sent.
        /// </summary>
        private static void FillVersionInfo(XfwFile xfw, XfwFile xfwListEntry, List<XfwFile> upLoadList)
        {
            if (xfw.GetMainSwVersion().Major() != xfwListEntry.versionInfo.major ||
                xfw.GetMainSwVersion().Minor() != xfwListEntry.versionInfo.minor ||
                xfw.GetMainSwVersion().Release() != xfwListEntry.versionInfo.release ||
                xfwListEntry.versionInfo.build != xfw.GetMainSwVersion().Build() ||
                xfwListEntry.versionInfo.buildDate != xfw.GetMainSwVersion().BuildDate(true) ||
                xfwListEntry.versionInfo.buildTime != xfw.GetMainSwVersion().BuildTime(true) ||
                xfwListEntry.versionInfo.identifiers != xfw.GetMainSwVersion().Identifier() ||
                xfwListEntry.versionInfo.svnFlags != xfw.GetMainSwVersion().SvnFlags() ||
                xfwListEntry.versionInfo.svnRevision != xfw.GetMainSwVersion().SvnRevision() ||
                xfwListEntry.versionInfo.swGuid != xfw.GetMainSwVersion().Guid() ||
                xfwListEntry.versionInfo.userId != xfw.GetMainSwVersion().UserId(true))
            {
                xfw.UploadFileName = xfwListEntry.fileName;
                upLoadList.Add(xfw);

                xfwListEntry.versionInfo.major = xfw.GetMainSwVersion().Major();
                xfwListEntry.versionInfo.minor = xfw.GetMainSwVersion().Minor();
                xfwListEntry.versionInfo.release = xfw.GetMainSwVersion().Release();
                xfwListEntry.versionInfo.build = xfw.GetMainSwVersion().Build();
                xfwListEntry.versionInfo.buildDate = xfw.GetMainSwVersion().BuildDate(true);
                xfwListEntry.versionInfo.buildTime = xfw.GetMainSwVersion().BuildTime(true);
                xfwListEntry.versionInfo.identifiers = xfw.GetMainSwVersion().Identifier();
                xfwListEntry.versionInfo.svnFlags = xfw.GetMainSwVersion().SvnFlags();
                xfwListEntry.versionInfo.svnRevision = xfw.GetMainSwVersion().SvnRevision();
                xfwListEntry.versionInfo.swGuid = xfw.GetMainSwVersion().Guid();
                xfwListEntry.versionInfo.userId = xfw.GetMainSwVersion().UserId(true);
            }
        }

        /// <summary>
        /// Returns 0 when the preset file is marked unavailable, when there is no handler, when the
        /// read returns null, or when anything throws; otherwise it returns the version reported by
        /// the importer.
        /// </summary>
        public async Task<uint> GetInstalledSeatPresetVersion()
        {
            uint fileVersion = 0;

            try
            {
                if (!_seatPresetsNotAvailable)
                {
                    if (X1Access != null)
                    {
                        var path = (await X1Access.ReadGobexStringAsync(SeatPresetsPathId));
                        // A null result marks the file unavailable, so later calls skip the device
                        // until a disconnect or a successful firmware run.
                        var res = await X1Access.ReadFileAsync(path, null, true);
                        if (res != null)
                        {
                            using (MemoryStream dataStream = new MemoryStream(res))
                            {
                                MetaProtoImporter.DoDeserializeSeatPresetFileTodataModel(dataStream, out fileVersion);
                                _seatPresetsNotAvailable = false;
                            }
                        }
                        else
                        {
                            _seatPresetsNotAvailable = true;
                        }
                    }
                }
            }
            catch (Exception cExcept)
            {
                EconLogger.Log.Error(cExcept);
                fileVersion = 0;
            }
            return fileVersion;
        }

        /// <summary>
        /// Returns the version stored in the device's list file, or a default XfpVersion when it is
        /// marked unavailable, unreadable, or a step throws.
        /// </summary>
        public async Task<XfpVersion> GetInstalledFirmwareVersion()
        {
            var xfpVersion = new XfpVersion();
            try
            {
                var theList = new XfwList();
                if (!_xfwListNotAvailable)
                {
                    if (X1Access != null)
                    {
                        var path = (await X1Access.ReadGobexStringAsync(FileOperation.GUID_PROG_FILE_XFW_LIST_PATH));
                        var res = await X1Access.ReadFileAsync(path, null, true);
                        if (res != null)
                        {
                            FilePreloadContentProvider.GetXfwList(res, out theList);
                            _xfwListNotAvailable = false;
                        }
                        else
                        {
                            _xfwListNotAvailable = true;
                        }
                    }
                }
                // The out parameter may leave theList null, so it falls back to a new default
                // version.
                xfpVersion = theList?.xfpVersion ?? new XfpVersion();

            }
            catch (Exception cExcept)
            {
                EconLogger.Log.Error(cExcept);
            }
            return xfpVersion;
        }

        /// <summary>
        /// Stops an update: the flag is set first so the file loop quits at its next check, the
        /// running transfer is cancelled, and the folder that holds the list is removed. Errors are
        /// logged only.
        /// </summary>
        public async Task CancelSystemUpdate()
        {
            try
            {
                _isCancelPending = true;
                X1Access?.CancelFileTransfer();
                if (X1Access != null)
                {
                    // GetDirectoryName turns "A/B/xfwlist.xpb" into "A/B", the folder WriteXfp
                    // created.
                    var folder = Path.GetDirectoryName(await X1Access.ReadGobexStringAsync(FileOperation.GUID_PROG_FILE_XFW_LIST_PATH));
                    await X1Access.RemoveDirectory(folder);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
        }
        /// <summary>
        /// Cancels any transfer and deletes the update folder without setting the cancel flag.
        /// Removal is skipped when GetDirectoryName gives null.
        /// </summary>
        public async Task RemoveSystemUpdateFolder()
        {
            try
            {
                X1Access?.CancelFileTransfer();
                if (X1Access != null)
                {
                    var folder = Path.GetDirectoryName(await X1Access.ReadGobexStringAsync(FileOperation.GUID_PROG_FILE_XFW_LIST_PATH));
                    if (folder != null)
                    {
                        await X1Access.RemoveDirectory(folder);
                    }
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
        }
    }
}
