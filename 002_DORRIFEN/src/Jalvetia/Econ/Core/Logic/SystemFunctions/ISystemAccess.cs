/*
 * Disposable system access handed to system functions. It writes and reads a parameter, fetches
 * monitor values, switches a monitor on or off by device id and GUID, and triggers a system state
 * by access mode.
 */
namespace Jalvetia.Econ.Core.Logic.SystemFunctions
{
    using System;
    using System.Threading.Tasks;

    using Jalvetia.Econ.Core.DataModel;

    /// <summary>
    /// Defines the ISystemAccess interface
    /// </summary>
    public interface ISystemAccess : IDisposable
    {
        Task WriteGobexAsync(BaseParameter theParam);

        Task GetMonitorValues(System.Collections.Generic.List<BaseMonitorValue> monitorParameter);

        Task ActivateMonitor(bool activate, uint monitorValueDeviceId, uint monitorValueGuid);

        Task ReadGobexValue(BaseParameter parameter);

        Task TriggerSystemState(uint accessMode);
    }
}
