namespace Jalvetia.Econ.Core.Logic.SystemFunctions
{
    using System.Threading.Tasks;

    using Jalvetia.Econ.Core.DataModel;

    using jalvetia.systemfunctions;

    /// <summary>
    /// Defines the IEconFunctionExecutor interface.
    /// The interface can be used to trigger and execute a system function
    /// </summary>
    public interface IEconFunctionExecutor
    {
        /// <summary>
        /// Current step and its reference parameter; both are settable by whoever drives execution.
        /// </summary>
        SystemFunctionStep CurrentStep { get; set; }
        Int32Parameter StepRef { get; set; }
        /// <summary>
        /// Declared directly rather than through IDisposable.
        /// </summary>
        void Dispose();
        void TriggerStep1();
        void TriggerStep2();
        /// <summary>
        /// Receives both the new and the previous step plus an int state.
        /// </summary>
        Task TriggerStepChange(SystemFunctionStep executedStep, SystemFunctionStep oldStep, int stiggeredStepState);

        /// <summary>
        /// Must be set before triggering steps that access the system.
        /// </summary>
        void SetCommInterface(ISystemAccess systemAccess);
    }
}
