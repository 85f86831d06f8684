/*
 * Reads every parameter value of a model from the device over Bluetooth in bulk requests and
 * writes the replies back into that model. The runner gathers the guids of all parameters in the
 * model's functional blocks and block arrays. It then sends them in batches of at most 31 guids
 * plus one fixed guid, and waits for each reply by polling incoming messages every 25 ms while
 * ResponseWait is set. Replies reach DoSetGobexValuesBulk through the ActionGobexBulkRec callback;
 * it stores the values, reports progress and clears ResponseWait so the next batch can go. The
 * model itself is the work result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;
using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    public class BackgroundBthSyncWorker:BackgroundBthIOWorker
    {
        /// <summary>
        /// Number of guids to request; together with _Progress, the number of guids answered so
        /// far, it gives the progress percentage.
        /// </summary>
        private int _ParamTotal;
        private int _Progress;
        /// <summary>
        /// Held weakly so the worker does not keep the model alive; once the model is collected,
        /// Target returns null and both the runner and the reply handler skip it.
        /// </summary>
        private WeakReference DataModel { get; set; } //弱引用

        /// <summary>
        /// Create background bluetooth IO object
        /// </summary>
        /// <param name="dataModel">A reference to the protocol data model to sync values from/to</param>
        /// <param name="bluetoothInStream">A stream to read from the Bluetooth Connection</param>
        /// <param name="bluetoothOutStream">A stream to write to the Bluetooth Connection</param>
        public BackgroundBthSyncWorker(ModelRoot dataModel, Stream bluetoothInStream, Stream bluetoothOutStream)
            : base(bluetoothInStream, bluetoothOutStream)
        {
            _Progress = 0;
            DataModel = new WeakReference(dataModel);
            DoWork += DoReadAllParamValues_Runner;
            
            // Bulk replies are routed to DoSetGobexValuesBulk through this callback until the
            // runner clears it at the end of the run.
            ActionGobexBulkRec = DoSetGobexValuesBulk;
        }

        /// <summary>
        /// Same wiring as the other constructor, with one stream used for both reading and writing.
        /// </summary>
        public BackgroundBthSyncWorker(ModelRoot dataModel, Stream bluetoothStream)
            : base(bluetoothStream, bluetoothStream)
        {
            _Progress = 0;
            DataModel = new WeakReference(dataModel);
            DoWork += DoReadAllParamValues_Runner;
            
            ActionGobexBulkRec = DoSetGobexValuesBulk;
        }


        ~BackgroundBthSyncWorker()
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

        private void DoReadAllParamValues_Runner(object sender, DoWorkEventArgs e)
        {
            // Starts cleared so the first batch goes out without waiting.
            ResponseWait = false;
            var request = new X1Payload
            {
                gobexbulk = new X1GobexBulk
                {
                    error_codeSpecified = false
                }
            };
            // The local keeps a strong reference for the rest of the run; null means the model was
            // already collected, and then no guids are gathered and the result is null.
            var modelRoot = DataModel.Target as ModelRoot;
            if (modelRoot != null && modelRoot.CountOfParams != 0 )
            {
                _ParamTotal = modelRoot.CountOfParams;
                foreach (var fbOrArray in modelRoot.FuncBlocksAndArraysByGuid)
                {
                    if (CancellationPending)
                        break;
                    // An array holds several functional blocks, each with its own parameters,
                    // while a plain block's parameters are collected directly; each guid is
                    // appended to request in that order.
                    if (fbOrArray.Value is FunctionalBlockArray)
                    {
                        foreach (var fb in ((FunctionalBlockArray)fbOrArray.Value).FnBlocksByGuid)
                        {
                            if (CancellationPending)
                                break;
                            DoCollectToBulkFbParamValues(fb.Value.ParamsByGuid, request);
                        }
                    }
                    else
                    {
                        var fbv = (FunctionalBlock) fbOrArray.Value;
                        DoCollectToBulkFbParamValues(fbv.ParamsByGuid, request);
                    }
                    
                }
            }
            

            // Replaces the model's count with the number of guids actually gathered, which is
            // smaller if cancellation stopped the collection early; progress is measured against
            // this value.
            _ParamTotal = request.gobexbulk.guidlist.Count;
            // Example: with 70 guids, i takes the values 0, 31 and 62, giving batches of 31, 31
            // and 8 guids.
            for (int i = 0; i < request.gobexbulk.guidlist.Count; i += 31) //一次至多31个
            {
                // The previous reply must be handled before the next batch is sent; each pass
                // reads pending messages so that the reply can arrive and DoSetGobexValuesBulk can
                // clear ResponseWait.
                while (ResponseWait && !CancellationPending)
                {
                    System.Threading.Thread.Sleep(25);
                    ReadBthMessages_Runner(null);
                }
                if (CancellationPending)//for退出
                    break;

                // A fresh payload for each batch holds only its own slice of guids; only the error
                // code settings are copied from the collected request.
                var sndreq = new X1Payload
                {
                    gobexbulk = new X1GobexBulk
                    {
                        error_code = request.gobexbulk.error_code,
                        error_codeSpecified = request.gobexbulk.error_codeSpecified,
                    }
                };
                var cnt = request.gobexbulk.guidlist.Count > (i + 31 ) ? 31 : request.gobexbulk.guidlist.Count - i;
                sndreq.gobexbulk.guidlist.AddRange(request.gobexbulk.guidlist.GetRange(i, cnt));
                // Every batch ends with this fixed guid, so a batch carries cnt plus one guids.
                sndreq.gobexbulk.guidlist.Add(2179006470);
                SendProtoCommand(sndreq);
                // Marks a reply as outstanding; the next loop pass or the final wait polls until
                // the handler clears it.
                ResponseWait = true;
                // Stop followed by Start restarts the timeout interval for each batch; the reply
                // handler stops it again.
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Stop();
                    TimeoutTimer.Start();
                }
            }

            // Waits for the reply to the last batch.
            while (ResponseWait && !CancellationPending)
            {
                System.Threading.Thread.Sleep(25);
                ReadBthMessages_Runner(null);
            }

            // The lock is the one DoSetGobexValuesBulk holds, so clearing the callback waits for
            // any handler already running to finish.
            if (ActionGobexBulkRec != null)
            {
                lock (ActionGobexBulkRecLock)
                {
                    ActionGobexBulkRec = null;
                }
            }
            
            e.Result = modelRoot;
        }

        /// <summary>
        /// Appends the guid of each parameter in the dictionary to the request's guid list,
        /// stopping early on cancellation; returns false only for a null dictionary.
        /// </summary>
        private bool DoCollectToBulkFbParamValues (Dictionary<uint, BaseParameter> padic, X1Payload protoCommand)
        {
            if (padic == null)
                return false;
            foreach (var param in padic)
            {
                if (CancellationPending)
                    break;
                var parEach = param.Value;
                protoCommand.gobexbulk.guidlist.Add(parEach.Guid);
            }
            return true;
        }

        /// <summary>
        /// Handles one bulk reply: for each guid in guidlist it searches every parameter of the
        /// model and stores the value at the same index in simple_vals.
        /// </summary>
        private void DoSetGobexValuesBulk(X1GobexBulk gobexBulk)
        {
            lock (ActionGobexBulkRecLock)
            {
                if (DataModel != null)
                {
                    foreach (var gui in gobexBulk.guidlist)
                    {
                        var modelRoot = DataModel.Target as ModelRoot;
                        if (modelRoot != null)
                            foreach (var fbOrArray in modelRoot.FuncBlocksAndArraysByGuid)
                            {
                                if (fbOrArray.Value is FunctionalBlockArray)
                                {
                                    foreach (var fb in ((FunctionalBlockArray)fbOrArray.Value).FnBlocksByGuid)
                                    {
                                        foreach (var param in fb.Value.ParamsByGuid)
                                        {
                                            var dataValue = param.Value;
                                            if (dataValue.Guid == gui)
                                            {
                                                // IndexOf gives the first position of this guid in
                                                // the reply, which pairs guid and value by index;
                                                // break ends the search only within this block, so
                                                // matches in other blocks are set too.
                                                SetGobexValue(dataValue, gobexBulk.simple_vals[gobexBulk.guidlist.IndexOf(gui)]);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    var fbv = (FunctionalBlock) fbOrArray.Value;
                                    foreach (var param in fbv.ParamsByGuid)
                                    {
                                        var dataValue = param.Value;
                                        if (dataValue.Guid == gui)
                                        {
                                            SetGobexValue(dataValue, gobexBulk.simple_vals[gobexBulk.guidlist.IndexOf(gui)]);
                                            break;
                                        }
                                    }
                                }
                                
                            }
                    }
                    // Example: with _ParamTotal 70 and 31 guids handled so far, 31 / 0.7 is about
                    // 44.3, reported as 44.
                    if (WorkerReportsProgress)
                    {
                        _Progress += gobexBulk.guidlist.Count;
                        ReportProgress((int)(_Progress / (_ParamTotal / 100d)));
                    }
                }
                // Clearing ResponseWait lets the runner send the next batch or finish.
                ResponseWait = false;
                if (TimeoutTimer != null)
                    TimeoutTimer.Stop();
            }
        }

        /// <summary>
        /// Converts the raw 32-bit value according to the parameter's data type; parameters of
        /// types without a case are left unchanged.
        /// </summary>
        private void SetGobexValue(BaseParameter bpar, uint gobexVal)
        {
            var parType = bpar.DataType;
            switch (parType)
            {
                case ParameterDataType.Int32:
                {
                    var int32 = (Int32Parameter)bpar;
                    // In the default unchecked context the cast keeps the bits, so 4294967295
                    // becomes -1.
                    var gobexValue = (int)gobexVal;
                    int32.ConnectValue = gobexValue;
                    int32.ActualValue = gobexValue;
                    int32.ConnectValid = true;
                }
                    break;
                case ParameterDataType.Enum:
                {
                    var enumParameter = (EnumParameter)bpar;
                    enumParameter.ConnectValue = gobexVal;
                    enumParameter.ActualValue = gobexVal;
                    enumParameter.ConnectValid = true;
                }
                    break;
                case ParameterDataType.Float:
                {
                    var floatParameter = (Float32Parameter)bpar;
                    // The 32 bits are read as an IEEE single, because GetBytes and ToSingle use
                    // the same byte order; for example 0x3F800000 gives 1.0.
                    var value = BitConverter.ToSingle(BitConverter.GetBytes(gobexVal), 0);
                    // The condition holds whenever TargetScale is non-zero; for example a raw
                    // 250.0 with scale 0.1 becomes 25.0.
                    if (floatParameter.Float32ParamTypeRef.TargetScale != 0.0 || floatParameter.Float32ParamTypeRef.TargetScale == 1.0)
                    {
                        value *= floatParameter.Float32ParamTypeRef.TargetScale;
                    }
                    floatParameter.ConnectValue = value;
                    floatParameter.ActualValue = value;
                    floatParameter.ConnectValid = true;
                }
                    break;
            }
        }
    }
}
