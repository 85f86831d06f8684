using System.Collections.Generic;
using System.Threading.Tasks;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Logic;

namespace Jalvetia.Econ.Core.Comm.Monitors
{
    /// <summary>
    /// Monitor access over the open device link (CAN, Bluetooth or remote), through the
    /// GobexHandler of that link.
    /// </summary>
    public class MonitorCommunication : IMonitorCommunicationInterface
    {
        private static GobexHandler Gobex => GobexHandler.GetInstance();

        /// <summary>
        /// The Gobex link reads each monitor by its guid when asked, so a monitor needs no switch
        /// on the device: the request is accepted as it is.
        /// </summary>
        public Task<bool> WriteGobex(MonitorValueProvider.MonitorGobex monitorGobex)
        {
            return Task.FromResult(Gobex != null);
        }

        public Task SetMonitorValuePdos(uint[] pdos) => Gobex.SetMonitorValuePdos(pdos);

        public Task<bool> GetMonitorValues(List<KeyValueObject> monitors) => Gobex.GetMonitorValues(monitors);

        public Task<int> GetObjectEntry(BaseMonitorValue monitor, byte[] data) => Gobex.GetMonitorObjectEntry(monitor, data);

        public Task<List<KeyValueObject>> GetObjectEntries(List<BaseMonitorValue> notStaticMonitors) => Gobex.GetMonitorObjectEntries(notStaticMonitors);

        public int OpenRtPdoConnection(int pdoId, uint cobId, int mapCount, uint[] mappingSets) => Gobex.OpenRtPdoConnection(pdoId, cobId, mapCount, mappingSets);

        public int CloseRtPdoConnection(int pdoNUmber) => Gobex.CloseRtPdoConnection(pdoNUmber);

        public Task<bool> GetMonitorValue(uint monitorGuid, byte[] value) => Gobex.GetMonitorValue(monitorGuid, value);

        public void Dispose()
        {
        }
    }
}
