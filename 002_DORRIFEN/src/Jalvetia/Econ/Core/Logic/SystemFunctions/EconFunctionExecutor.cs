/*
 * Runs a chain of system function steps over an ISystemAccess link. Button presses write the
 * current step's adjust parameters and then trigger the step. TriggerStepChange reads the new
 * step's parameters, publishes the step through StepRef, switches monitors and starts a 200 ms
 * polling timer. The polling callback and TriggerStepChange exclude each other through one
 * AutoResetEvent, so a step change waits for a running tick and a tick is skipped while a step
 * change runs. Until SetCommInterface supplies a link, every call on the link is skipped, though
 * the steps' own triggers still run.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Logic.ProgrammerAccess;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.ExceptionHandler;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using jalvetia.ex1.logicalMaster.csrf;

#endregion

namespace Jalvetia.Econ.Core.Logic.SystemFunctions
{
    public class EconFunctionExecutor : IDisposable, IEconFunctionExecutor
    {
        #region Private Fields

        /// <summary>
        /// Set once by Dispose and checked at several points, so timer callbacks and a running step
        /// change stop using the link after disposal.
        /// </summary>
        private bool _Disposed;
        /// <summary>
        /// The executor owns this link: Dispose disposes it and clears the reference.
        /// </summary>
        protected ISystemAccess _SystemCommAccess;
        /// <summary>
        /// Polling timer, replaced on each step change and null from the start of a change until
        /// its new timer is created.
        /// </summary>
        private Timer _WorkerTimer;
        /// <summary>
        /// Starts signaled. An AutoResetEvent lets one waiter through per Set, so whoever takes it
        /// (a step change or a polling tick) has sole use until it calls Set.
        /// </summary>
        private readonly AutoResetEvent _TimerIsWorkingEvent = new AutoResetEvent(true);
        /// <summary>
        /// Binary semaphore that only TriggerStep2 takes; TriggerStep1 does not use it.
        /// </summary>
        private readonly Semaphore _UserInputProtection = new Semaphore(1, 1);
        /// <summary>
        /// Carries the active step's Guid and Data to the system. It is read on every polling tick
        /// and locked while its fields change.
        /// </summary>
        private Int32Parameter _StepRef = new Int32Parameter
        {
            ActualValue = 0,
            DataType = ParameterDataType.Int32,
            Int32ParamTypeRef = new Int32ParameterType()
            {
                AccessMode = Drarodex.Output.EAccessMode.EE_ACCESS_MODE_ALWAYS
            }
        };
        /// <summary>
        /// Holds the adjust and value parameters of each non-final step run since the last final
        /// step; a step run twice adds its parameters twice.
        /// </summary>
        private readonly List<BaseParameter> _ParameterRefListHistory = new List<BaseParameter>();
        /// <summary>
        /// When null, every step change triggers its system state.
        /// </summary>
        public State? InitialProgrammerState;
        #endregion Private Fields

        #region Public Properties

        public virtual jalvetia.systemfunctions.SystemFunctionStep CurrentStep { get; set; }

        public Int32Parameter StepRef
        {
            get { return _StepRef; }
            set { _StepRef = value; }
        }

        #endregion Public Properties

        #region User Input
        /// <summary>
        /// For a Select or Adjust first button, the adjust parameters are written and awaited
        /// before the step's own TriggerStep1 runs on the thread pool.
        /// </summary>
        public async void TriggerStep1()
        {
            if (CurrentStep.Button1TypeSpecified)
            {
                if (CurrentStep.Button1Type == (uint)SelectorTypes.Select || CurrentStep.Button1Type == (uint)SelectorTypes.Adjust)
                {
                    await WriteCurentStepAdjustparams();
                }
            }
            await Task.Run(() => { CurrentStep.TriggerStep1(); });
        }
        public async void TriggerStep2()
        {
            // Only one TriggerStep2 runs at a time; Release runs even when a write or the step
            // throws.
            _UserInputProtection.WaitOne();
            try
            {
                if (CurrentStep.Button2TypeSpecified)
                {
                    if (CurrentStep.Button2Type == (uint)SelectorTypes.Select || CurrentStep.Button2Type == (uint)SelectorTypes.Adjust)
                    {
                        await WriteCurentStepAdjustparams();
                    }
                }
                await Task.Run(() => { CurrentStep.TriggerStep2(); });
            }
            finally
            {
                _UserInputProtection.Release();
            }
        }

        /// <summary>
        /// Sets each non-null adjust parameter's pending value by its type, then writes it, one
        /// awaited write at a time in list order. Float values are range-checked and scaled. Int32
        /// and Enum values are range-checked and their actual value is copied to pending. Any other
        /// type copies the value without a range check. A parameter whose type flag does not match
        /// its class is written without this step.
        /// </summary>
        private async Task WriteCurentStepAdjustparams()
        {
            foreach (var param in CurrentStep.ParameterAdjustRefList)
            {
                if (param != null)
                {
                    if (param.DataType == ParameterDataType.Float)
                    {
                        var paramAdjust = param as Float32Parameter;
                        if (paramAdjust != null)
                        {
                            paramAdjust.CheckRange();
                            paramAdjust.ScalePendingValue();
                        }
                    }
                    else if (param.DataType == ParameterDataType.Int32)
                    {
                        var paramAdjust = param as Int32Parameter;
                        if (paramAdjust != null)
                        {
                            paramAdjust.CheckRange();
                            paramAdjust.PendingWriteValue = paramAdjust.ActualValue;
                        }
                    }
                    else if (param.DataType == ParameterDataType.Enum)
                    {
                        var paramAdjust = param as EnumParameter;
                        if (paramAdjust != null)
                        {
                            paramAdjust.CheckRange();
                            paramAdjust.PendingWriteValue = paramAdjust.ActualValue;
                        }
                    }
                    else
                    {
                        param.PendingWriteValue = param.ActualValue;
                    }

                    if (_SystemCommAccess != null)
                        await _SystemCommAccess.WriteGobexAsync(param);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Hnadles the transition of SystemFunctionSteps
        /// </summary>
        /// <param name="executedStep"></param>
        /// <param name="oldStep"></param>
        /// <param name="stiggeredStepState"></param>
        /// <returns></returns>
        public async Task TriggerStepChange(jalvetia.systemfunctions.SystemFunctionStep executedStep, jalvetia.systemfunctions.SystemFunctionStep oldStep, int stiggeredStepState)
        {
            // Waits without timeout for any running polling tick to finish; the event is set again
            // when this method leaves, also by an exception.
            if (_TimerIsWorkingEvent == null || !_TimerIsWorkingEvent.WaitOne() || _Disposed)
                return;

            try
            {
                // Stops polling first, so no tick reads while the step changes.
                if (_WorkerTimer != null)
                {
                    _WorkerTimer.Dispose();
                    _WorkerTimer = null;
                }

                foreach (var param in executedStep.ParameterAdjustRefList)
                {
                    if (_SystemCommAccess != null)
                        await _SystemCommAccess.ReadGobexValue(param);
                }
                foreach (var param in executedStep.ParameterValueRefList)
                {
                    if (_SystemCommAccess != null)
                        await _SystemCommAccess.ReadGobexValue(param);
                }
            
                // A step with neither next reference is final: the history is read back from the
                // system and cleared. For example, A (non-final) then B (final): A's parameters
                // enter the history when A runs and are read back when B runs. B's own parameters
                // are never added.
                if (executedStep.NextStep1GuidRef == 0 && executedStep.NextStep2GuidRef == 0)
                {
                    foreach (var param in _ParameterRefListHistory)
                    {
                        // Revert to Normal
                        if (_SystemCommAccess != null)
                            await _SystemCommAccess.ReadGobexValue(param);
                    }
                    _ParameterRefListHistory.Clear();
                }
                else
                {
                    _ParameterRefListHistory.AddRange(executedStep.ParameterAdjustRefList);
                    _ParameterRefListHistory.AddRange(executedStep.ParameterValueRefList);
                }
                if (StepRef != null)
                {
                    // Polling ticks lock the same object, so a tick never reads StepRef halfway
                    // through this update.
                    lock (StepRef)
                    {
                        // Force the Gobex api to update the screen with this G14 value
                        StepRef.ActualValue = 0;
                        StepRef.Guid = executedStep.Guid;
                        StepRef.PendingWriteValue = 0;
                        StepRef.PendingWriteValue = (int)executedStep.Data;
                    }
                    if (_SystemCommAccess != null)
                    {
                        // The system state is triggered unless an initial state is set, is not
                        // Normal, and the step's AccessMode is 0; in that case StepRef is written
                        // directly.
                        if (InitialProgrammerState == null || executedStep.AccessMode != 0 || InitialProgrammerState == State.Normal)
                            await _SystemCommAccess.TriggerSystemState(executedStep.AccessMode).ContinueWith(task =>
                            {
                                // The continuation runs whether TriggerSystemState succeeded or
                                // failed. Data of 100000 or more also makes it sleep Data/1000 ms
                                // and clear the pending value: Data 250000 sleeps 250 ms and then
                                // writes 0. The outer await includes this sleep, so the event
                                // stays taken meanwhile. The write inside is not awaited.
                                if (executedStep.Data >= 100000)
                                {
                                    Thread.Sleep((int)executedStep.Data / 1000);
                                    if (StepRef != null)
                                        StepRef.PendingWriteValue = 0;
                                }
                                if (_SystemCommAccess != null && !_Disposed)
                                    _SystemCommAccess.WriteGobexAsync(StepRef);
                            });
                        else if (_SystemCommAccess != null && !_Disposed)
                            await _SystemCommAccess.WriteGobexAsync(StepRef);
                    }
                }

                if (_Disposed) return;
                // One-shot timer fired once after 350 ms to read the previous step's adjust parameters
                // back; this constructor makes the timer its own state, so its callback disposes it.
                var resetBackTimer = new Timer(
                async (state) =>
                {
                    try
                    {
                        // Reset back the useful settings for Pots mostly
                        if (oldStep != null && !_Disposed)
                        {
                            foreach (var param in oldStep.ParameterAdjustRefList)
                            {
                                param.CheckRange();
                                if (_SystemCommAccess != null)
                                    await _SystemCommAccess.ReadGobexValue(param);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A timer callback has no caller to take the exception.
                        EconLogger.Log.Error(ex, "Cannot read back the previous step's settings");
                    }
                    var timer = state as Timer;
                    if (timer != null) timer.Dispose();
                });
                // Due once after 350 ms, 50 ms before the first polling tick; a period of -1 means
                // it does not repeat.
                resetBackTimer.Change(350, -1);

                // First tick after 400 ms, then one every 200 ms.
                _WorkerTimer = new Timer(CheckParamsAndMonitors, null, 400, 200);
                executedStep.StepState = stiggeredStepState;
                if(!_Disposed)
                {
                    // The old step's monitors are switched off before the new step's are switched
                    // on.
                    if (oldStep != null)
                        await ActivateMonitors(oldStep.MonitorsReferencesList, false);
                    await ActivateMonitors(executedStep.MonitorsReferencesList, true);
                }
            }
            finally
            {
                // Lets the next polling tick or step change proceed.
                _TimerIsWorkingEvent.Set();
            }
        }

        /// <summary>
        /// Replaces the link without disposing the previous one; Dispose disposes only the link set
        /// at that time.
        /// </summary>
        public void SetCommInterface(ISystemAccess systemAccess)
        {
            _SystemCommAccess = systemAccess;
        }

        #endregion Public Methods

        #region Private Methods

        private async void CheckParamsAndMonitors(object sender)
        {
            // A tick that cannot get the event within 50 ms is skipped, so ticks never queue
            // behind a step change. StepRef is read once, as Dispose may clear it meanwhile.
            var stepRef = StepRef;
            if (stepRef != null && !_Disposed && _TimerIsWorkingEvent != null && _TimerIsWorkingEvent.WaitOne(50))
            {
                try
                {
                    // await is not allowed inside a lock, so this read is blocked on with Wait
                    // while the lock is held.
                    lock (stepRef)
                    {
                        if (_SystemCommAccess != null)
                            _SystemCommAccess.ReadGobexValue(stepRef).Wait();
                    }
                    if (CurrentStep != null)
                    {
                        // ToList passes a copy of the monitor list.
                        if (_SystemCommAccess != null)
                            await _SystemCommAccess.GetMonitorValues(CurrentStep.MonitorsReferencesList.ToList());
                        foreach (var paramValue in CurrentStep.ParameterValueRefList)
                        {
                            if (_SystemCommAccess != null)
                                await _SystemCommAccess.ReadGobexValue(paramValue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A timer callback has no caller to take the exception; the next tick reads again.
                    EconLogger.Log.Error(ex, "Cannot poll the system function's values");
                }
                finally
                {
                    _TimerIsWorkingEvent.Set();
                }
            }
        }

        /// <summary>
        /// Sends one activation or deactivation per monitor, each awaited in list order.
        /// </summary>
        private async Task ActivateMonitors(IList<BaseMonitorValue> listOfMonitors, bool activate)
        {
            foreach (var monitor in listOfMonitors)
            {
                if (_SystemCommAccess != null)
                    await _SystemCommAccess.ActivateMonitor(activate, monitor.deviceId, monitor.Guid);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Repeated calls do nothing after the first. The event is reset only when a timer exists.
        /// Timer.Dispose does not wait for a callback already running, which is why the callbacks
        /// check _Disposed and read StepRef once.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;
                if (disposing)
                {
                    if (_WorkerTimer != null)
                    {
                        _TimerIsWorkingEvent.Reset();
                        _WorkerTimer.Dispose();
                    }
                    if (_SystemCommAccess != null)
                    {
                        _SystemCommAccess.Dispose();
                        _SystemCommAccess = null;
                    }
                }
                // The timer reference and StepRef are cleared even when disposing is false.
                _WorkerTimer = null;
                StepRef = null;
            }
        }

        #endregion Private Methods
    }
}
