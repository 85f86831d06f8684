/*
 * Declares the disposable monitor channel: writing a monitor gobex, choosing monitor PDOs, reading
 * monitor values one at a time or in lists, and opening or closing real-time PDO connections.
 */
namespace Jalvetia.Econ.Core.Comm.Monitors
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Jalvetia.Econ.Core.DataModel;

    public interface IMonitorCommunicationInterface : IDisposable
    {
        Task<bool> WriteGobex(MonitorValueProvider.MonitorGobex monitorGobex);
        
        Task SetMonitorValuePdos(uint[] pdos);

        Task<bool> GetMonitorValues(List<KeyValueObject> monitors);

        Task<int> GetObjectEntry(BaseMonitorValue monitor, byte[] data);

        Task<List<KeyValueObject>> GetObjectEntries(List<BaseMonitorValue> notStaticMonitors);

        /// <summary>
        /// Synchronous, unlike most members here, and reports its outcome as an int.
        /// </summary>
        int OpenRtPdoConnection(int pdoId, UInt32 cobId, int mapCount, UInt32[] mappingSets);

        int CloseRtPdoConnection(int pdoNUmber);

        Task<bool> GetMonitorValue(uint monitorGuid, byte[] value);
    }
}
