using System;
using System.ComponentModel;
using System.IO;
using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    /// <summary>
    /// Background worker that reads one parameter by guid, or writes it when data bytes are given,
    /// and returns the raw bytes as the work result.
    /// </summary>
    public class BackgroundBthRWByteArrayWorker :BackgroundBthIOWorker
    {
        /// <summary>
        /// Create background bluetooth IO object
        /// </summary>
        /// <param name="bluetoothInStream">A stream to read from the Bluetooth Connection</param>
        /// <param name="bluetoothOutStream">A stream to write to the Bluetooth Connection</param>
        /// <param name="guid">The guid of the parameter to read.</param>
        /// <param name="databytes">If you want to write a value you need to specify the data value as a byte array. If this parameter is null the function will assume a read request</param>
        public BackgroundBthRWByteArrayWorker(Stream bluetoothInStream, Stream bluetoothOutStream, uint guid, byte[] databytes = null)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            Guid = guid;

            ActionGobexbinRec = GobexbinRecAction;
            DoWork += DoRWByteArray_Runner;
            if (databytes != null)
            {
                // The caller's array is copied, so later changes to it do not alter what gets
                // written.
                DataBytes = new byte[databytes.Length];
                databytes.CopyTo(DataBytes, 0);
            }

        }

        public BackgroundBthRWByteArrayWorker(Stream bluetoothInOutStream, uint guid, byte[] databytes = null)
            : base(bluetoothInOutStream, bluetoothInOutStream)
        {
            Guid = guid;
            ActionGobexbinRec = GobexbinRecAction;
            DoWork += DoRWByteArray_Runner;
            if (databytes != null)
            {
                DataBytes = new byte[databytes.Length];
                databytes.CopyTo(DataBytes, 0);
            }
        }

        /// <summary>
        /// The guid used in the Bulk Request
        /// </summary>
        public uint Guid { get;  set; }

        /// <summary>
        /// The data bytes to write, or the data bytes received
        /// </summary>
        private byte[] DataBytes { get; set; }

        ~BackgroundBthRWByteArrayWorker()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            Dispose(true);
        }

        /// <summary>
        /// Response handler for a single-parameter message. It takes the received bytes only when
        /// the data field is present, and it always ends the wait.
        /// </summary>
        private void GobexbinRecAction(X1GobexBin x1GobexBin)
        {
            // Holding the lock keeps this from running while the runner clears the handler below.
            lock (ActionGobexbinRecLock)
            {
                if (x1GobexBin != null && x1GobexBin.dataSpecified)
                {
                    DataBytes = x1GobexBin.data;
                }
                ResponseWait = false;
                if (TimeoutTimer != null)
                    TimeoutTimer.Stop();
            }
        }

        /// <summary>
        /// A null DataBytes means read. The result is never null: an empty array stands for no
        /// data, and an empty reply is allowed.
        /// </summary>
        private void DoRWByteArray_Runner(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var bSendOk = DataBytes == null 
                ? ReadBinaryValue(Guid) 
                : WriteBinaryValue(Guid, DataBytes);

            
            if (bSendOk)
            {
                // Incoming messages are polled every 25 ms until the handler clears ResponseWait
                // or the worker is cancelled.
                while (ResponseWait && !CancellationPending)
                {
                    System.Threading.Thread.Sleep(25);
                    ReadBthMessages_Runner(null);
                }
            }
            else
            {
                doWorkEventArgs.Cancel = true;
            }

            // The handler is detached so that late replies no longer overwrite DataBytes.
            if (ActionGobexbinRec != null)
            {
                lock (ActionGobexbinRecLock)
                {
                    ActionGobexbinRec = null;
                }
            }


            // A failed send or a cancel (also by the timeout) reports as cancelled.
            doWorkEventArgs.Cancel = CancellationPending || !bSendOk;
            if (DataBytes == null)
                DataBytes = new byte[0];

            //允许返回空包
            doWorkEventArgs.Result = DataBytes;
        }

        /// <summary>
        /// A write never sets ResponseWait, so the runner does not wait for a reply. It returns
        /// true only if SendProtoCommand reports success, and false on an IOException.
        /// </summary>
        private bool WriteBinaryValue(uint guid, byte[] dataBytes)
        {
            var bthProtobufCmdBase = new X1Payload();
            var rtc = false;
            if (BthComOutStream != null && !CancellationPending)
            {
                bthProtobufCmdBase.gobexbin = new X1GobexBin
                {
                    guid = guid,
                    dataSpecified = true,   //!读取的话下面两个都是false
                    data = dataBytes, 
                    error_codeSpecified = false
                };

                try
                {
                    rtc = SendProtoCommand(bthProtobufCmdBase);
                }
                catch (IOException)
                {
                }
            }
            return rtc;
        }

        /// <summary>
        /// A read sets ResponseWait before sending. The result is true only if SendProtoCommand
        /// reports success, and it is false on an IOException.
        /// </summary>
        private bool ReadBinaryValue(uint guid)
        {
            var bthProtobufCmdBase = new X1Payload();
            var rtc = false;
            if (BthComOutStream != null && !CancellationPending)
            {
                bthProtobufCmdBase.gobexbin = new X1GobexBin() { guid = guid, dataSpecified = false, error_codeSpecified = false };

                ResponseWait = true;
                try
                {
                    rtc = SendProtoCommand(bthProtobufCmdBase);
                }
                catch (IOException)
                {
                }
            }
            return rtc;
        }
    }
}
