/*
 * Writes a set of parameter values over a Bluetooth link as a background job. The run handler
 * flattens the id/value dictionary into two parallel lists in a template payload and sends them in
 * batches of 31. Between sends it polls ReadBthMessages_Runner every 25 ms until ResponseWait is
 * cleared or cancellation is pending. DoSetGobexValuesBulk, registered as ActionGobexBulkRec, only
 * adds progress and clears ResponseWait, so the reply's contents are not otherwise checked. The
 * input dictionary is returned as the result, with Cancel set when cancellation was pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    public class BackgroundBthBulkWrite : BackgroundBthIOWorker
    {
        
        /// <summary>
        /// Id-to-value map to write. It is also the run result and is set to null on Dispose.
        /// </summary>
        private Dictionary<uint, uint> _Values;
        /// <summary>
        /// Count of values to write, used as the progress denominator.
        /// </summary>
        private int _ParamTotal;
        private int _Progress;

        public BackgroundBthBulkWrite(Dictionary<uint, uint> values, System.IO.Stream bluetoothInStream, System.IO.Stream bluetoothOutStream)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            _Progress = 0;
            _Values = values;
            DoWork += DoWriteAllParamValues_Runner;
            ActionGobexBulkRec = DoSetGobexValuesBulk;
        }

        public BackgroundBthBulkWrite(Dictionary<uint, uint> values, System.IO.Stream bluetoothStream)
            : base(bluetoothStream, bluetoothStream)
        {
            _Progress = 0;
            _Values = values;
            DoWork += DoWriteAllParamValues_Runner;
            ActionGobexBulkRec = DoSetGobexValuesBulk;
        }

        protected void Dispose(bool disposing)
        {
            _Values = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            Dispose(true);
        }

        private void DoWriteAllParamValues_Runner(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ResponseWait = false;
            var payload = new X1Payload
            {
                gobexbulk =
                    new X1GobexBulk
                    {
                        error_codeSpecified = false
                    }
            };

            

            // _Values must not be null here. An empty dictionary sends nothing and is returned as
            // it is.
            if (_Values.Count > 0)
            {
                payload.gobexbulk.simple_vals.Clear();

                // Ids and values are added in the same enumeration order, so index n of guidlist
                // and index n of simple_vals belong together, which the batch slicing below relies
                // on.
                foreach (var keyPair in _Values)
                {
                    payload.gobexbulk.guidlist.Add(keyPair.Key);
                    payload.gobexbulk.simple_vals.Add(keyPair.Value);
                }

                _ParamTotal = payload.gobexbulk.guidlist.Count;

                // Fixed batches of 31: with 70 values, i runs 0, 31 and 62 and the batches hold
                // 31, 31 and 8 pairs.
                for (var i = 0; i < _ParamTotal; i += 31)
                {
                    // Only one batch is outstanding at a time, so the next send waits for a reply
                    // to clear ResponseWait.
                    while (ResponseWait && !CancellationPending)
                    {
                        Thread.Sleep(25);
                        ReadBthMessages_Runner(null);
                    }
                    if (CancellationPending)
                        break;
                    var writePayload = new X1Payload
                    {
                        gobexbulk =
                            new X1GobexBulk
                            {
                                error_code = payload.gobexbulk.error_code,
                                error_codeSpecified = payload.gobexbulk.error_codeSpecified
                            }
                    };
                    // .NET Framework 4.5 How to select range of values from a list
                    int sendNumber = payload.gobexbulk.guidlist.Count > i + 31
                        ? 31
                        : payload.gobexbulk.guidlist.Count - i;
                    
                    writePayload.gobexbulk.guidlist.AddRange(payload.gobexbulk.guidlist.GetRange(i, sendNumber));
                    // The value slice uses the same i and count as the id slice, which keeps the
                    // pairs aligned.
                    writePayload.gobexbulk.simple_vals.AddRange(payload.gobexbulk.simple_vals.GetRange(i, sendNumber));

                    SendProtoCommand(writePayload);
                    ResponseWait = true;
                    // Restarting the timer makes the timeout count from this send.
                    if (TimeoutTimer != null)
                    {
                        TimeoutTimer.Stop();
                        TimeoutTimer.Start();
                    }
                }
                // Waits for the reply to the final batch.
                while (ResponseWait && !CancellationPending)
                {
                    Thread.Sleep(25);
                    ReadBthMessages_Runner(null);
                }
            }

            if (ActionGobexBulkRec != null)
            {
                // Cleared under the lock the callback holds, so it is not removed in the middle of
                // a reply.
                lock (ActionGobexBulkRecLock)
                {
                    ActionGobexBulkRec = null;
                }
            }

            // A timeout (no reply, e.g. after a failed send) cancels the worker: report it.
            e.Cancel = CancellationPending;
            e.Result = _Values;
        }

        private void DoSetGobexValuesBulk(X1GobexBulk gobexBulk)
        {
            lock (ActionGobexBulkRecLock)
            {
                try
                {
                    if (WorkerReportsProgress)
                    {
                        // Progress adds the ids echoed in the reply. With 70 values, a first reply
                        // of 31 ids reports 31 / 0.7, which is 44 percent.
                        _Progress += gobexBulk.guidlist.Count;
                        ReportProgress((int)(_Progress / (_ParamTotal / 100.0)));
                    }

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
