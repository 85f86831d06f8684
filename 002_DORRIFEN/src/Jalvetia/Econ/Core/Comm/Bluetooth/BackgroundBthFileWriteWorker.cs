/*
 * Writes the contents of a stream to a file on the device over the Bluetooth link, on a background
 * worker thread. The DoWork handler opens the file, sends the data in chunks of at most 256 bytes
 * with percentage progress after each, and then closes the handle. Each request registers a
 * one-shot response callback, sends through the base class, then polls the inbound stream every 25
 * ms until the callback clears ResponseWait or the shared timeout cancels the worker.
 * Cancellation, an unconfirmed chunk or a device error code ends the transfer early.
 */
namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using System.Timers;
    using System.Windows;

    using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;
    using Jalvetia.Drarodex.Output;

    /// <summary>
    /// If a file needs to be written to the DRARODEX it is done here.
    /// </summary>
    public class BackgroundBthFileWriteWorker : BackgroundBthIOWorker
    {
        #region Properties

        /// <summary>
        /// Source of the bytes to send; reading starts at its current position, so bytes before
        /// that position are not sent.
        /// </summary>
        private Stream DataStream { get; set; }

        protected string Path { get; set; }

        #endregion

        #region Constructors

        public BackgroundBthFileWriteWorker(
            Stream bluetoothInStream,
            Stream bluetoothOutStream,
            Stream dataStream,
            string aFilePath)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            this.Path = aFilePath;
            this.DataStream = dataStream;
            // Because the runner is attached here, RunWorkerAsync starts the transfer with the
            // streams and path given to this constructor.
            this.DoWork += new DoWorkEventHandler(this.WriteAccessoryFile_Runner);
        }

        /// <summary>
        /// Overload for a duplex stream that is used for both directions.
        /// </summary>
        public BackgroundBthFileWriteWorker(Stream bluetoothStream, Stream dataStream, string aFilePath)
            : this(bluetoothStream, bluetoothStream, dataStream, aFilePath)
        {
        }

        #endregion

        #region Methods

        private void WriteAccessoryFile_Runner(object sender, DoWorkEventArgs e)
        {
            if (!this.CancellationPending)
            {
                // A zero handle means no handle arrived or the worker was cancelled; the open is
                // tried one more time before giving up.
                uint handle = OpenFileWrite(this.Path);
                if (handle == 0)
                {
                    handle = OpenFileWrite(this.Path);
                }

                // Progress 0 is reported before any data is sent, even when the open failed.
                double progress = 0;
                if (this.WorkerReportsProgress)
                {
                    this.ReportProgress(Convert.ToInt32(progress));
                }

                // Without a handle nothing is written and no close is sent.
                if (handle != 0)
                {
                    bool written = false;
                    do
                    {
                        if (this.CancellationPending)
                        {
                            break;
                        }

                        // Chunk size is the remaining byte count capped at 256; a 600-byte stream
                        // read from position 0 goes out as 256, 256 and 88 bytes. An empty stream
                        // gives one zero-length write.
                        long bytesLeft = this.DataStream.Length - this.DataStream.Position > 256 ?
                            256 : this.DataStream.Length - this.DataStream.Position;
                        var buffer = new byte[bytesLeft];
                        this.DataStream.Read(buffer, 0, Convert.ToInt32(bytesLeft));

                        // A false result ends the loop; WriteFile returns true only when the
                        // device echoes this handle and the worker was not cancelled.
                        written = WriteFile(handle, buffer);
                        // Percent of the stream consumed; for 600 bytes this is about 42.7, 85.3
                        // and 100, reported as 43, 85 and 100 after rounding. A zero-length stream
                        // counts as 100.
                        progress = this.DataStream.Length > 0 ?
                            ((double)this.DataStream.Position / this.DataStream.Length) * 100 : 100;
                        if (this.WorkerReportsProgress)
                        {
                            this.ReportProgress(Convert.ToInt32(progress));
                        }
                    }
                    while (written && this.DataStream.Length != this.DataStream.Position);

                    // The handle is closed whether the loop ended by completion, cancellation or a
                    // failed chunk.
                    CloseFile(handle);
                }
            }
        }

        /// <summary>
        /// Sends one chunk with command id 3 (EFiletransferCommand WRITE) on the given handle and blocks until the device
        /// answers, the timer fires or the worker is cancelled.
        /// </summary>
        private bool WriteFile(uint handle, byte[] buffer)
        {
            // Captured by the callback below, which sets it only when the reply confirms this
            // write.
            bool ret = false;

            var command = new x1bthcommands.X1Payload();
            command.filetrans = new x1bthcommands.X1FileTrans();
            command.filetrans.ftcmd_guid = 3u;
            command.filetrans.filepathSpecified = false;
            command.filetrans.handleSpecified = true;
            command.filetrans.handle = handle;
            command.filetrans.sizeSpecified = true;
            // The size field carries the chunk length, at most 256 from the runner.
            command.filetrans.size = Convert.ToUInt32(buffer.Length);
            command.filetrans.sector_dataSpecified = true;
            command.filetrans.sector_data = buffer;

            // The action for the response
            this.ActionFileWriteResponse = file =>
                {
                    // Runs on this thread from the wait loop below, through ReadBthMessages_Runner
                    // and DoFileAccessResponse.
                    lock (this.ActionFileWriteResponseLock)
                    {
                        // A reply for another command only releases the wait, leaving the result
                        // false.
                        if (file.ftcmd_guid == 3u)
                        {
                            // Check for an error code
                            if (file.error_codeSpecified &&
                                !this.FileAccessErrorCode(file.error_code, "Write File"))
                            {
                                // A device error cancels the whole worker, so the runner's loop
                                // stops and the following close request is not sent, because
                                // SendProtoCommand writes nothing once cancelled.
                                this.CancelAsync();
                                this.ResponseWait = false;
                                if (this.TimeoutTimer != null)
                                {
                                    this.TimeoutTimer.Stop();
                                }

                                return;
                            }

                            // The write counts as done only if the reply names the same handle
                            // that was sent.
                            if (file.handleSpecified && handle == file.handle)
                            {
                                ret = true;
                            }
                        }

                        this.ResponseWait = false;
                        if (this.TimeoutTimer != null)
                        {
                            this.TimeoutTimer.Stop();
                        }
                    }
                };

            // Send the write data
            if (this.SendProtoCommand(command) && !this.CancellationPending)
            {
                // Restarted so the 3000 ms timeout counts from this send.
                if (this.TimeoutTimer != null)
                {
                    this.TimeoutTimer.Stop();
                    this.TimeoutTimer.Start();
                }

                this.ResponseWait = true;
            }
            else
            {
                // After a failed send the callback is dropped; ResponseWait is still set by
                // SendProtoCommand, so the wait below ends only by cancellation, such as the one
                // the timeout triggers.
                this.ActionFileWriteResponse = null;
            }

            // Wait until response or timeout
            while (this.ResponseWait && !this.CancellationPending)
            {
                // Each pass reads the inbound stream and dispatches at most one queued message,
                // which may invoke the callback above.
                Thread.Sleep(25);
                this.ReadBthMessages_Runner(null);
            }

            // Successful only if the reply confirmed the write and nothing was cancelled
            ret = ret && !this.CancellationPending;

            // Clean up event
            if (this.ActionFileWriteResponse != null)
            {
                // Cleared under its lock so a reply dispatched later cannot reach this call's
                // callback.
                lock (this.ActionFileWriteResponseLock)
                {
                    this.ActionFileWriteResponse = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Requests a handle for the path and returns it, or 0 when no handle arrived in the reply
        /// or the worker was cancelled.
        /// </summary>
        private uint OpenFileWrite(string path)
        {
            uint fileHandle = 0;
            var command = new X1Payload();
            command.filetrans = new x1bthcommands.X1FileTrans();
            command.filetrans.ftcmd_guid = 1u;
            command.filetrans.ftarg_guidSpecified = true;
            command.filetrans.ftarg_guid = 2u;
            command.filetrans.filepathSpecified = true;
            command.filetrans.filepath = path;

            // Action fpr response
            this.ActionFileOpenResponse = file =>
                {
                    lock (this.ActionFileOpenResponseLock)
                    {
                        if (file.ftcmd_guid == 1u)
                        {
                            if (file.handleSpecified)
                            {
                                // The handle is stored before the error check, so a reply carrying
                                // both a handle and an error code still yields that handle.
                                fileHandle = file.handle;
                            }

                            // Check for an error code
                            if (file.error_codeSpecified &&
                                !this.FileAccessErrorCode(file.error_code))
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

            // Attempt to send the command
            if (this.SendProtoCommand(command) && !this.CancellationPending)
            {
                if (this.TimeoutTimer != null)
                {
                    this.TimeoutTimer.Stop();
                    this.TimeoutTimer.Start();
                }

                this.ResponseWait = true;
            }
            else 
            {
                if (this.ActionFileOpenResponse != null)
                {
                    lock (this.ActionFileOpenResponseLock)
                    {
                        this.ActionFileOpenResponse = null;
                    }
                }
            }

            // Wait until response or timeout
            while (this.ResponseWait && !this.CancellationPending)
            {
                Thread.Sleep(25);
                this.ReadBthMessages_Runner(null);
            }

            // Cancellation, including by timeout, yields 0 even if a handle had arrived.
            if (this.CancellationPending)
            {
                fileHandle = 0;
            }

            // Clean up event
            if (this.ActionFileOpenResponse != null)
            {
                lock (this.ActionFileOpenResponseLock)
                {
                    this.ActionFileOpenResponse = null;
                }
            }

            return fileHandle;
        }

        #endregion
    }
}
