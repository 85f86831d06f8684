/*
 * Reads a file from the connected device over Bluetooth as a background job and returns its bytes
 * as a MemoryStream at position 0. The run handler opens the file by path, then requests 256-byte
 * chunks by handle until a chunk comes back null or empty or cancellation is pending. OpenFileRead
 * and ReadFile each register a reply callback, send one request, and poll ReadBthMessages_Runner
 * every 25 ms until the callback clears ResponseWait. The callbacks hand their results back
 * through the _FileHandle and _Buff fields. Unless caching is disabled, the first chunk is used to
 * look for a cached copy, and a complete fresh read is saved to the cache.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;
using Jalvetia.Econ.Core.Utilities;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    public class BackgroundBthFileReadWorker : BackgroundBthIOWorker
    {
        /// <summary>
        /// Set when the result came from the cache, in which case it is not saved again.
        /// </summary>
        private bool _IsFromCache;
        private bool _CachingDisabled = false;
        /// <summary>
        /// Handle from the last open reply that carried one. A value of 0 means no file was opened.
        /// </summary>
        private uint _FileHandle;
        /// <summary>
        /// Chunk filled by CallbackReadFile for the current ReadFile request.
        /// </summary>
        private byte[] _Buff;
        protected string Path { get; set; }

        /// <summary>
        /// Takes separate input and output streams, while the other constructor uses one stream for
        /// both.
        /// </summary>
        public BackgroundBthFileReadWorker(System.IO.Stream bluetoothInStream, System.IO.Stream bluetoothOutStream, string aFilePath, bool cachingDisabled = false)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            Path = aFilePath;
            DoWork += ReadAccessoryFile_Runner;
            _CachingDisabled = cachingDisabled;
        }

        public BackgroundBthFileReadWorker(System.IO.Stream bluetoothStream, string aFilePath, bool cachingDisabled = false)
            : base(bluetoothStream, bluetoothStream)
        {
            Path = aFilePath;
            DoWork += ReadAccessoryFile_Runner;
            _CachingDisabled = cachingDisabled;
        }

        private void ReadAccessoryFile_Runner(object sender, DoWorkEventArgs e)
        {
            var ms = new MemoryStream();
            if (!CancellationPending)
            {
                var handle = OpenFileRead(Path);
                // Progress starts at 10 once the open is done and rises by 3 per chunk, capped at
                // 100.
                var percentage = 10;
                if (WorkerReportsProgress)
                {
                    ReportProgress(percentage);
                }
                
                // A handle of 0 means the open gave none. The job is marked cancelled and returns
                // an empty stream.
                if (handle == 0)
                {
                    e.Cancel = true;
                    
                }
                else
                {
                    byte[] tmpBattery;
                    do
                    {
                        tmpBattery = ReadFile(handle);

                            // if we haven't tried caching and the file we got this packet is big enough for header
                            // check for file in our Cache, otherwise just proceed as normal
                        if (tmpBattery != null && tmpBattery.Length != 0 && ms.Length == 0)
                        {
                            // Only the first non-empty chunk reaches this check, because ms is
                            // empty only until a chunk has been written. TryLoadFsMetaFile
                            // receives that chunk and the path.
                            if (!_CachingDisabled)
                                ms = new MemoryStream(tmpBattery).TryLoadFsMetaFile(Path);
                            // On a cache hit the chunk is dropped, and setting tmpBattery to null
                            // also ends the loop after this pass.
                            if (ms != null && ms.Length != 0)
                            {
                                tmpBattery = null;
                                _IsFromCache = true;
                            }
                            else
                            {
                                // After a miss, or with caching disabled, a fresh stream is
                                // started and the chunk is written to it below.
                                ms = new MemoryStream();
                                _IsFromCache = false;
                            }
                        }
                        if (tmpBattery != null)
                            ms.Write(tmpBattery, 0, tmpBattery.Length);
                        // If the device returns full 256-byte chunks, a 600-byte file arrives as
                        // 256, 256, 88 and then 0 bytes, so progress goes 13, 16, 19, 22 before
                        // the final 100.
                        percentage += 3;
                        if (percentage > 100)
                            percentage = 100;
                        if (WorkerReportsProgress)
                        {
                            ReportProgress(percentage);
                            
                        }
                    } while ((tmpBattery != null) && (tmpBattery.Length != 0) && ! CancellationPending);
                    if (!CancellationPending || handle != 0)
                    {
                        // Reached whenever a handle was opened, including after cancellation.
                        CloseFile(handle);
                        //now we read it, lets save it
                        // A chunk of null (a reply without data) ends the read early; the file is
                        // then incomplete and not cached.
                        if (!_IsFromCache && !_CachingDisabled && ms.Length != 0 && tmpBattery != null && !CancellationPending)
                        {
                            // Rewound so that the whole stream is saved.
                            ms.Position = 0;
                            ms.SaveMetaFileToFs(Path);
                        }
                    }
                }
            }
            if (WorkerReportsProgress)
            {
                
                ReportProgress(100);
            }
            // Rewound so the caller reads from the start, whether the bytes came from the device
            // or from the cache.
            ms.Position = 0;
            e.Result = ms;
        }

        /// <summary>
        /// Sends FT_OPEN_READ with the path and waits for CallbackOpenFileRead. It returns
        /// _FileHandle, which keeps its previous value if no reply carrying a handle arrives.
        /// </summary>
        private uint OpenFileRead(string path)
        {
            var payload = new X1Payload {filetrans = new X1FileTrans()};
            payload.filetrans.ftcmd_guid = (uint) X1FileTrans.E_x1file_trans.FT_OPEN_READ;
            payload.filetrans.ftarg_guidSpecified = true;
            payload.filetrans.ftarg_guid = (uint) X1FileTrans.E_x1file_trans.FT_OPEN_READ;
            payload.filetrans.filepathSpecified = true;
            payload.filetrans.filepath = path;

            // Registered before sending so it is in place when the reply is read.
            ActionFileOpenResponse = CallbackOpenFileRead;
            // ResponseWait and the timeout are started only after a successful send with no
            // cancellation pending.
            if (SendProtoCommand(payload) && !CancellationPending)
            {
                ResponseWait = true;
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Stop();
                    TimeoutTimer.Start();
                }
            }
            while (ResponseWait && !CancellationPending)
            {
                Thread.Sleep(25);
                ReadBthMessages_Runner(null);
            }
            // Unregistered under the callback's lock, so it is not removed while a reply is being
            // handled.
            if (ActionFileOpenResponse != null)
            {
                lock (ActionFileOpenResponseLock)
                {
                    ActionFileOpenResponse = null;
                }
            }
            return _FileHandle;
        }

        private void CallbackOpenFileRead(X1FileTrans file)
        {
            lock (ActionFileOpenResponseLock)
            {
                // Replies for another command skip the handle and error checks but still end the
                // wait.
                if (file.ftcmd_guid == (uint) X1FileTrans.E_x1file_trans.FT_OPEN_READ)
                {
                    // The handle is stored before the error check, so an error reply that carries
                    // a handle still sets it.
                    if (file.handleSpecified)
                        _FileHandle = file.handle;
                    // When FileAccessErrorCode returns false, the wait ends at once.
                    if (file.error_codeSpecified &&
                        !FileAccessErrorCode(file.error_code, "OpenFileRead", null))
                    {
                        ResponseWait = false;
                        if (TimeoutTimer != null)
                            TimeoutTimer.Stop();
                        return;
                    }
                }
                ResponseWait = false;
                if (TimeoutTimer != null)
                    TimeoutTimer.Stop();
            }
        }

        /// <summary>
        /// Returns the buffer the callback filled for this request. It is reset first, so a reply
        /// without data returns null.
        /// </summary>
        private byte[] ReadFile(uint handle)
        {
            // Requests up to 256 bytes from the open handle, and no path is sent.
            var payload = new X1Payload {filetrans = new X1FileTrans()};
            payload.filetrans.ftcmd_guid = (uint) X1FileTrans.E_x1file_trans.FT_READ;
            payload.filetrans.filepathSpecified = false;
            payload.filetrans.handleSpecified = true;
            payload.filetrans.handle = handle;
            payload.filetrans.sizeSpecified = true;
            payload.filetrans.size = 256u;

            _Buff = null;
            ActionFileReadResponse = CallbackReadFile;
            if (SendProtoCommand(payload) && !CancellationPending)
            {
                ResponseWait = true;
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Stop();
                    TimeoutTimer.Start();
                }
            }
            while (ResponseWait && !CancellationPending)
            {
                Thread.Sleep(25);
                ReadBthMessages_Runner(null);
            }
            if (ActionFileReadResponse != null)
            {
                lock (ActionFileReadResponseLock)
                {
                    ActionFileReadResponse = null;
                }
            }
            return _Buff;
        }

        private void CallbackReadFile(X1FileTrans file)
        {
            lock (ActionFileReadResponseLock)
            {
                // Replies for other commands leave _Buff null and only end the wait.
                if (file.ftcmd_guid == (uint) X1FileTrans.E_x1file_trans.FT_READ)
                {
                    // On an error for which FileAccessErrorCode returns false, _Buff stays null,
                    // and that ends the read loop in the run handler.
                    if (file.error_codeSpecified &&
                        !FileAccessErrorCode(file.error_code, "ReadFile", null))
                    {
                        ResponseWait = false;
                        if (TimeoutTimer != null)
                            TimeoutTimer.Stop();
                        return;
                    }
                    if (file.sector_dataSpecified)
                    {
                        // Copies the smaller of the reported size and the data length. A size of
                        // 88 with 256 bytes of data keeps 88 bytes, and a reply with no size keeps
                        // all 256.
                        var length = file.sizeSpecified && file.size < file.sector_data.Length
                            ? (int) file.size
                            : file.sector_data.Length;
                        _Buff = new byte[length];
                        Array.Copy(file.sector_data, _Buff, length);
                    }
                }
                ResponseWait = false;
                if (TimeoutTimer != null)
                    TimeoutTimer.Stop();
            }
        }
    }
}
