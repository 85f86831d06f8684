using System;
using System.Threading;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.SystemFunctions;
using jalvetia.systemfunctions;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Runs one system function for its tile: starts it at its first step and hands every step change
    /// to an EconFunctionExecutor. Tells the tile when the first step is ready (ShowProgress false)
    /// and when the function has ended (FunctionIsExecuting false), on the thread that created it.
    /// </summary>
    public class FunctionExecutorElement : IDisposable
    {
        private readonly EconFunctionExecutor _executor = new EconFunctionExecutor();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private SystemFunction _concreteFunction;

        public event Action<bool> FunctionIsExecuting;
        public event Action<bool> ShowProgress;

        /// <summary>
        /// monitorRoot: the monitor values of the open system, which the steps' monitor references
        /// (resolved by SystemFunction.InitializeFirstTime) already point into.
        /// </summary>
        public FunctionExecutorElement(MonitorRoot monitorRoot)
        {
        }

        /// <summary>
        /// Setting the function starts it at its first step.
        /// </summary>
        public SystemFunction ConcreteFunction
        {
            get { return _concreteFunction; }
            set
            {
                if (_concreteFunction != null)
                    _concreteFunction.StepTriggered -= OnStepTriggered;
                _concreteFunction = value;
                if (value == null || value.Steps.Count == 0)
                    return;
                value.StepTriggered += OnStepTriggered;
                Raise(FunctionIsExecuting, true);
                value.ChangeStep(value.Steps[0].Guid, 0);
            }
        }

        public void TriggerStep1()
        {
            _executor.TriggerStep1();
        }

        public void TriggerStep2()
        {
            _executor.TriggerStep2();
        }

        private async void OnStepTriggered(SystemFunctionStep executedStep, SystemFunctionStep oldStep, int state)
        {
            _executor.CurrentStep = executedStep;
            if (executedStep == null)
            {
                Raise(FunctionIsExecuting, false);
                return;
            }
            await _executor.TriggerStepChange(executedStep, oldStep, state);
            Raise(ShowProgress, false);
        }

        private void Raise(Action<bool> handler, bool value)
        {
            if (handler == null)
                return;
            if (_context == null)
                handler(value);
            else
                _context.Post(_ => handler(value), null);
        }

        public void Dispose()
        {
            if (_concreteFunction != null)
                _concreteFunction.StepTriggered -= OnStepTriggered;
            _executor.Dispose();
        }
    }
}
