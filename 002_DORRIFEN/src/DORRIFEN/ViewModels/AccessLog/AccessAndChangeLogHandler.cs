/*
 * Loads the device's access log and per-session change logs through the GobexHandler singleton,
 * and caches change-log files in a local directory. RefreshAllLogData clears that cache, then
 * reads and deserializes the protobuf access log, then reads the device's change-log path, and
 * finally raises OnDataLoaded. GetChangeLogForSession uses that stored path to fetch any session
 * not yet cached, so the refresh should finish first. Read and parse failures are logged and shown
 * as error messages instead of being thrown.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using jalvetia.ex1.logicalMaster.accessAndChangeLog;

namespace DORRIFEN.ViewModels.AccessLog
{
    internal class AccessAndChangeLogHandler
    {
        public event Action OnDataLoaded;
        /// <summary>
        /// The name is the session id in uppercase hex plus ".CLD", so session 255 gives "FF.CLD".
        /// It serves both as the cache file name and as the suffix of the device path.
        /// </summary>
        public static string CreateChangeLogFilename(uint sessionId)
        {
            return string.Format("{0:X}.CLD", sessionId);
        }

        /// <summary>
        /// Null until the first load. Each load replaces it with a new list, which stays empty if
        /// the read returns null or parsing fails.
        /// </summary>
        public List<AccessLogEntry> AccessLog { get; private set; }

        private string _changeLogPath;

        public AccessAndChangeLogHandler()
        {
            ChangeLogCachePath = EconEnvironment.EconChangeLogCachePath;
        }

        /// <summary>
        /// The continuation runs once the device read completes. task.Result rethrows if that read
        /// faulted, and the returned task then faults too. On success, the logEntry items of the
        /// deserialized message are appended to AccessLog.
        /// </summary>
        private Task GetAccessLogData()
        {
            AccessLog = new List<AccessLogEntry>();
            return GobexHandler.GetInstance().ReadByteArrayFromSystemAsync(2179137537u).ContinueWith((task) =>
            {
                var data = task.Result;
                if (data != null)
                {
                    try
                    {
                        AccessLog.AddRange(ProtoBuf.Serializer.Deserialize<jalvetia.ex1.logicalMaster.accessAndChangeLog.AccessLog>(new MemoryStream(data)).logEntry);
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex, "Cannot deserialize access log data!");
                        EconEnvironment.EconMessage(NotificationType.Error, "Cannot deserialize access log data!\r\n" + ex.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Linear search that returns the first entry with the same session id, or null if there is
        /// none.
        /// </summary>
        public AccessLogEntry FindAccessLogEntry(uint sessionId)
        {
            foreach (var entry in AccessLog)
            {
                if (entry.sessionId == sessionId) return entry;
            }
            return null;
        }

        /// <summary>
        /// The path is stored after the first non-null read. A null read is retried on the next
        /// call and is reported again each time.
        /// </summary>
        private async Task<string> GetChangeLogPath()
        {
            if (_changeLogPath == null)
            {
                _changeLogPath = await GobexHandler.GetInstance().ReadGobexStringAsync(2179072022u);
            }

            if (_changeLogPath == null)
            {
                EconLogger.Log.Error("Cannot read change log path! (GUID_PROG_CHANGE_LOG_PATH )");
                EconEnvironment.EconMessage(NotificationType.Error, "Cannot read change log path! (GUID_PROG_CHANGE_LOG_PATH )\r\n");
            }
            return _changeLogPath;
        }

        /// <summary>
        /// Checks the local cache first. If the file is missing, it fetches the file from the
        /// device by blocking on the async read. The device path is _changeLogPath with the file
        /// name appended directly, with no separator added. Only data longer than one byte is
        /// written to the cache. The cached file is then read and deserialized. An empty file falls
        /// through to null with no message. When no file exists even after fetching, a device Int32
        /// value chooses the message: non-zero means a restart is needed, and zero means there is
        /// no file.
        /// </summary>
        public async Task<List<ChangeLogEntry>> GetChangeLogForSession(uint sessionId)
        {
            var filename = CreateChangeLogFilename(sessionId);
            var dest = Path.Combine(ChangeLogCachePath, filename);
            if (!File.Exists(dest))
            {
                filename = _changeLogPath + filename;
                var data = GobexHandler.GetInstance().ReadFileAsync(filename, null, false).GetAwaiter().GetResult();
                if ((data != null) && (data.Length > 1))
                    File.WriteAllBytes(dest, data);
            }
            if (File.Exists(dest))
            {
                using (var fs = new FileStream(dest, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, useAsync: true))
                {
                    var data = new byte[fs.Length];
                    await fs.ReadAsync(data, 0, data.Length);

                    if (data.Length > 0)
                    {
                        try
                        {
                            return ProtoBuf.Serializer.Deserialize<jalvetia.ex1.logicalMaster.accessAndChangeLog.ChangeLog>(new MemoryStream(data)).logEntry;
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex, "Cannot deserialize change log data!");
                            EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ChangeLogNoFile);
                            return null;
                        }
                    }
                }
            }
            else
            {
                int val = (int)(await GobexHandler.GetInstance().DoReadGobexValueAsync(new Int32Parameter { DataType = ParameterDataType.Int32, Guid = 2179006472u })).ActualValue;
                if (val != 0)
                {
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ChangeLogRestartNeeded);
                }
                else
                {
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ChangeLogNoFile);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the directory if it is missing. Otherwise it deletes each file directly inside
        /// it, leaving subdirectories alone, so every change log is fetched again. Errors show the
        /// message and the stack trace as two notifications and are logged.
        /// </summary>
        private void ClearCache()
        {
            try
            {
                if (!Directory.Exists(ChangeLogCachePath))
                {
                    Directory.CreateDirectory(ChangeLogCachePath);
                }
                else
                {
                    foreach (var file in Directory.GetFiles(ChangeLogCachePath))
                    {
                        File.Delete(file);
                    }
                    EconLogger.Log.Debug("Cache cleared");
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(NotificationType.Error, ex.Message);
                EconEnvironment.EconMessage(NotificationType.Error, ex.StackTrace);
                EconLogger.Log.Error(ex, "Failed to clear cache.");
            }
        }

        /// <summary>
        /// Because the method is async void, callers can't await it or catch its exceptions.
        /// OnDataLoaded fires once both reads are finished, even if either of them failed.
        /// </summary>
        public async void RefreshAllLogData()
        {
            ClearCache();
            await GetAccessLogData();
            await GetChangeLogPath();
            OnDataLoaded?.Invoke();
        }

        /// <summary>
        /// Set once in the constructor from the environment's change-log cache path.
        /// </summary>
        public readonly string ChangeLogCachePath;
    }
}
