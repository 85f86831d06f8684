/*
 * Sends one file-transfer command for a path over Bluetooth streams as a background worker job,
 * then waits for the reply that carries the same command value. The constructors store the path
 * and command and attach DoSendIoCommand to DoWork. DoSendIoCommand calls SendCommand unless a
 * cancel is already pending. SendCommand builds an X1Payload, installs a reply callback in
 * ActionFileIOResponse, sends the message, and then polls ReadBthMessages_Runner on the worker
 * thread until the callback clears ResponseWait or a cancel is requested. The callback and the
 * loop share ResponseWait, TimeoutTimer and a captured success flag, and both touch the callback
 * field under ActionFileIOResponseLock.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.IO;
using System.Threading;

using Jalvetia.Drarodex.Output;

using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

#endregion

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    public class BackgroundBthFileIOWorker : BackgroundBthIOWorker
    {
        /// <summary>
        /// Setup a file I/O background worker thread.
        /// </summary>
        /// <param name="bluetoothInStream">Bluetooth Monitor Stream.</param>
        /// <param name="bluetoothOutStream">Bluetooth Serialization out stream.</param>
        /// <param name="path">Node Path</param>
        /// <param name="command">File command</param>
        public BackgroundBthFileIOWorker(Stream bluetoothInStream, Stream bluetoothOutStream,
            String path,
            EFiletransferCommand command)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            ThePath = path;
            Command = command;
            // Each constructor subscribes once, so starting the worker runs DoSendIoCommand
            // exactly once per run.
            DoWork += DoSendIoCommand;
        }

        /// <summary>
        /// Setup a file I/O background worker thread.
        /// </summary>
        /// <param name="bluetoothInOutStream">Bluetooth Monitor/Serialization in/out stream.</param>
        /// <param name="path">Node Path</param>
        /// <param name="command">File command</param>
        public BackgroundBthFileIOWorker(Stream bluetoothInOutStream,
            String path,
            EFiletransferCommand command)
            : base(bluetoothInOutStream, bluetoothInOutStream)
        {
            ThePath = path;
            Command = command;
            DoWork += DoSendIoCommand;
        }

        /// <summary>
        /// Method to send an I/O command
        /// </summary>
        /// <param name="sender">Object that calls this event.</param>
        /// <param name="doWorkEventArgs">Event arguments.</param>
        private void DoSendIoCommand(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var result = false;

            if (!CancellationPending)
            {
                result = SendCommand();
            }

            // The result is true only if the reply was positive and no cancel arrived before,
            // during or after the wait; a cancel pending at start skips the send and yields false.
            doWorkEventArgs.Result = result && !CancellationPending;
        }

        /// <summary>
        /// Sends the file transfer command.
        /// </summary>
        /// <returns>
        /// true if there were no aborts or timeout.
        /// </returns>
        private bool SendCommand()
        {
            // Commands not listed in the switch keep argument 1; IS_EXISTING picks by extension,
            // e.g. "logs/run" has none and gets 8, while "logs/a.txt" gets 7.
            var paramGuid = 1u;

            switch (Command)
            {
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_MAKE_DIRECTORY:
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY:
                    paramGuid = 8u;
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_FILE_DELETE:
                    paramGuid = 7u;
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_IS_EXISTING:
                    if (string.IsNullOrEmpty(Path.GetExtension(ThePath)))
                    {
                        paramGuid = 8u;
                    }
                    else
                    {
                        paramGuid = 7u;
                    }

                    break;
            }

            var success = false;

            var theMessage = new X1Payload();
            theMessage.filetrans = new X1FileTrans();
            // The reply is matched against this same cast value in the callback.
            theMessage.filetrans.ftcmd_guid = (uint) Command;
            // The Specified flags mark the optional argument and path fields as set on the
            // outgoing message.
            theMessage.filetrans.ftarg_guidSpecified = true;
            theMessage.filetrans.ftarg_guid = paramGuid;
            theMessage.filetrans.filepathSpecified = true;
            theMessage.filetrans.filepath = ThePath;

            // The callback is installed before sending so that a reply read by the polling loop
            // can find it. Any reply clears ResponseWait and stops the timer, but only one whose
            // command value matches can set success.
            ActionFileIOResponse = delegate(X1FileTrans ioResponse)
            {
                lock (ActionFileIOResponseLock)
                {
                    if (ioResponse.ftcmd_guid == (uint) Command)
                    {
                        // With an error code present, success is true only if FileAccessErrorCode
                        // accepts the code; with no error code, a matching reply counts as
                        // success.
                        if (ioResponse.error_codeSpecified)
                        {
                            if (!FileAccessErrorCode(ioResponse.error_code))
                            {
                                ResponseWait = false;

                                if (TimeoutTimer != null)
                                {
                                    TimeoutTimer.Stop();
                                }
                                success = false;
                                return;
                            }
                            success = true;
                        }

                        success = true;
                    }

                    ResponseWait = false;

                    if (TimeoutTimer != null)
                    {
                        TimeoutTimer.Stop();
                    }
                }
            };

            // If the send fails or a cancel is pending, ResponseWait is not set here and success
            // stays false.
            if (SendProtoCommand(theMessage) && !CancellationPending)
            {
                ResponseWait = true;

                if (TimeoutTimer != null)
                {
                    // Stop followed by Start restarts the timeout interval from now.
                    TimeoutTimer.Stop();
                    TimeoutTimer.Start();
                }
            }

            // Each pass sleeps 25 ms and then reads pending messages on this thread; the reply
            // callback runs from that reading.
            while (ResponseWait && !CancellationPending)
            {
                //Do the reading of serialized messages here.
                Thread.Sleep(25);
                ReadBthMessages_Runner(null);
            }

            // A cancel requested during the wait overrides a positive reply.
            success = !CancellationPending && success;

            if (ActionFileIOResponse != null)
            {
                // Taken under the same lock as the callback so the field is not cleared while a
                // reply is being handled.
                lock (ActionFileIOResponseLock)
                {
                    ActionFileIOResponse = null;
                }
            }

            return success;
        }

        #region Public Fields and Properties

        #region Private Fields and Properties

        private string _ThePath;
        private EFiletransferCommand _Command;

        /// <summary>
        /// SendCommand reads Command and ThePath when it runs, so values set after construction are
        /// the ones sent.
        /// </summary>
        public EFiletransferCommand Command
        {
            get { return _Command; }
            set { _Command = value; }
        }

        public string ThePath
        {
            get { return _ThePath; }
            set { _ThePath = value; }
        }

        #endregion

        #endregion
    }
}
