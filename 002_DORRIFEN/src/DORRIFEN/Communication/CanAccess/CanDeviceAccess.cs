using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Core.Logic.ProgrammerAccess;
using GalviTix.CanOpen;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm.Can;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.support.ex1AccessLib.core.Comm.CommWorkers;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using X1FlashWriterLib.Core;

namespace DORRIFEN.Communication.CanAccess
{
    /// <summary>
    /// The device access of <see cref="CanProxy"/>: Gobex values, files and the programmer access state
    /// machine of the logical master, over its SDO session. As <see cref="IDeviceAccess"/> it reads and sets
    /// the programmer access state for the <see cref="DORRIFEN.Logic.ProgrammerStateMachineHandler"/>.
    /// </summary>
    public class CanDeviceAccess : ICanAccess, IDeviceAccess
    {
        private const int MaxBulkCount = 32;
        private const int MaxFileSize = 5688320;
        private const int Timeout = 4000;
        private const uint SeatConfigGuid = 2160918590u;
        private const uint MioConfigListGuid = 2160918598u;
        private const uint BatterySoHSoCDataGuid = 2160918599u;

        private List<FilePreloadContent> _preloadFiles;

        private CancellationTokenSource _lastRead;

        public CanDeviceAccess()
        {
            CanMutex = new SemaphoreSlim(1, 1);
            GobexSdoIndex = SdoIndexes.GobexSdoIndex;
            FileTransferSdoIndex = SdoIndexes.FileTransferSdoIndex;
        }

        public event EventHandler<string> ErrorMessage;

        public event EventHandler<int> TransferProgress;

        public event EventHandler WrongResponse;

        public event EventHandler<string> CodeErrorMessage;

        public event EventHandler<string> WarningMessage;

        public event EventHandler<string> InfoMessage;

        public event EventHandler<string> FileInfoMessage;

        public event EventHandler<string> TraceMessage;

        public event EventHandler Disconnected;

        public event ParameterValuesEvent OnParameterValues;

        public event CanAccessStatusErrorEvent OnStatusEror;

        private event ReadParamDelegate ReadParameter;

        public SemaphoreSlim CanMutex { get; set; }

        public uint FileTransferSdoIndex { get; set; }

        public uint GobexSdoIndex { get; set; }

        public X1NetTopoDevice LogicalMasterDev { get; set; }

        /// <summary>
        /// Session to the logical master; null when not connected.
        /// </summary>
        public SdoSession SdoSession
        {
            get { return LogicalMasterDev?.Session; }
        }

        /// <summary>
        /// Removes the session from the dispatcher and closes it.
        /// </summary>
        public void ConnectionCleanup()
        {
            var session = SdoSession;
            LogicalMasterDev = null;
            if (session != null)
            {
                CanJobDispatcher.RemoveSession(session);
                PortStack.CloseSdoConnection(session.ConnId);
            }
        }

        public void Dispose()
        {
            ConnectionCleanup();
        }

        /// <summary>
        /// Reads 4-byte values by guid, at most <see cref="MaxBulkCount"/> per request; a guid the device
        /// does not answer is left out.
        /// </summary>
        public Dictionary<uint, byte[]> GetGobexValues(List<uint> values, ProgressChangedEventHandler progress)
        {
            return Exclusive(() => ReadBulk(values, progress));
        }

        /// <summary>
        /// Writes u32 values by guid in the background; the result is true when all were written.
        /// </summary>
        public void WriteGobexValues(Dictionary<uint, uint> values, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            RunWorker(completed, progress, worker =>
            {
                var gobex = Gobex();
                if (!gobex.Poll())
                {
                    return false;
                }

                var done = 0;
                foreach (var value in values)
                {
                    gobex.Guid = value.Key;
                    gobex.ExtData = BitConverter.GetBytes(value.Value);
                    if (!gobex.Write())
                    {
                        return false;
                    }

                    worker.ReportProgress(++done * 100 / values.Count);
                }

                return true;
            });
        }

        /// <summary>
        /// A string value (UTF-8, closing zeros removed), or null when it cannot be read.
        /// </summary>
        public string DoReadGobexString(uint stringGuid)
        {
            var data = DoReadGobexBinary(stringGuid, null);
            return data == null ? null : Encoding.UTF8.GetString(data).TrimEnd('\0');
        }

        public bool DoWriteGobexString(uint guid, string dataString)
        {
            return DoWriteGobexBinary(guid, Encoding.UTF8.GetBytes(dataString + '\0'), null);
        }

        public byte[] DoReadGobexBinary(uint guid, ProgressChangedEventHandler progress)
        {
            var gobex = Gobex();
            gobex.Guid = guid;
            return Exclusive(() => gobex.Poll() && gobex.Read() ? gobex.ExtData : null);
        }

        public bool DoWriteGobexBinary(uint guid, byte[] data, ProgressChangedEventHandler progress)
        {
            return Exclusive(() => WriteBinary(guid, data));
        }

        /// <summary>
        /// Reads a file of the device sector by sector; null when it cannot be read.
        /// </summary>
        public Task<byte[]> DoReadFile(string listPath, bool useCaching)
        {
            return Task.Run(() => Exclusive(() =>
            {
                var command = new JalvetiaSdoFiletransferCommand(SdoSession, FileTransferSdoIndex)
                {
                    ArgumentValue = 1,
                    FilenameData = Encoding.UTF8.GetBytes(listPath.TrimEnd('\0') + '\0')
                };
                if (!command.OpenFile())
                {
                    ErrorMessage?.Invoke(this, listPath);
                    return null;
                }

                var success = command.SizeValue <= MaxFileSize;
                if (success)
                {
                    command.FileContentData = new byte[command.SizeValue];
                    command.SplitMode = DataTransferSplitMode.SplitAllSectors;
                    success = command.ReadFileBySectorCmd();
                }

                success = command.CloseFile() && success;
                TransferProgress?.Invoke(this, 100);
                return success ? command.FileContentData : null;
            }));
        }

        /// <summary>
        /// Reads the state of the programmer access state machine; the result is the u32 state.
        /// </summary>
        public void DoGetProgrammerAccessSmStatus(RunWorkerCompletedEventHandler completed)
        {
            var session = SdoSession;
            RunWorker(completed, null, worker =>
            {
                var status = new byte[4];
                session.ReadBuffer(SdoIndexes.ProgrammerAccessSdoIndex, SdoIndexes.ProgrammerAccessStatusSubIndex, Timeout, status);
                return BitConverter.ToUInt32(status, 0);
            });
        }

        /// <summary>
        /// Sends a trigger to the programmer access state machine.
        /// </summary>
        public void DoSendProgrammerAccessSmCommand(RunWorkerCompletedEventHandler completed, uint command)
        {
            var session = SdoSession;
            RunWorker(completed, null, worker =>
            {
                session.WriteUInt32(SdoIndexes.ProgrammerAccessSdoIndex, SdoIndexes.ProgrammerAccessCmdSubIndex, Timeout, command);
                return true;
            });
        }

        /// <summary>
        /// Writes a file of the device (created or emptied first); true when all of it was written.
        /// </summary>
        public bool DoWriteFile(string listPath, byte[] xfwListData, X1NetTopoDevice device)
        {
            var command = FileTransfer(device, listPath);
            command.ArgumentValue = 2;
            command.FileContentData = xfwListData;
            return Exclusive(() =>
            {
                if (!command.OpenFile())
                {
                    ErrorMessage?.Invoke(this, listPath);
                    return false;
                }

                var success = command.WriteFileBySectorCmd();
                success = command.CloseFile() && success;
                TransferProgress?.Invoke(this, 100);
                return success;
            });
        }

        public void DoCancelFileTransfer(X1NetTopoDevice device)
        {
            var command = new JalvetiaSdoFiletransferCommand(device.Session, FileTransferSdoIndex);
            Exclusive(() => command.CancelCmd());
        }

        public bool DoDirectoryExist(string listPath, X1NetTopoDevice device)
        {
            var command = FileTransfer(device, listPath);
            return Exclusive(() => command.IsExistingCmd()) == 2;
        }

        public bool DoFileExist(string filePath, X1NetTopoDevice device)
        {
            var command = FileTransfer(device, filePath);
            return Exclusive(() => command.IsExistingCmd()) == 1;
        }

        public bool DoMakeDirectory(string filePath, X1NetTopoDevice device)
        {
            var command = FileTransfer(device, filePath);
            return Exclusive(() => command.PathCommand(EFiletransferCommand.EE_FILETRANSFER_COMMAND_MAKE_DIRECTORY));
        }

        /// <summary>
        /// Sends a trigger to the programmer access state machine; 1 when sent, 0 when the device refused it.
        /// </summary>
        public uint SetParameterValue(uint parameter, uint parameterValue)
        {
            try
            {
                return Exclusive(() =>
                {
                    SdoSession.WriteUInt32(SdoIndexes.ProgrammerAccessSdoIndex, SdoIndexes.ProgrammerAccessCmdSubIndex, Timeout, parameterValue);
                    return 1u;
                });
            }
            catch (JalvetiaSdoIoException)
            {
                WrongResponse?.Invoke(this, EventArgs.Empty);
                return 0;
            }
        }

        /// <summary>
        /// Reads the programmer access state and hands it to the read parameter handlers.
        /// </summary>
        public void GetParameterValue(uint parameter)
        {
            var status = new byte[4];
            var session = SdoSession;
            if (session == null)
            {
                return;
            }

            try
            {
                Exclusive(() => session.ReadBuffer(SdoIndexes.ProgrammerAccessSdoIndex, SdoIndexes.ProgrammerAccessStatusSubIndex, Timeout, status));
            }
            catch (JalvetiaSdoIoException)
            {
                WrongResponse?.Invoke(this, EventArgs.Empty);
                return;
            }

            ReadParameter?.Invoke(this, new Int32Parameter { ActualValue = BitConverter.ToInt32(status, 0) });
        }

        public void SetReadParameterHandler(ReadParamDelegate handler)
        {
            ReadParameter += handler;
        }

        public void RemoveReadParameterHandler(ReadParamDelegate handler)
        {
            ReadParameter -= handler;
        }

        /// <summary>
        /// Reads the seat configuration (protobuf bytes) in the background; the result is the bytes, or null.
        /// </summary>
        public void DoReadSeatConfiguraition(RunWorkerCompletedEventHandler onReadSeatConfiguraitionCompleted, ProgressChangedEventHandler seatLoadProgressCallback)
        {
            ReadBinaryInBackground(SeatConfigGuid, onReadSeatConfiguraitionCompleted, seatLoadProgressCallback);
        }

        public void MioMappingRead(RunWorkerCompletedEventHandler aReadMioMappingCompleted, ProgressChangedEventHandler aMioMappingReadProgressCallback)
        {
            ReadBinaryInBackground(MioConfigListGuid, aReadMioMappingCompleted, aMioMappingReadProgressCallback);
        }

        public void BatteryStatisticsRead(RunWorkerCompletedEventHandler aBatteryStatisticsCompleted, ProgressChangedEventHandler aBatteryStatisticsReadProgressCallback)
        {
            ReadBinaryInBackground(BatterySoHSoCDataGuid, aBatteryStatisticsCompleted, aBatteryStatisticsReadProgressCallback);
        }

        /// <summary>
        /// Writes the encoded seat configuration in the background; the result is true when written.
        /// </summary>
        public void DoWriteSeatConfiguraition(RunWorkerCompletedEventHandler onWriteSeatConfiguraitionCompleted, ProgressChangedEventHandler seatWriteProgressCallback, MemoryStream data)
        {
            WriteBinaryInBackground(SeatConfigGuid, data, onWriteSeatConfiguraitionCompleted, seatWriteProgressCallback);
        }

        public void DoWriteMioMapping(RunWorkerCompletedEventHandler onWriteMIOMappingCompleted, ProgressChangedEventHandler mioWriteProgressCallback, MemoryStream data)
        {
            WriteBinaryInBackground(MioConfigListGuid, data, onWriteMIOMappingCompleted, mioWriteProgressCallback);
        }

        /// <summary>
        /// Writes the encoded (reset) battery statistics in the background; the result is true when written.
        /// </summary>
        public void ResetBatteryStatistics(RunWorkerCompletedEventHandler onResetBatteryStatisticsCompleted, ProgressChangedEventHandler resetBatteryStatisticsProgressCallback, MemoryStream data)
        {
            WriteBinaryInBackground(BatterySoHSoCDataGuid, data, onResetBatteryStatisticsCompleted, resetBatteryStatisticsProgressCallback);
        }

        public bool DeleteFile(string listPath)
        {
            return FileCommand(EFiletransferCommand.EE_FILETRANSFER_COMMAND_FILE_DELETE, listPath);
        }

        public bool RemoveDirectory(string aDirectory)
        {
            return FileCommand(EFiletransferCommand.EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY, aDirectory);
        }

        /// <summary>
        /// Reads the file names and languages the controller gives; the result is the <see cref="GobexPreloadInfos"/>.
        /// The files named are the ones <see cref="DoLoadFiles(RunWorkerCompletedEventHandler, ProgressChangedEventHandler)"/> loads.
        /// </summary>
        public void DoPreloadGobexInfos(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            var worker = new BackgroundGobexWorker(Gobex(), BackgroundGobexWorker.GobexOperation.PreloadInfos);
            StartWorker(worker, progress, (sender, args) =>
            {
                _preloadFiles = worker.PreloadedFiles == null ? null : new List<FilePreloadContent>(worker.PreloadedFiles.Values);
                completed?.Invoke(sender, new RunWorkerCompletedEventArgs(worker.PreloadInfos, args.Error, args.Cancelled));
            });
        }

        public void DoLoadFiles(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            var worker = FileListWorker(_preloadFiles);
            StartWorker(worker, progress, (sender, args) =>
                completed?.Invoke(sender, new RunWorkerCompletedEventArgs(worker.Success, args.Error, args.Cancelled)));
        }

        /// <summary>
        /// Loads the files of errorContent; completed gets those that could not be read.
        /// </summary>
        public void DoLoadFiles(ErrorFilesLoadingEvent completed, ProgressChangedEventHandler progress = null, List<FilePreloadContent> errorContent = null)
        {
            var files = errorContent ?? new List<FilePreloadContent>();
            StartWorker(FileListWorker(files), progress, (sender, args) => completed?.Invoke(files.FindAll(file => file.Content == null)));
        }

        /// <summary>
        /// Loads all values of the model in bulk; they are handed on through <see cref="OnParameterValues"/>.
        /// </summary>
        public void DoLoadGobexValues(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, ModelRoot dataModelLoaded)
        {
            var worker = new BackgroundGobexWorker(Gobex(), BackgroundGobexWorker.GobexOperation.InitAllParamValues) { DataModel = dataModelLoaded };
            StartWorker(worker, progress, (sender, args) =>
            {
                if (args.Error == null && !args.Cancelled)
                {
                    OnParameterValues?.Invoke(BackgroundGobexWorker.GetParameterValueDataBlock);
                }

                completed?.Invoke(sender, args);
            });
        }

        /// <summary>
        /// Reads one value; the result is the parameter, its value set from the device.
        /// </summary>
        public void DoReadGobexValue(BaseParameter param, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            _lastRead = new CancellationTokenSource();
            var token = _lastRead.Token;
            ReadBinaryInBackground(param.Guid, (sender, args) =>
            {
                if (token.IsCancellationRequested)
                {
                    completed?.Invoke(sender, new RunWorkerCompletedEventArgs(null, null, true));
                    return;
                }

                if (args.Error == null && args.Result is byte[] data)
                {
                    ModelRoot.SetGobexValue(param, data);
                }

                // A value the device does not give completes as cancelled.
                completed?.Invoke(sender, new RunWorkerCompletedEventArgs(args.Error == null ? param : null, args.Error, args.Error == null && args.Result == null));
            }, progress);
        }

        public void CancelLastParamRead()
        {
            _lastRead?.Cancel();
        }

        /// <summary>
        /// Writes the pending value; the result is true when it was written.
        /// </summary>
        public void DoWriteGobexValue(BaseParameter param, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            WriteBinaryInBackground(param.Guid, new MemoryStream(BitConverter.GetBytes(param.PendingWriteValueAsUInt())), completed, progress);
        }

        /// <summary>
        /// Monitor values are read as Gobex values by guid; there are no real-time PDOs.
        /// </summary>
        public void SetMonitorValuePdos(uint[] pdos)
        {
        }

        public void GetMonitorValue(uint monitorGuid, byte[] value, out uint timeVal)
        {
            var data = DoReadGobexBinary(monitorGuid, null);
            if (data != null)
            {
                Array.Copy(data, value, Math.Min(data.Length, value.Length));
            }

            timeVal = 0;
        }

        /// <summary>
        /// The keys of monitors are the guids to read; their values are replaced by the values read.
        /// </summary>
        public void GetMonitorValues(List<KeyValueObject> monitors, int maxPacketSize)
        {
            var values = GetGobexValues(monitors.ConvertAll(monitor => monitor.Key), null);
            monitors.Clear();
            foreach (var value in values)
            {
                monitors.Add(new KeyValueObject { Key = value.Key, Value = value.Value });
            }
        }

        public int GetObjectEntry(BaseMonitorValue aMonitor, byte[] data, out uint size)
        {
            GetMonitorValue(aMonitor.Guid, data, out _);
            size = (uint)data.Length;
            return 0;
        }

        public int GetObjectEntries(List<BaseMonitorValue> notStaticMonitors, List<KeyValueObject> data)
        {
            GetMonitorValues(data, MaxBulkCount);
            return 0;
        }

        public int OpenRtPdoConnection(int pdoId, uint cobId, int mapCount, uint[] mappingSets)
        {
            return 0;
        }

        public int CloseRtPdoConnection(int pdoNumber)
        {
            return 0;
        }

        private BackgroundFileWorker FileListWorker(List<FilePreloadContent> files)
        {
            return new BackgroundFileWorker(new JalvetiaSdoFiletransferCommand(SdoSession, FileTransferSdoIndex),
                BackgroundFileWorker.BackgroundFileOperation.UploadListOfFiles, ErrorMessage) { PreloadingFiles = files };
        }

        private static void StartWorker(BackgroundWorker worker, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            worker.WorkerReportsProgress = progress != null;
            if (progress != null)
            {
                worker.ProgressChanged += progress;
            }

            worker.RunWorkerCompleted += completed;
            worker.RunWorkerAsync();
        }

        private Dictionary<uint, byte[]> ReadBulk(List<uint> values, ProgressChangedEventHandler progress)
        {
            var result = new Dictionary<uint, byte[]>();
            var gobex = Gobex();
            if (!gobex.Poll())
            {
                return result;
            }

            for (var start = 0; start < values.Count; start += MaxBulkCount)
            {
                gobex.BulkGuids = values.GetRange(start, Math.Min(MaxBulkCount, values.Count - start)).ToArray();
                if (!gobex.ReadBulk())
                {
                    break;
                }

                for (var offset = 0; offset + 8 <= gobex.ExtData.Length; offset += 8)
                {
                    result[BitConverter.ToUInt32(gobex.ExtData, offset)] = gobex.ExtData.AsSpan(offset + 4, 4).ToArray();
                }

                progress?.Invoke(this, new ProgressChangedEventArgs((start + gobex.BulkGuids.Length) * 100 / values.Count, null));
            }

            return result;
        }

        private void ReadBinaryInBackground(uint guid, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            var gobex = Gobex();
            gobex.Guid = guid;
            RunWorker(completed, progress, worker => gobex.Poll() && gobex.Read() ? gobex.ExtData : null);
        }

        private void WriteBinaryInBackground(uint guid, MemoryStream data, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            var bytes = data.ToArray();
            // A write the device refuses completes as cancelled, as the Gobex workers report it.
            RunWorker((sender, args) => completed?.Invoke(sender, args.Error != null || (bool)args.Result ? args : new RunWorkerCompletedEventArgs(false, null, true)),
                progress, worker => WriteBinary(guid, bytes));
        }

        /// <summary>
        /// Polls, then writes the value (the poll's answer takes the place of the data of the Gobex request).
        /// </summary>
        private bool WriteBinary(uint guid, byte[] data)
        {
            var gobex = Gobex();
            if (!gobex.Poll())
            {
                return false;
            }

            gobex.Guid = guid;
            gobex.ExtData = data;
            return gobex.Write();
        }

        private JalvetiaSdoFiletransferCommand FileTransfer(X1NetTopoDevice device, string path)
        {
            return new JalvetiaSdoFiletransferCommand(device.Session, FileTransferSdoIndex)
            {
                FilenameData = Encoding.UTF8.GetBytes(path.TrimEnd('\0') + '\0')
            };
        }

        private bool FileCommand(EFiletransferCommand command, string path)
        {
            var transfer = new JalvetiaSdoFiletransferCommand(SdoSession, FileTransferSdoIndex)
            {
                FilenameData = Encoding.UTF8.GetBytes(path.TrimEnd('\0') + '\0')
            };
            return Exclusive(() => transfer.PathCommand(command));
        }

        /// <summary>
        /// Runs one SDO job at a time on the session.
        /// </summary>
        private T Exclusive<T>(Func<T> job)
        {
            CanMutex.Wait();
            try
            {
                return job();
            }
            finally
            {
                CanMutex.Release();
            }
        }

        private JalvetiaSdoGobex Gobex()
        {
            return new JalvetiaSdoGobex(SdoSession, GobexSdoIndex);
        }

        /// <summary>
        /// Runs the job in the background; its return value is the result, an SDO abort the error of the completion.
        /// </summary>
        private void RunWorker(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, Func<BackgroundWorker, object> job)
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.DoWork += (sender, args) => args.Result = Exclusive(() => job(worker));
            if (progress != null)
            {
                worker.ProgressChanged += progress;
            }

            if (completed != null)
            {
                worker.RunWorkerCompleted += completed;
            }

            worker.RunWorkerAsync();
        }
    }
}
