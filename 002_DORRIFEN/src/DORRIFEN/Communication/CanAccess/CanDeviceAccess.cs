using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalviTix.CanOpen;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm;
using X1FlashWriterLib.Core;

namespace DORRIFEN.Communication.CanAccess
{
    /// <summary>
    /// The device access of <see cref="CanProxy"/>: Gobex values, files and the programmer access state
    /// machine of the logical master, over its SDO session.
    /// </summary>
    public class CanDeviceAccess : IBulkInterface, IDisposable
    {
        private const int MaxBulkCount = 32;
        private const int MaxFileSize = 5688320;
        private const int Timeout = 4000;

        public CanDeviceAccess()
        {
            CanMutex = new SemaphoreSlim(1, 1);
            GobexSdoIndex = SdoIndexes.GobexSdoIndex;
            FileTransferSdoIndex = SdoIndexes.FileTransferSdoIndex;
        }

        public event EventHandler<string> ErrorMessage;

        public event EventHandler<int> TransferProgress;

        public SemaphoreSlim CanMutex { get; set; }

        public uint FileTransferSdoIndex { get; set; }

        public uint GobexSdoIndex { get; set; }

        /// <summary>
        /// Session to the logical master; null when not connected.
        /// </summary>
        public SdoSession SdoSession { get; set; }

        /// <summary>
        /// Removes the session from the dispatcher and closes it.
        /// </summary>
        public void ConnectionCleanup()
        {
            var session = SdoSession;
            SdoSession = null;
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
            var gobex = Gobex();
            gobex.Guid = guid;
            gobex.ExtData = data;
            return Exclusive(() => gobex.Poll() && gobex.Write());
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

        public bool DeleteFile(string listPath)
        {
            return FileCommand(EFiletransferCommand.EE_FILETRANSFER_COMMAND_FILE_DELETE, listPath);
        }

        public bool RemoveDirectory(string aDirectory)
        {
            return FileCommand(EFiletransferCommand.EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY, aDirectory);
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
