/*
 * Base class for Bluetooth background workers that exchange protocol commands with the device over
 * an inbound and an outbound stream. Subclasses register a one-shot response callback, send with
 * SendProtoCommand and poll ReadBthMessages_Runner, which reads the inbound stream, takes one
 * decoded message and routes it by payload kind and file command id to the matching callback. A
 * single non-repeating timer, restarted on each send, cancels the worker when no reply clears
 * ResponseWait within 3000 ms. Cancellation also aborts pending packer reads, and Dispose clears
 * the open, read, write, close and Gobex callbacks.
 */
namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Timers;
    using System.Threading;

    using Jalvetia.Drarodex.Output;
    using Jalvetia.Econ.Core.DataModel;
    using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

    public class BackgroundBthIOWorker : EconBackgroundWorker
    {
        #region Constants and Locks

        /// <summary>
        /// Timeout for one request; each send restarts the timer with this interval.
        /// </summary>
        protected const int AccessoryTimeoutMS = 3000;

        protected const int MaxBulkCount = 31;

        protected const int MaxFileAcceessBufferSize = 256;

        private const int ReadPeriod = 50;

        protected readonly object ActionFileCloseResponseLock = new object();

        protected readonly object ActionFileIOResponseLock = new object();

        protected readonly object ActionFileOpenResponseLock = new object();

        protected readonly object ActionFileReadResponseLock = new object();

        protected readonly object ActionFileWriteResponseLock = new object();

        protected readonly object ActionGobexbinRecLock = new object();

        protected readonly object ActionGobexBulkRecLock = new object();

        protected readonly object ActionGobexRecLock = new object();

        protected readonly object ProtocommandSendLock = new object();

        /// <summary>
        /// Static, so read-and-dispatch passes are serialized across every worker instance in the
        /// process, not only within one.
        /// </summary>
        protected static readonly object BthIOWorkerLock = new object();

        #endregion

        #region Fields

        /// <summary>
        /// Buffers inbound bytes and decodes them into its RxItems queue; its static Serialize
        /// builds outgoing frames.
        /// </summary>
        protected BluetoothPacking BthPacking = new BluetoothPacking();

        private bool _Disposed;

        private static int _instance;

        /// <summary>
        /// True while a request awaits its reply; cleared by a response callback or the timeout,
        /// and polled by every wait loop.
        /// </summary>
        protected bool ResponseWait = true;

        /// <summary>
        /// Incremented before each send, so the first command carries 1.
        /// </summary>
        protected uint SequenzeNumber;

        protected System.Timers.Timer TimeoutTimer;
        
        #endregion

        #region Constructors

        protected BackgroundBthIOWorker(Stream bluetoothInStream, Stream bluetoothOutStream)
        {
            this.RunWorkerCompleted += this.WeAreDoneInternal;
            this.WorkerSupportsCancellation = true;
            this.BthComInStream = bluetoothInStream;
            this.BthComOutStream = bluetoothOutStream;

            // With AutoReset false the timer fires once per start; it starts here, so the 3000 ms
            // count runs from construction until the first send restarts it.
            this.TimeoutTimer = new System.Timers.Timer(AccessoryTimeoutMS) { AutoReset = false };
            this.TimeoutTimer.Start();
            this.TimeoutTimer.Elapsed += this.ResponseTimedOut;

            _instance++;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with the exception message when reading the inbound stream throws.
        /// </summary>
        public event EventHandler<string> FatalError;

        #endregion

        #region Properties

        protected Stream BthComInStream { get; set; }

        protected Stream BthComOutStream { get; set; }

        /// <summary>
        /// Response callbacks, one per reply kind; each is set before a request and, apart from the
        /// bulk one, cleared after its first invocation.
        /// </summary>
        protected Action<X1FileTrans> ActionFileReadResponse { get; set; }

        protected Action<X1FileTrans> ActionFileOpenResponse { get; set; }

        protected Action<X1FileTrans> ActionFileCloseResponse { get; set; }

        protected Action<X1FileTrans> ActionFileIOResponse { get; set; }

        protected Action<X1FileTrans> ActionFileWriteResponse { get; set; }

        protected Action<X1GobexBin> ActionGobexbinRec { get; set; }

        protected Action<X1GobexBulk> ActionGobexBulkRec { get; set; }

        protected Action<X1Gobex> ActionGobexRec { get; set; }

        #endregion

        private void WeAreDoneInternal(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Takes the path that leaves the timer and packer undisposed but still cancels the worker
        /// and clears the callbacks.
        /// </summary>
        ~BackgroundBthIOWorker()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Cancels the worker and releases any wait. The timer disposes itself here only when it is
        /// no longer the worker's TimeoutTimer, so later Stop or Start calls stay valid.
        /// </summary>
        private void ResponseTimedOut(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                // Cancelling alone ends every wait loop, since each checks CancellationPending;
                // clearing ResponseWait releases them as well.
                this.CancelAsync();
                // Taken so the flag is not changed in the middle of a read-and-dispatch pass.
                lock (BthIOWorkerLock)
                {
                    this.ResponseWait = false;
                }
            }
            finally
            {
                var t = sender as System.Timers.Timer;
                if (t != null && t != this.TimeoutTimer)
                {
                    t.Dispose();
                }
            }
        }

        /// <summary>
        /// Base disposal runs first, then the timer, packer and callbacks are released.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing.
            if (!this._Disposed)
            {
                this._Disposed = true;

                // The timer and packer are disposed only on explicit disposal, since in a
                // finalizer they may already have been finalized.
                if (disposing)
                {
                    if (this.TimeoutTimer != null)
                    {
                        this.TimeoutTimer.Dispose();
                        this.TimeoutTimer = null;
                    }

                    if (this.BthPacking != null)
                    {
                        this.BthPacking.Dispose(true);
                        this.BthPacking = null;
                    }
                }

                // Cancelling stops any wait loop, and nulling the callbacks under their locks
                // keeps a late reply from reaching them.
                this.CancelAsync();

                lock (this.ActionGobexRecLock)
                {
                    this.ActionGobexRec = null;
                }

                lock (this.ActionGobexBulkRecLock)
                {
                    this.ActionGobexBulkRec = null;
                }

                lock (this.ActionGobexbinRecLock)
                {
                    this.ActionGobexbinRec = null;
                }

                lock (this.ActionFileWriteResponseLock)
                {
                    this.ActionFileWriteResponse = null;
                }

                lock (this.ActionFileReadResponseLock)
                {
                    this.ActionFileReadResponse = null;
                }

                lock (this.ActionFileOpenResponseLock)
                {
                    this.ActionFileOpenResponse = null;
                }

                lock (this.ActionFileCloseResponseLock)
                {
                    this.ActionFileCloseResponse = null;
                }
            }
        }

        /// <summary>
        /// Also aborts a blocking read in the packer, so a read pass can return after cancellation.
        /// </summary>
        public override void CancelAsync()
        {
            base.CancelAsync();
            if (this.BthPacking != null)
            {
                this.BthPacking.CancelReadFromStream();
            }
        }

        /// <summary>
        /// Runs one read-and-dispatch pass; stateInfo is null from the wait loops or an
        /// AutoResetEvent, which is reset on entry and set when the pass ends normally or after a
        /// read error, so a caller can wait for it.
        /// </summary>
        protected void ReadBthMessages_Runner(object stateInfo)
        {
            lock (BthIOWorkerLock)
            {
                AutoResetEvent are = (AutoResetEvent)stateInfo;
                if (are != null)
                {
                    are.Reset();
                }

                if (this.BthComInStream != null)
                {
                    // The check and the read use the same stream object even if the property is
                    // reassigned meanwhile.
                    Stream myBthInStream = this.BthComInStream;

                    if (this.BthPacking != null && myBthInStream != null && myBthInStream.CanRead && !this.CancellationPending)
                    {
                        try
                        {
                            // A read yielding 0 is retried once if the stream is still readable.
                            if (BthPacking.ReadFromStream(myBthInStream) == 0)
                            {
                                if (myBthInStream.CanRead)
                                {
                                    BthPacking.ReadFromStream(myBthInStream);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A read failure cancels the worker, releases any waiter and raises
                            // FatalError; nothing is dispatched on that pass.
                            this.CancelAsync();
                            if (are != null)
                            {
                                are.Set();
                            }

                            this.OnFatalError(e.Message);
                            return;
                        }
                    }
                    try
                    {
                        if (this.BthPacking != null)
                        {
                            // Only one queued message is handled per pass; the wait loops call
                            // this every 25 ms to drain the rest.
                            if (this.BthPacking.RxItems.Count > 0)
                            {
                                var inCommand = this.BthPacking.RxItems.Dequeue();

                                this.DataFromBtDevice(inCommand);
                            }
                        }
                    }
                    catch (Exception )
                    {
                        throw;
                    }
                }

                if (are != null)
                {
                    are.Set();
                }
            }
        }

        private void DataFromBtDevice(BthProtobufCmdV0 command)
        {
            // Payload kinds are checked in a fixed order, so a message carrying several goes only
            // to the first of file transfer, bulk, binary and simple Gobex.
            if (command != null)
            {
                if (command.PbCmd.filetrans != null)
                {
                    this.DoFileAccessResponse(command.PbCmd.filetrans);
                }
                else if (command.PbCmd.gobexbulk != null)
                {
                    // The bulk callback stays registered after each call so it can take a series
                    // of messages; the binary and simple callbacks below are one-shot.
                    if (this.ActionGobexBulkRec != null)
                    {
                        lock (this.ActionGobexBulkRecLock)
                        {
                            this.ActionGobexBulkRec(command.PbCmd.gobexbulk);
                        }
                    }
                }
                else if (command.PbCmd.gobexbin != null)
                {
                    if (this.ActionGobexbinRec != null)
                    {
                        lock (this.ActionGobexbinRecLock)
                        {
                            this.ActionGobexbinRec(command.PbCmd.gobexbin);
                            this.ActionGobexbinRec = null;
                        }
                    }
                }
                else if (command.PbCmd.gobex != null)
                {
                    if (this.ActionGobexRec != null)
                    {
                        lock (this.ActionGobexRecLock)
                        {
                            this.ActionGobexRec(command.PbCmd.gobex);
                            this.ActionGobexRec = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes a file-transfer reply by command id; list, delete, directory, existence and
        /// rename replies share one callback, while seek, tell, cancel, finish, find-data and
        /// unknown ids are dropped.
        /// </summary>
        private void DoFileAccessResponse(X1FileTrans fileTrans)
        {
            switch ((EFiletransferCommand)fileTrans.ftcmd_guid)
            {
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_CLOSE:
                    if (this.ActionFileCloseResponse != null)
                    {
                        lock (this.ActionFileCloseResponseLock)
                        {
                            // Cleared right after it runs, so one registration handles at most one
                            // reply.
                            this.ActionFileCloseResponse(fileTrans);
                            this.ActionFileCloseResponse = null;
                        }
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_OPEN:
                    if (this.ActionFileOpenResponse != null)
                    {
                        lock (this.ActionFileOpenResponseLock)
                        {
                            this.ActionFileOpenResponse(fileTrans);
                            this.ActionFileOpenResponse = null;
                        }
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_READ:
                    if (this.ActionFileReadResponse != null)
                    {
                        lock (this.ActionFileReadResponseLock)
                        {
                            this.ActionFileReadResponse(fileTrans);
                            this.ActionFileReadResponse = null;
                        }
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_WRITE:
                    if (this.ActionFileWriteResponse != null)
                    {
                        lock (this.ActionFileWriteResponse)
                        {
                            this.ActionFileWriteResponse(fileTrans);
                            this.ActionFileWriteResponse = null;
                        }
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_LIST:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_FILE_DELETE:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_MAKE_DIRECTORY:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_IS_EXISTING:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_RENAME:
                    if (this.ActionFileIOResponse != null)
                    {
                        lock (this.ActionFileIOResponseLock)
                        {
                            this.ActionFileIOResponse(fileTrans);
                            this.ActionFileIOResponse = null;
                        }
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_SEEK:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_TELL:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_CANCEL:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_FINISH:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_FIND_DATA:
                default:
                    break;
            }
        }

        /// <summary>
        /// Only 0 counts as success; codes 1 to 5 and any other value return false.
        /// </summary>
        protected bool FileAccessErrorCode(uint errorCode, string callerName = null, string additionalInfo = null)
        {
            bool noError = false;
            switch (errorCode)
            {
                case 0:
                    {
                        noError = true;
                        break;
                    }

                case 1:
                    {
                        break;
                    }

                case 2:
                    {
                        break;
                    }

                case 3:
                    {
                        break;
                    }

                case 4:
                    {
                        break;
                    }

                case 5:
                    {
                        break;
                    }

                default:
                    break;
            }

            return noError;
        }

        /// <summary>
        /// Serializes and writes one command, returning true only when it was written and flushed;
        /// it returns false when the stream is missing, the worker is cancelled or an IOException
        /// occurs.
        /// </summary>
        protected bool SendProtoCommand(x1bthcommands.X1Payload protoCommand)
        {
            bool wasSend = false;

            // The wait flag and timer are set before writing, so the timeout also covers waiting
            // for the stream to become writable.
            this.ResponseWait = true;
            if (this.TimeoutTimer != null)
            {
                this.TimeoutTimer.Stop();
                this.TimeoutTimer.Start();
            }

            try
            {
                lock (this.ProtocommandSendLock)
                {
                    // Numbering and writing both happen inside the send lock, so sequence numbers
                    // go out in increasing order even with concurrent senders.
                    byte[] buffer = BluetoothPacking.Serialize(protoCommand, ++this.SequenzeNumber, 0);

                    var outStream = this.BthComOutStream;
                    if (outStream != null)
                    {
                        try
                        {
                            // Streams without timeout support throw when WriteTimeout is set; that
                            // is ignored and the write goes ahead without one.
                            outStream.WriteTimeout = 300;
                        }
                        catch
                        {
                        }

                        while (!outStream.CanWrite && !CancellationPending) System.Threading.Thread.Sleep(25);
                        // The loop above waits in 25 ms steps for the stream to accept writes;
                        // cancellation, such as from the timeout, abandons the send.
                        if (!CancellationPending)
                        {
                            outStream.Write(buffer, 0, buffer.Length);
                            outStream.Flush();
                            wasSend = true;
                        }
                    }
                 }
            }
            catch (IOException )
            {
            }

            return wasSend;
        }


        #region File I/O
        /// <summary>
        /// Sends a close with command id 4 (EFiletransferCommand CLOSE) and waits for a reply or timeout. Always returns true,
        /// whatever the reply or send result.
        /// </summary>
        protected bool CloseFile(uint handle)
        {
            var command = new X1Payload();
            command.filetrans = new X1FileTrans
            {
                ftcmd_guid = 4u,
                ftarg_guidSpecified = false,
                filepathSpecified = false,
                sector_dataSpecified = false,
                handleSpecified = true,
                handle = handle
            };

            this.ActionFileCloseResponse = file =>
                {
                    lock (this.ActionFileCloseResponseLock)
                    {
                        // A reply to another command, or one with an error code, still ends the
                        // wait; the error is not passed to the caller.
                        if (file.ftcmd_guid == 4u)
                        {
                            if (file.error_codeSpecified &&
                                !this.FileAccessErrorCode(file.error_code, "CloseFile"))
                            {
                                this.ResponseWait = false;
                                if (this.TimeoutTimer != null)
                                {
                                    this.TimeoutTimer.Stop();
                                }

                                return;
                            }
                        }

                        this.ResponseWait = false;
                        if (this.TimeoutTimer != null)
                        {
                            this.TimeoutTimer.Stop();
                        }
                    }
                };


            // After a failed send ResponseWait stays set from SendProtoCommand, so the loop below
            // runs until cancellation.
            if (this.SendProtoCommand(command) && !this.CancellationPending)
            {
                this.ResponseWait = true;
                if (this.TimeoutTimer != null)
                {
                    this.TimeoutTimer.Stop();
                    this.TimeoutTimer.Start();
                }
            }

            while (this.ResponseWait && !this.CancellationPending)
            {
                Thread.Sleep(25);
                this.ReadBthMessages_Runner(null);
            }

            // Clean up event
            lock (this.ActionFileCloseResponseLock)
            {
                if (this.ActionFileCloseResponse != null)
                {
                    this.ActionFileCloseResponse = null;
                }
            }

            return true;
        }
        #endregion

        protected virtual void OnFatalError(string e)
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot cause a null invocation.
            EventHandler<string> handler = this.FatalError;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
