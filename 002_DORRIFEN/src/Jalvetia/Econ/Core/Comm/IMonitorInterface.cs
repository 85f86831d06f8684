/*
 * Declares monitor value access: setting, opening and closing PDO connections, reading single
 * values into caller-supplied byte arrays, and reading batches through passed-in lists. Four of
 * the calls return an int.
 */
using System;
using System.Collections.Generic;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.Comm
{
  public interface IMonitorInterface
  {
    void SetMonitorValuePdos(UInt32[] pdos);

    void GetMonitorValue(UInt32 monitorGuid, Byte[] value, out UInt32 timeVal);

    void GetMonitorValues(List<KeyValueObject> monitors, int maxPacketSize);

    int GetObjectEntry(BaseMonitorValue aMonitor, Byte[] data, out UInt32 size);

    int GetObjectEntries(List<BaseMonitorValue> notStaticMonitors, List<KeyValueObject> data);

    int OpenRtPdoConnection(int pdoId, UInt32 cobId, int mapCount, UInt32[] mappingSets);

    int CloseRtPdoConnection(int pdoNumber);
  }
}
