/*
 * Keeps the device's list of stored default configuration files in step with a local cache folder,
 * and moves XPA files between that cache and the device. Init resolves the device folder and list
 * file name by reading a string from the device, and in programming mode also resolves the factory
 * default file. Callers then use LoadFileListAsync to read the protobuf list, and
 * WriteFileListAsync to write it back after changes. UploadXpaFile and DownloadXpaFile copy single
 * files between LocalCachePath and DefaultConfigPath. All device access goes through the shared
 * GobexHandler instance, and the paths filled in by Init are the state every later call depends
 * on.
 */
namespace DORRIFEN.ViewModels.SystemConfigurations
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
    using Jalvetia.Econ.Core.Utilities.Logging;
    using Jalvetia.Econ.Resource.Localization;
    using Dialogs.ProgressDialog;
    using Logic;
    using Models.SystemConfigurations;
    using ProtoBuf;

    public class DefaultConfigHandler
    {
        /// <summary>
        /// Set by Init. Decides whether the factory default path is resolved and whether its load
        /// button is shown.
        /// </summary>
        private bool _isProgrammingMode;

        /// <summary>
        ///     List of current objects in the file list
        /// </summary>
        public List<DefaultConfigData> CurrentData { get; set; }

        /// <summary>
        ///     Local path for xpa file caching
        /// </summary>
        public string LocalCachePath { get; private set; }

        /// <summary>
        ///     Path for ExtendedData/DefSets
        /// </summary>
        public string DefaultConfigPath { get; set; }

        /// <summary>
        ///     File name of the list file
        /// </summary>
        public string ListFileName { get; private set; }

        /// <summary>
        ///     Path of the factory default file
        /// </summary>
        public string FactDefaultPath { get; set; }

        /// <summary>
        ///     Name of the factory default file
        /// </summary>
        public string FactDefaultFileName { get; set; }

        /// <summary>
        ///     True, if the factory default file is available in the system
        /// </summary>
        public bool FactDefaultAvailable { get; set; }

        /// <summary>
        ///     Max. nr. of files stored
        /// </summary>
        public uint MaxNumFiles { get; private set; } = 10;


        /// <summary>
        /// Must complete before any other member is used, because DefaultConfigPath, ListFileName
        /// and the factory fields are only filled here. The local cache folder is created if
        /// missing.
        /// </summary>
        public Task Init(bool isProgrammingMode)
        {
            _isProgrammingMode = isProgrammingMode;
            LocalCachePath = EconEnvironment.EconSystemConfigsXpaCachePath;

            if (!Directory.Exists(LocalCachePath))
            {
                Directory.CreateDirectory(LocalCachePath);
            }

            // Search ExtendedData/DEFSETS because it is not sure that ExtData/DEFSETS is present in the system
            var searchTask = GetDefaultConfigPath().ContinueWith(task =>
            {
                // ContinueWith without options runs after the path lookup whether it succeeded or
                // faulted. The returned task therefore finishes only after the factory lookup too,
                // when that lookup runs.
                if (_isProgrammingMode) // factory default only needed in programming mode
                {
                    GetFactDefaultPath().Wait();
                }
            });

            return searchTask;
        }

        /// <summary>
        /// Returns null only when the list file cannot be read or created. Otherwise the result
        /// starts with the factory entry, followed by one entry per device record in stored order.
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

            // The deserializing lambda fills the captured result list. The method returns that
            // list after the awaited Task.Run completes.
            await Task.Run(() =>
            {
                try
                {
                    fileList = Serializer.Deserialize<XpaFileList>(ms);
                    // The maximum stored on the device replaces the default of 10, and
                    // WriteFileListAsync writes it back unchanged.
                    MaxNumFiles = fileList.maxNumberOfEntries;
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex, "Cannot deserialize XPA list file!");
                    // This return only leaves the lambda, so the method still returns the shared
                    // list, which is empty at this point.
                    return null;
                }

                // Add factory default to first place
                var factDef = new FactoryConfigData
                {
                    IsAvailable = FactDefaultAvailable,
                    FileName = FactDefaultFileName,
                    Path = FactDefaultPath,
                    BtnDelVisible = false,
                    BtnLoadVisible = FactDefaultAvailable && _isProgrammingMode,
                    DateTime = DateTime.MinValue
                };
                result.Add(factDef);

                for (var i = 0; i < fileList.xpaFileInfoList.Count; i++)
                {
                    DefaultConfigData data = null;

                    data = new DefaultConfigData
                    {
                        DateTime = TimestampConverter(fileList.xpaFileInfoList[i].timestamp),
                        Comment = fileList.xpaFileInfoList[i].description,
                        FileName = fileList.xpaFileInfoList[i].physicalFileName,
                        FileNameDisp = fileList.xpaFileInfoList[i].displayFileName,
                        UserId = (int) fileList.xpaFileInfoList[i].userId,
                        Path = DefaultConfigPath,
                        BtnDelVisible = true,
                        BtnLoadVisible = true
                    };

                    result.Add(data);
                }


                return result;
            });


            return result;
        }

        /// <summary>
        /// Writes the whole list again on every call. The factory entry and entries without a
        /// physical file name are dropped, so only real DEF files reach the device. Returns false
        /// when the list could not be written.
        /// </summary>
        public async Task<bool> WriteFileListAsync(DefaultConfigData[] list)
        {
            var defs = new List<XpaFileInfo>();
            foreach (var item in list)
            {
                // Only entries with a physical name on the device are kept. A list holding just
                // the factory entry therefore writes an empty list.
                if ((item is FactoryConfigData) || string.IsNullOrEmpty(item.FileName))
                {
                    continue; // Ignore factory default for the moment
                }

                defs.Add(new XpaFileInfo
                {
                    displayFileName = item.FileNameDisp,
                    userId = (uint) item.UserId,
                    description = item.Comment,
                    physicalFileName = item.FileName,
                    timestamp = TimestampConverter(item.DateTime)
                });
            }

            var fileList = new XpaFileList();
            fileList.xpaFileInfoList.AddRange(defs);
            fileList.maxNumberOfEntries = MaxNumFiles;
            // The magic value is always set to the current marker, whatever the list that was read
            // contained.
            fileList.magic = XpaFileListMagic.CURRENT;
            var ms = new MemoryStream();

            try
            {
                Serializer.Serialize(ms, fileList);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Cannot serialize XPA list file!");
                return false;
            }

            return await WriteListFile(ms);
        }

        /// <summary>
        ///     Uploads a xpa file to the system
        /// </summary>
        /// <param name="srcFileName">Pure file name to upload</param>
        /// <param name="destFileName">Physical destination file name</param>
        public async Task<bool> UploadXpaFile(string srcFileName, string destFileName)
        {
            // caching path
            srcFileName = Path.Combine(LocalCachePath, srcFileName);

            // target path
            destFileName = Path.Combine(DefaultConfigPath, destFileName);
            var result = false;
            byte[] data = null;

            await Task.Run(() =>
            {
                try
                {
                    data = File.ReadAllBytes(srcFileName);
                    result = true;
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex, "Cannot read XPA file to upload!");
                }
            });

            if (result)
            {
                // The progress dialog is shown and the main window disabled only after the local
                // read succeeded. The finally block below undoes both even when the write throws.
                var progress = new Dialogs.Progress {Owner = Application.Current.MainWindow};
                progress.IsIndeterminate = false;
                Application.Current.MainWindow.IsEnabled = false;
                progress.StatusText.Text = AppResources.DefSet_UploadProgress;
                progress.Show();

                try
                {
                    result = await GobexHandler.GetInstance()
                        .WriteFileAsync(destFileName, data, (sender, i) =>
                        {
                            // The progress callback is marshalled through the dialog's dispatcher,
                            // because WPF controls may only be changed on their own thread.
                            progress.Dispatcher.Invoke(() => { progress.CurentProgress = i; });
                        });
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex, "Cannot upload the file to system!");
                    result = false;
                }
                finally
                {
                    Application.Current.MainWindow.IsEnabled = true;
                    progress.Close();
                }
            }
            else
            {
                EconLogger.Log.Warn("Cannot read XPA file to upload: " + srcFileName);
            }


            return result;
        }

        /// <summary>
        ///     Downloads a xpa file from the system.
        /// </summary>
        /// <param name="srcFilename">Physical file name</param>
        /// <param name="destFilename">Pure name of the XPA to write into local cache</param>
        public async Task<bool> DownloadXpaFile(string srcFilename, string destFilename)
        {
            var result = false;
            byte[] data = null;

            // caching path
            destFilename = Path.Combine(LocalCachePath, destFilename);

            // After combining, the destination must still resolve inside the cache. For example,
            // with cache "C:\cache" and name "..\x.xpa" the full path becomes "C:\x.xpa", and the
            // call stops here.
            if (!IsPathInsideFolder(LocalCachePath, destFilename))
            {
                EconLogger.Log.Warn("Destination file is outside the local cache: " + destFilename);
                return false;
            }

            // target path
            var path = srcFilename == FactDefaultFileName ? FactDefaultPath : DefaultConfigPath;
            srcFilename = Path.Combine(path, srcFilename);

            if (!await GobexHandler.GetInstance().IsFileExisting(srcFilename))
            {
                EconLogger.Log.Warn("Source file not found: " + srcFilename);
                return false;
            }

            var progress = new Dialogs.Progress {Owner = Application.Current.MainWindow};
            Application.Current.MainWindow.IsEnabled = false;
            progress.StatusText.Text = AppResources.DefSet_DownloadProgress;
            // The read reports no progress (its callback is empty), so the dialog shows an
            // indeterminate bar.
            progress.IsIndeterminate = true;
            progress.Show();

            try
            {
                try
                {
                    data = await GobexHandler.GetInstance()
                        .ReadFileAsync(srcFilename, (sender, i) => { });
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex, "Cannot download the file from system! File: " + srcFilename);
                    data = null;
                }
                finally
                {
                    Application.Current.MainWindow.IsEnabled = false;
                }

                if (data != null)
                {
                    await Task.Run(() =>
                    {
                        try
                        {
                            File.WriteAllBytes(destFilename, data.ToArray());
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex, "Cannot write downloaded XPA file!");
                        }
                    });
                }
            }
            finally
            {
                // The outer finally re-enables the main window and closes the dialog on every path
                // after the dialog was shown.
                Application.Current.MainWindow.IsEnabled = true;
                progress.Close();
            }

            return result;
        }

        /// <summary>
        /// A file that is already missing on the device counts as deleted, so the caller can still
        /// drop its list entry.
        /// </summary>
        public async Task<bool> DeleteFile(string filename)
        {
            var result = false;
            var configFile = Path.Combine(DefaultConfigPath, filename);

            if (await GobexHandler.GetInstance().IsFileExisting(configFile))
            {
                result = await GobexHandler.GetInstance().DeleteFileAsync(configFile);
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The device is queried only while DefaultConfigPath is empty, so a path set earlier is
        /// kept. The string read is one full path, split into folder and list file name, e.g.
        /// "/a/b/list" gives "/a/b" and "list".
        /// </summary>
        private async Task<string> GetDefaultConfigPath()
        {
            if (string.IsNullOrEmpty(DefaultConfigPath))
            {
                var listFilePath = await GobexHandler.GetInstance().ReadGobexStringAsync(0x81E20017);
                DefaultConfigPath = Path.GetDirectoryName(listFilePath);
                ListFileName = Path.GetFileName(listFilePath);

                // Ensure path
                if (!await GobexHandler.GetInstance().IsDirectoryExisting(DefaultConfigPath))
                {
                    await GobexHandler.GetInstance().MakeDirectory(DefaultConfigPath);
                }
            }

            return DefaultConfigPath;
        }

        /// <summary>
        /// FactDefaultAvailable becomes true only when the folder already existed and the file is
        /// present. If the folder had to be created, the flag stays false.
        /// </summary>
        private async Task<string> GetFactDefaultPath()
        {
            if (string.IsNullOrEmpty(FactDefaultPath))
            {
                FactDefaultAvailable = false;
                var listFilePath = await GobexHandler.GetInstance().ReadGobexStringAsync(0x81E20018);
                FactDefaultPath = Path.GetDirectoryName(listFilePath);
                FactDefaultFileName = Path.GetFileName(listFilePath);

                // Ensure path
                if (!await GobexHandler.GetInstance().IsDirectoryExisting(FactDefaultPath))
                {
                    await GobexHandler.GetInstance().MakeDirectory(FactDefaultPath);
                }
                else
                {
                    FactDefaultAvailable = await GobexHandler.GetInstance().IsFileExisting(listFilePath);
                }
            }

            return FactDefaultPath;
        }

        /// <summary>
        ///     Reads the list file to a local memory stream
        /// </summary>
        private async Task<MemoryStream> ReadListFile()
        {
            MemoryStream result = null;

            try
            {
                var listPath = Path.Combine(DefaultConfigPath, ListFileName);
                var bytes = await GobexHandler.GetInstance().ReadFileAsync(listPath);
                // A list file the system does not hold reads as null.
                result = new MemoryStream(bytes ?? Array.Empty<byte>());

                if (result.Length <= 1)
                {
                    EconLogger.Log.Trace("Cannot read XPA list file: " + listPath +
                                         ". XPA list file not found, creating new one: " + listPath);
                    // An empty list is written and read back, so later loads find a valid file. If
                    // the read-back is still at most one byte long, the method gives up with null.
                    await WriteFileListAsync(new DefaultConfigData[0]); // Create new list file
                    bytes = await GobexHandler.GetInstance().ReadFileAsync(listPath);
                    result = new MemoryStream(bytes);

                    if (result.Length <= 1)
                    {
                        EconLogger.Log.Warn("Cannot create new XPA list!");
                        result = null;
                    }
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Cannot load XPA list file!");
            }

            return result;
        }

        /// <summary>
        ///     Writes the list file to the device
        /// </summary>
        private async Task<bool> WriteListFile(MemoryStream ms)
        {
            try
            {
                // Ensure path
                if (!await GobexHandler.GetInstance().IsDirectoryExisting(DefaultConfigPath))
                {
                    if (!await GobexHandler.GetInstance().MakeDirectory(DefaultConfigPath))
                    {
                        EconLogger.Log.Warn("Cannot create destination directory: " + DefaultConfigPath);
                        return false;
                    }
                }

                var path = Path.Combine(DefaultConfigPath, ListFileName);

                if (!await GobexHandler.GetInstance().WriteFileAsync(path, ms.ToArray()))
                {
                    EconLogger.Log.Warn("Cannot write XPA list file: " + path);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Cannot write XPA list file!");
                return false;
            }
        }

        /// <summary>
        /// Compares full paths, ignoring case, against the base folder with one trailing separator.
        /// This makes "C:\cache2\f" fail for base "C:\cache". An empty base means the current
        /// directory.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            try
            {
                var fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                                   .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                               Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Cannot resolve path: " + path);
                return false;
            }
        }

        /// <summary>
        /// The device timestamp has no sub-second part. Values outside calendar range make the
        /// DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime TimestampConverter(Timestamp ts)
        {
            return new DateTime((int) ts.date.year, (int) ts.date.month, (int) ts.date.day, (int) ts.time.hours,
                (int) ts.time.minutes, (int) ts.time.seconds);
        }

        /// <summary>
        /// Milliseconds are dropped, so a round trip keeps the date and time only to the second.
        /// </summary>
        public static Timestamp TimestampConverter(DateTime dt)
        {
            return new Timestamp
            {
                date = new Date
                {
                    year = (uint) dt.Year,
                    month = (uint) dt.Month,
                    day = (uint) dt.Day
                },
                time = new Time
                {
                    hours = (uint) dt.Hour,
                    minutes = (uint) dt.Minute,
                    seconds = (uint) dt.Second
                }
            };
        }
    }
}
