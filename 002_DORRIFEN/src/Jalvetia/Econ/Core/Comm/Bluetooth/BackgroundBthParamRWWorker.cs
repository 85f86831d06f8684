/*
 * Reads or writes the value of one device parameter, identified by its guid, on a background
 * worker. The DoWork handler sends a simple-value Gobex request, restarts the timeout and polls
 * inbound messages until DoSetGobexValueForGuid, registered as the Gobex callback, stores the
 * returned value in the model and clears ResponseWait, or until cancellation. The parameter is
 * passed back as the work result, and the run is marked cancelled when nothing was sent or the
 * worker was cancelled, including by the timeout.
 */
namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Timers;

    using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;
    using Jalvetia.Econ.Core.DataModel;

    /// <summary>
    /// When it comes to read a value from and write a value to the drarodex a
    /// this task is done by this class
    /// </summary>
    public class BackgroundBthParamRWWorker : BackgroundBthIOWorker
    {
        #region Constructors

        public BackgroundBthParamRWWorker(
            System.IO.Stream bluetoothInStream, 
            System.IO.Stream bluetoothOutStream, 
            BaseParameter param, 
            bool write = true)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            this.Param = param;
            this.Write = write;
            // Registered once here; the base dispatcher clears it after the first simple Gobex
            // reply, so one worker applies at most one reply.
            this.ActionGobexRec = this.DoSetGobexValueForGuid;
            this.DoWork += this.DoRWFbParamValue_Runner;
        }

        public BackgroundBthParamRWWorker(
            System.IO.Stream bluetoothStream,
            BaseParameter param,
            bool write = true)
            : this(bluetoothStream, bluetoothStream, param, write)
        {
        }
        
        #endregion

        #region Properties

        private BaseParameter Param { get; set; }

        private bool Write { get; set; }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            this.Dispose(true);
        }
        
        ~BackgroundBthParamRWWorker()
        {
            this.Dispose(false);
        }
        
        /// <summary>
        /// Stores a reply only when it carries a value and its guid matches the parameter, yet
        /// clears the wait for any simple Gobex reply; the value's four bytes are passed in machine
        /// byte order.
        /// </summary>
        private void DoSetGobexValueForGuid(X1Gobex obj)
        {
            // The dispatcher already holds this lock when calling; Monitor locks are reentrant, so
            // taking it again here does not block.
            lock (this.ActionGobexRecLock)
            {
                if (obj != null && obj.simple_valSpecified && this.Param != null)
                {
                    var param = this.Param;
                    if (param != null && param.Guid == obj.guid)
                    {
                        if (param is BaseMonitorValue)
                        {
                            // This protocol property is for read-only monitor variables!
                            MonitorRoot.SetMonitorValue(param, BitConverter.GetBytes(obj.simple_val));
                        }
                        else
                        {
                            ModelRoot.SetGobexValue(param, BitConverter.GetBytes(obj.simple_val));
                        }
                    }
                }

                this.ResponseWait = false;
                if (this.TimeoutTimer != null)
                {
                    this.TimeoutTimer.Stop();
                }
            }
        }
        
        private void DoRWFbParamValue_Runner(object sender, DoWorkEventArgs e)
        { 
            bool wasSend = false;

            if (this.Param != null)
            {
                // Writing the command
                if (this.Param != null)
                {
                    // Data types other than Int32, Enum and Float send nothing, which leads to
                    // cancellation below.
                    switch (this.Param.DataType)
                    {
                        case ParameterDataType.Int32:
                            if (this.Write) 
                            {
                                // A parameter whose runtime type does not match its DataType is
                                // not sent, with the same effect as an unsupported type.
                                var par = this.Param as Int32Parameter;
                                if (par != null)
                                {
                                    // In the default unchecked context the cast keeps the bit
                                    // pattern, so -1 is sent as 4294967295.
                                    wasSend = this.WriteSimpleValue(par.Guid, (uint)par.PendingWriteValue);
                                }
                                break; 
                            }
                            
                            wasSend = this.ReadSimpleValue(this.Param.Guid);
                            break;

                        case ParameterDataType.Enum:
                            if (this.Write) 
                            {
                                var par = this.Param as EnumParameter;
                                if (par != null)
                                {
                                    wasSend = this.WriteSimpleValue(par.Guid, par.PendingWriteValue);
                                }
                                break; 
                            }
                            
                            wasSend = this.ReadSimpleValue(this.Param.Guid);
                            break;

                        case ParameterDataType.Float:
                            if (this.Write) 
                            {
                                var par = this.Param as Float32Parameter;
                                if (par != null)
                                {
                                    wasSend = this.WriteSimpleValue(par.Guid, par.PendingWriteValue);
                                }
                                break; 
                            }
                            
                            wasSend = this.ReadSimpleValue(this.Param.Guid);
                            break;
                    }
                }

                if (wasSend)
                {
                    // SendProtoCommand already did this; repeating it counts the timeout from
                    // after the send.
                    this.ResponseWait = true;
                    if (this.TimeoutTimer != null)
                    {
                        this.TimeoutTimer.Stop();
                        this.TimeoutTimer.Start();
                    }

                    // Ends when the reply callback clears the flag or the worker is cancelled; a
                    // timeout cancels, so it also marks the run cancelled below.
                    while (this.ResponseWait && !this.CancellationPending)
                    {
                        Thread.Sleep(25);
                        this.ReadBthMessages_Runner(null);
                    }
                }
                else
                {
                    this.CancelAsync(); // Stop all tasks
                }

                // With Cancel set, reading Result in the completion handler throws, so callers get
                // the parameter only from an uncancelled run.
                e.Cancel = this.CancellationPending;
                if (this.ActionGobexRec != null)
                {
                    lock (this.ActionGobexRecLock)
                    {
                        this.ActionGobexRec = null;
                    }
                }
            }
            else
            {
                e.Cancel = true;
                this.CancelAsync();
            }

            e.Result = this.Param;
        }

        /// <summary>
        /// Hides the base class's private overload; called from both Dispose and the finalizer, it
        /// drops the parameter and detaches the runner.
        /// </summary>
        private void Dispose(bool disposing)
        {
            this.Param = null;
            this.DoWork -= this.DoRWFbParamValue_Runner;
        }

        /// <summary>
        /// Sends the value as a simple Gobex write; returns false without sending when the outbound
        /// stream is missing or the worker is cancelled.
        /// </summary>
        private bool WriteSimpleValue(uint guid, uint value)
        {
            var command = new X1Payload();
            bool write_success = false;

            if (this.BthComOutStream != null && !CancellationPending)
            {
                command.gobex = new X1Gobex();
                command.gobex.guid = guid;
                command.gobex.simple_valSpecified = true;
                command.gobex.simple_val = value;
                command.gobex.error_codeSpecified = false;
                try
                {
                    write_success = this.SendProtoCommand(command);
                }
                catch (IOException)
                {
                }
            }

            return write_success;
        }

        private bool ReadSimpleValue(uint guid)
        {
            var command = new X1Payload();
            bool read_success = false;
            if (this.BthComOutStream != null && !CancellationPending)
            {
                command.gobex = new X1Gobex();
                command.gobex.guid = guid;
                // Leaving simple_val unspecified is all that distinguishes this read request from
                // a write.
                command.gobex.simple_valSpecified = false;
                command.gobex.error_codeSpecified = false;
                try
                {
                    read_success = this.SendProtoCommand(command);
                }
                catch (IOException)
                {
                }
            }

            return read_success;
        }
    }
}
