/*
 * Plain data holder pairing a string value with two unsigned identifiers.
 */
namespace DORRIFEN.Data
{
    public class AssignedMonitorValue
    {
        public string ActualValue;
        public uint MonitorGuid;
        public uint DeviceGuid;
    }
}
