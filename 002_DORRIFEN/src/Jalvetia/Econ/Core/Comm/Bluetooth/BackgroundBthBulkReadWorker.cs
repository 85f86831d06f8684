/*
 * Reads current values for a list of parameter ids over a Bluetooth link as a background job. The
 * run handler copies the ids into one gobexbulk template and sends them in batches of at most 31
 * ids, with only one request in flight. Before each send it polls ReadBthMessages_Runner every 25
 * ms until ResponseWait is cleared or cancellation is pending. DoSetGobexValuesBulk, registered as
 * ActionGobexBulkRec, works under ActionGobexBulkRecLock: it writes each reply's values back into
 * the shared _Monitors list, adds progress and clears ResponseWait. When the batches are done, the
 * run handler unregisters that callback and returns the non-monitor entries as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using galvitix.econ.Core.Utilities;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    public class BackgroundBthBulkReadWorker : BackgroundBthIOWorker
    {
        /// <summary>
        /// Id/value pairs to read: the ids are sent, and each reply replaces the matching entries
        /// with the received bytes. Set to null on Dispose.
        /// </summary>
        private List<KeyValueObject> _Monitors;
        private readonly int _MaxPacketSize;
        /// <summary>
        /// Sent as the MonitorBulk flag of every request.
        /// </summary>
        private readonly bool _IsMonitor;
        /// <summary>
        /// Number of ids to read and the denominator for progress, while _Progress counts the ids
        /// seen in replies so far.
        /// </summary>
        private int _ParamTotal;
        private int _Progress;

        /// <summary>
        /// Takes separate input and output streams, while the other constructor passes one stream
        /// as both.
        /// </summary>
        public BackgroundBthBulkReadWorker(List<KeyValueObject> objects, 
                                           System.IO.Stream bluetoothInStream, 
                                           System.IO.Stream bluetoothOutStream, 
                                           int maxPacketSize, 
                                           bool isMonitor)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            _Progress = 0;
            _Monitors = objects;
            _MaxPacketSize = maxPacketSize;
            _IsMonitor = isMonitor;
            DoWork += DoReadAllParamValues_Runner;
            ActionGobexBulkRec = DoSetGobexValuesBulk;
        }

        public BackgroundBthBulkReadWorker(List<KeyValueObject> objects, System.IO.Stream bluetoothStream, int maxPacketSize, bool isMonitor)
            : base(bluetoothStream, bluetoothStream)
        {
            _Progress = 0;
            _Monitors = objects;
            _MaxPacketSize = maxPacketSize;
            _IsMonitor = isMonitor;
            DoWork += DoReadAllParamValues_Runner;
            ActionGobexBulkRec = DoSetGobexValuesBulk;
        }

        protected void Dispose(bool disposing)
        {
            _Monitors = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            Dispose(true);
        }

        private void DoReadAllParamValues_Runner(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Set first so that a null or empty list still yields an empty dictionary rather than
            // no result.
            e.Result = new Dictionary<uint, byte[]>();

            ResponseWait = false;
            var payload = new X1Payload
            {
                gobexbulk =
                    new X1GobexBulk
                    {
                        error_codeSpecified = false,
                        MonitorBulk = this._IsMonitor,
                        MonitorBulkSpecified = true
                    }
            };

            if (_Monitors != null && _Monitors.Count > 0)
            {
                foreach (var keyPair in _Monitors)
                {
                    payload.gobexbulk.guidlist.Add(keyPair.Key);
                }

                // Read requests carry ids only, no values.
                payload.gobexbulk.simple_vals.Clear();

                _ParamTotal = payload.gobexbulk.guidlist.Count;

                // Batch size is the packet limit capped at 31, so a limit of 50 gives 31 and a
                // limit of 10 gives 10.
                var numberOfParamsInPacket = Math.Min(_MaxPacketSize, 31);
                var sendNumber = 0;
                for (var i = 0; i < _ParamTotal; i += sendNumber)
                {
                    // Waits for the previous batch's reply before sending the next, so only one
                    // request is outstanding at a time.
                    while (ResponseWait && !CancellationPending)
                    {
                        Thread.Sleep(25);
                        ReadBthMessages_Runner(null);
                    }
                    if (CancellationPending)
                        break;
                    // Each batch gets a fresh payload that copies the error and monitor flags from
                    // the template and receives its own slice of ids.
                    var readPayload = new X1Payload
                    {
                        gobexbulk =
                            new X1GobexBulk
                            {
                                error_code = payload.gobexbulk.error_code,
                                error_codeSpecified = payload.gobexbulk.error_codeSpecified,
                                MonitorBulk = payload.gobexbulk.MonitorBulk,
                                MonitorBulkSpecified = payload.gobexbulk.MonitorBulk
                            }
                    };
                    // .NET Framework 4.5 How to select range of values from a list
                    sendNumber = payload.gobexbulk.guidlist.Count > i + numberOfParamsInPacket
                        ? numberOfParamsInPacket
                        : payload.gobexbulk.guidlist.Count - i;
                    // fix the issue trying to read one more param than in total
                    
                    if (sendNumber > 1 &&
                        typeof(MonitorCANObjectGuids).GetAllPublicConstantValues<uint>().Contains(
                            payload.gobexbulk.guidlist[i + sendNumber - 1]))
                    {
                        // A monitor id in the last slot of a batch of more than one id is left out
                        // of this request and becomes the first id of the next one. With 40 ids and a monitor id at
                        // position 30, the batches are 0-29, 30-39.
                        sendNumber--;
                    }

                    // The slice is ids i to i+sendNumber-1. With 40 ids, batches of 31 and no
                    // monitor id in a last slot, i runs 0 then 31 and the slices are 0-30 and
                    // 31-39.
                    readPayload.gobexbulk.guidlist.AddRange(payload.gobexbulk.guidlist.GetRange(i, sendNumber));
                    SendProtoCommand(readPayload);
                    // Set after sending, and the reply callback clears it.
                    ResponseWait = true;
                    // Stop then Start restarts the timeout so it counts from this send.
                    if (TimeoutTimer != null)
                    {
                        TimeoutTimer.Stop();
                        TimeoutTimer.Start();
                    }
                }
                // Waits for the reply to the last batch.
                while (ResponseWait && !CancellationPending)
                {
                    Thread.Sleep(25);
                    ReadBthMessages_Runner(null);
                }
            }
            
            // Cleared under the same lock the callback holds, so the callback cannot be removed
            // while a reply is being applied.
            if (ActionGobexBulkRec != null)
            {
                lock (ActionGobexBulkRecLock)
                {
                    ActionGobexBulkRec = null;
                }
            }

            if (_Monitors != null)
            {
                // Monitor ids are dropped from the result. Ids that got no reply keep the value
                // they were passed in with, and ToDictionary throws if the list holds the same id
                // twice.
                e.Result =
                    new Dictionary<uint, byte[]>(_Monitors.Where(keypair => 
                                //Filter out the MonitorObjects
                                !typeof (MonitorCANObjectGuids).GetAllPublicConstantValues<uint>().Contains(keypair.Key))
                                .ToDictionary(x => x.Key,x => x.Value));
            }
        }

        /// <summary>
        /// Applies one reply. The reply's ids, minus monitor ids and 0, are paired in order with
        /// its values, each turned into bytes by BitConverter in machine byte order, and Zip stops
        /// at the shorter of the two sequences.
        /// </summary>
        private void DoSetGobexValuesBulk(X1GobexBulk gobexBulk)
        {
            lock (ActionGobexBulkRecLock)
            {
                try
                {
                    if (_Monitors != null)
                    {
                        foreach (var gotValue in gobexBulk.guidlist
                            // exclude monitor bulk as we can't do anything with it
                            .Where(parGuid => 
                                //Filter out the MonitorObjects
                                !typeof(MonitorCANObjectGuids).GetAllPublicConstantValues<uint>().Contains(parGuid) &&
                                //have seen a empty guid for monitors after ignition cycle
                                (parGuid != 0))
                            .ToList().Zip(gobexBulk.simple_vals.ToList().Select(BitConverter.GetBytes),
                            (k, v) => new { k, v }).ToDictionary(x => x.k, x => x.v))
                        {
                            // Replaces any entry with this id, so each received id ends up once in
                            // the list, at its end.
                            _Monitors.RemoveAll(keyObject => keyObject.Key == gotValue.Key);
                            _Monitors.Add(new KeyValueObject
                            {
                                Key = gotValue.Key,
                                Value = gotValue.Value
                            });
                        }
                        if (WorkerReportsProgress)
                        {
                            // Progress counts every id in the reply, monitor ids included. With 62
                            // ids, a reply of 31 ids reports 31 / 0.62 = 50 percent.
                            _Progress += gobexBulk.guidlist.Count;
                            ReportProgress((int)(_Progress / (_ParamTotal / 100.0)));
                        }
                    }

                    // Ending the wait lets the run handler send the next batch.
                    ResponseWait = false;
                    if (TimeoutTimer != null)
                        TimeoutTimer.Stop();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
