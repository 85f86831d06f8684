/*
 * Keeps a list of saved default configurations on a connected device and moves configuration files
 * between a local cache folder and the device. Init must run first: it creates the cache folder
 * and reads from the device the folder and list file name, and in programming mode the factory
 * file location, which every later call combines paths with. The list file is a protobuf
 * XpaFileList that is read and written whole through the GobexHandler singleton. LoadFileListAsync
 * turns it into rows with the factory entry first, and WriteFileListAsync turns rows back into the
 * file. Uploads and downloads show a progress dialog and disable the main window while they run.
 */
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN;
using DORRIFEN.Data;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace DORRIFEN.Logic
{
    public class DefaultConfigHandler
    {
        public List<DefaultConfigData> CurrentData { set; get; }
        /// <summary>
        /// Slot count including the factory entry; the presenter compares its row count with it and
        /// numbers new device files below it.
        /// </summary>
        public uint MaxNumFiles { get { return _maxNumFiles; } }
        public string LocalCachePath { get; private set; }
        public string DefaultConfigPath { set; get; }
        public string ListFileName { get; private set; }
        /// <summary>
        /// The three factory properties are filled by GetFactDefaultPath, which Init calls only in
        /// programming mode; otherwise they stay null and false, and the factory row shows as
        /// unavailable.
        /// </summary>
        public string FactDefaultPath { set; get; }
        public string FactDefaultFileName { set; get; }
        public bool FactDefaultAvailable { set; get; }

        /// <summary>
        /// Set by Init; decides whether the factory location is read and whether the factory row
        /// gets a load button.
        /// </summary>
        bool _isProgrammingMode;
        /// <summary>
        /// One more than the controller's entry limit, because the factory entry also sits in the
        /// list; LoadFileListAsync resets it to maxNumberOfEntries + 1, and WriteFileListAsync
        /// writes this value less one back as maxNumberOfEntries.
        /// </summary>
        private uint _maxNumFiles = 11;

        public DefaultConfigHandler()
        {
        }

        /// <summary>
        /// Call before any other method. The path lookups only query the device while their
        /// property is still empty, so a later call on the same instance reuses the first result.
        /// </summary>
        public async Task Init(bool isProgrammingMode)
        {
            _isProgrammingMode = isProgrammingMode;

            // The cache lives under the per-user local application data folder and is created on
            // first use.
            LocalCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jalvetia Instruments\\DORRIFEN\\DefaultsCache\\");
            if (!Directory.Exists(LocalCachePath))
            {
                Directory.CreateDirectory(LocalCachePath);
            }
            await GetDefaultConfigPath();
            if (_isProgrammingMode)
            {
                await GetFactDefaultPath();
            }
        }

        /// <summary>
        /// Returns null only when the list file cannot be read at all; otherwise the factory row
        /// comes first at index 0, followed by one row per stored entry in file order, each
        /// pointing at DefaultConfigPath.
        /// </summary>
        public async Task<List<DefaultConfigData>> LoadFileListAsync()
        {
            var result = new List<DefaultConfigData>();
            var ms = await ReadListFile();
            if (ms == null)
            {
                return null;
            }

            XpaFileList fileList = null;
            await Task.Run(() =>
            {
                try
                {
                    fileList = Serializer.Deserialize<XpaFileList>(ms);
                    // Adopts the device's limit: for example, maxNumberOfEntries 10 gives
                    // _maxNumFiles 11, so later writes and the presenter's limit follow the
                    // device.
                    _maxNumFiles = fileList.maxNumberOfEntries + 1;
                }
                catch (Exception)
                {
                    return null;
                }

                // The factory row cannot be deleted and can only be loaded in programming mode
                // when its file exists; its MinValue time is never written back because
                // WriteFileListAsync skips this type.
                var data = new FactoryConfigData()
                {
                    IsAvailable = FactDefaultAvailable,
                    FileName = FactDefaultFileName,
                    Path = FactDefaultPath,
                    BtnDelVisible = false,
                    BtnLoadVisible = FactDefaultAvailable && _isProgrammingMode,
                    DateTime = DateTime.MinValue
                };
                result.Add(data);

                for (int i = 0; i < fileList.xpaFileInfoList.Count; i++)
                {
                    DefaultConfigData next = null;

                    var fi = fileList.xpaFileInfoList[i];
                    next = new DefaultConfigData()
                    {
                        DateTime = TimestampConverter(fi.timestamp),
                        Comment = fi.description,
                        FileName = fi.physicalFileName,
                        FileNameDisp = fi.displayFileName,
                        UserId = (int)fi.userId,
                        Path = DefaultConfigPath,
                        BtnDelVisible = true,
                        BtnLoadVisible = true
                    };

                    result.Add(next);
                }

                return result;
            });

            return result;
        }

        /// <summary>
        /// Writes the whole list file again from the given entries; the factory entry and entries
        /// with no physical file name are left out because they are not stored in the file. Returns
        /// false when the list could not be written.
        /// </summary>
        public async Task<bool> WriteFileListAsync(DefaultConfigData[] list)
        {
            var fList = new List<XpaFileInfo>();
            foreach (var item in list)
            {
                if (item is FactoryConfigData || string.IsNullOrEmpty(item.FileName))
                {
                    continue;
                }

                fList.Add(new XpaFileInfo()
                {
                    displayFileName = item.FileNameDisp,
                    userId = (uint)item.UserId,
                    description = item.Comment,
                    physicalFileName = item.FileName,
                    timestamp = TimestampConverter(item.DateTime)
                });
            }

            var fileList = new XpaFileList();
            fileList.xpaFileInfoList.AddRange(fList);
            // Before any successful load this writes 10, from the initial 11.
            fileList.maxNumberOfEntries = _maxNumFiles - 1;
            fileList.magic = XpaFileListMagic.CURRENT;

            // The stream is passed on without rewinding; WriteListFile uses ToArray, which copies
            // the whole buffer whatever the position.
            var ms = new MemoryStream();
            try
            {
                Serializer.Serialize(ms, fileList);
            }
            catch (Exception)
            {
                return false;
            }

            return await WriteListFile(ms);
        }

        /// <summary>
        /// srcFileName is a name inside the local cache and destFileName a name inside the device's
        /// default folder. Returns false when the local file cannot be read or the device write
        /// fails or throws.
        /// </summary>
        public async Task<bool> UploadXpaFile(string srcFileName, string destFileName)
        {
            srcFileName = Path.Combine(LocalCachePath, srcFileName);
            destFileName = Path.Combine(DefaultConfigPath, destFileName);

            var success = false;
            byte[] data = null;
            // The local file is read on a worker thread; a read error just leaves success false,
            // so no dialog is shown.
            await Task.Run(() =>
            {
                try
                {
                    data = File.ReadAllBytes(srcFileName);
                    success = true;
                }
                catch (Exception)
                {
                }
            });

            if (success)
            {
                var progress = new Dialogs.Progress()
                {
                    Owner = Application.Current.MainWindow,
                    Title = "In Progress..",
                };

                progress.IsIndeterminate = false;
                Application.Current.MainWindow.IsEnabled = false;
                progress.StatusText.Text = AppResources.DefSet_UploadProgress;
                progress.Show();

                try
                {
                    // Progress values are set through the dialog's dispatcher, so the callback can
                    // come from any thread.
                    success = await GobexHandler.GetInstance().WriteFileAsync(destFileName, data, (object sender, int i) =>
                    {
                        progress.Dispatcher.Invoke(() =>
                        {
                            progress.CurentProgress = i;
                        });
                    });
                }
                catch (Exception)
                {
                    success = false;
                }
                finally
                {
                    // Runs on every outcome of the transfer, so the window is enabled again and
                    // the dialog closed.
                    Application.Current.MainWindow.IsEnabled = true;
                    progress.Close();
                }
            }

            return success;
        }

        /// <summary>
        /// srcFilename is a device file name and destFilename a name inside the local cache.
        /// Returns false without showing a dialog when the destination resolves outside the cache
        /// or the source is missing on the device.
        /// </summary>
        public async Task<bool> DownloadXpaFile(string srcFilename, string destFilename)
        {
            var success = false;

            byte[] data = null;
            destFilename = Path.Combine(LocalCachePath, destFilename);
            if (!IsInLocalCache(destFilename))
            {
                return false;
            }
            // A name equal to FactDefaultFileName is read from FactDefaultPath; every other name
            // is read from the default folder.
            var dirName = (srcFilename == FactDefaultFileName) ? FactDefaultPath : DefaultConfigPath;
            srcFilename = Path.Combine(dirName, srcFilename);
            if (!await GobexHandler.GetInstance().IsFileExisting(srcFilename))
            {
                return false;
            }

            Dialogs.Progress progress;
            progress = new Dialogs.Progress
            {
                Owner = Application.Current.MainWindow,
                Title = "In Progress.."
            };

            Application.Current.MainWindow.IsEnabled = false;
            progress.StatusText.Text = AppResources.DefSet_DownloadProgress;
            // Downloads use no progress values, so the bar is indeterminate.
            progress.IsIndeterminate = true;
            progress.Show();
            try
            {
                try
                {
                    data = await GobexHandler.GetInstance().ReadFileAsync(srcFilename, (object sender, int i) => { }, false);
                }
                catch (Exception)
                {
                    data = null;
                }
                finally
                {
                    Application.Current.MainWindow.IsEnabled = false;
                }

                if (data != null)
                {
                    // A read failure leaves data null and skips the write, so the method returns
                    // false.
                    await Task.Run(() =>
                    {
                        try
                        {
                            File.WriteAllBytes(destFilename, data.ToArray());
                            success = true;
                        }
                        catch (Exception) { }
                    });
                }
            }
            finally
            {
                // This outer finally enables the window and closes the dialog however the read or
                // write ended.
                Application.Current.MainWindow.IsEnabled = true;
                progress.Close();
            }

            return success;
        }

        /// <summary>
        /// Treats a file already missing on the device as deleted, so the caller can still drop its
        /// row.
        /// </summary>
        public async Task<bool> DeleteFile(string filename)
        {
            var success = false;

            var path = Path.Combine(DefaultConfigPath, filename);
            if (await GobexHandler.GetInstance().IsFileExisting(path))
            {
                success = await GobexHandler.GetInstance().DeleteFileAsync(path);
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// True only for paths strictly inside the cache folder; any path error counts as outside.
        /// </summary>
        private bool IsInLocalCache(string path)
        {
            try
            {
                var basePath = Path.GetFullPath(LocalCachePath);
                // Appending the separator stops a sibling folder such as DefaultsCacheOld from
                // passing the prefix test.
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                var fullPath = Path.GetFullPath(path);
                // The length test rejects the cache folder itself; case is ignored as in Windows
                // paths.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a full path from the device and keeps its folder and file name apart for later
        /// Path.Combine calls. Creates the folder on the device when it is absent.
        /// </summary>
        private async Task<string> GetDefaultConfigPath()
        {
            if (string.IsNullOrEmpty(DefaultConfigPath))
            {
                var pathName = await GobexHandler.GetInstance().ReadGobexStringAsync(2179072023u);
                DefaultConfigPath = Path.GetDirectoryName(pathName);
                ListFileName = Path.GetFileName(pathName);

                if (!await GobexHandler.GetInstance().IsDirectoryExisting(DefaultConfigPath))
                {
                    await GobexHandler.GetInstance().MakeDirectory(DefaultConfigPath);
                }
            }

            return DefaultConfigPath;
        }

        private async Task<string> GetFactDefaultPath()
        {
            if (string.IsNullOrEmpty(FactDefaultPath))
            {
                // Availability becomes true only when the folder already existed and the file is
                // present; a freshly created folder leaves it false.
                FactDefaultAvailable = false;
                var listFilePath = await GobexHandler.GetInstance().ReadGobexStringAsync(2179072024u);
                FactDefaultPath = Path.GetDirectoryName(listFilePath);
                FactDefaultFileName = Path.GetFileName(listFilePath);

                if (!await GobexHandler.GetInstance().IsDirectoryExisting(FactDefaultPath))
                {
                    await GobexHandler.GetInstance().MakeDirectory(FactDefaultPath);
                }
                else
                {
                    var res = await GobexHandler.GetInstance().IsFileExisting(listFilePath);
                    FactDefaultAvailable = res;
                }
            }

            return FactDefaultPath;
        }

        /// <summary>
        /// Returns the list file's bytes as a stream, or null when the first read fails. A file of
        /// one byte or less is replaced by an empty list and read once more.
        /// </summary>
        private async Task<MemoryStream> ReadListFile()
        {
            MemoryStream ms = null;
            try
            {
                var fileName = Path.Combine(DefaultConfigPath, ListFileName);
                var data = await GobexHandler.GetInstance().ReadFileAsync(fileName, null, false);
                ms = new MemoryStream(data);
                if (ms.Length <= 1)
                {
                    // Writes an empty list with the current limit so the next read gets valid
                    // content.
                    await WriteFileListAsync(new DefaultConfigData[] { });
                    data = await GobexHandler.GetInstance().ReadFileAsync(fileName, null, false);
                    ms = new MemoryStream(data);
                    if (ms.Length <= 1)
                    {
                        // The content is still too short after rewriting, so the caller reports a
                        // read failure.
                        ms = null;
                    }
                }
            }
            catch (Exception)
            {
            }

            return ms;
        }

        /// <summary>
        /// Creates the folder again if it is gone before writing; any exception is reported as
        /// false.
        /// </summary>
        private async Task<bool> WriteListFile(MemoryStream ms)
        {
            try
            {
                if (!await GobexHandler.GetInstance().IsDirectoryExisting(DefaultConfigPath))
                {
                    if (!await GobexHandler.GetInstance().MakeDirectory(DefaultConfigPath))
                    {
                        return false;
                    }
                }

                var fileName = Path.Combine(DefaultConfigPath, ListFileName);
                return await GobexHandler.GetInstance().WriteFileAsync(fileName, ms.ToArray(), null);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Year, month and day must form a valid date and the time fields must be in range, or the
        /// DateTime constructor throws.
        /// </summary>
        public static DateTime TimestampConverter(Timestamp ts)
        {
            return new DateTime((int)ts.date.year, (int)ts.date.month, (int)ts.date.day, (int)ts.time.hours, (int)ts.time.minutes, (int)ts.time.seconds);
        }

        /// <summary>
        /// Keeps whole seconds only; milliseconds are dropped, so a round trip can change the time
        /// slightly.
        /// </summary>
        public static Timestamp TimestampConverter(DateTime dt)
        {
            return new Timestamp()
            {
                date = new Date()
                {
                    year = (uint)dt.Year,
                    month = (uint)dt.Month,
                    day = (uint)dt.Day
                },
                time = new Time()
                {
                    hours = (uint)dt.Hour,
                    minutes = (uint)dt.Minute,
                    seconds = (uint)dt.Second
                }
            };
        }
    }
}
