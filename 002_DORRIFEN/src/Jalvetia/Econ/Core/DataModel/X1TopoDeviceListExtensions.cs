using System.Collections.Generic;
using System.Linq;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Finds devices in a device list of the X1 network: the logical master and the power base by
    /// their CANopen node ids, other devices by their device type guid
    /// </summary>
    public static class X1TopoDeviceListExtensions
    {
        /// <summary>
        /// Node ids of the power base and the logical master, as on the bus (see SdoIndexes)
        /// </summary>
        private const byte PowerBaseNodeId = 1;
        private const byte LogicalMasterNodeId = 2;

        public static IEnumerable<T> GetLogicalMasters<T>(this IEnumerable<T> devices) where T : X1TopoDevice
        {
            return devices.Where(device => device != null && device.NodeId == LogicalMasterNodeId);
        }

        /// <summary>
        /// The logical master, or null if the list has none
        /// </summary>
        public static T GetLogicalMaster<T>(this IEnumerable<T> devices) where T : X1TopoDevice
        {
            return devices?.GetLogicalMasters().FirstOrDefault();
        }

        public static List<T> GetPowerBases<T>(this IEnumerable<T> devices) where T : X1TopoDevice
        {
            return devices.Where(device => device != null && device.NodeId == PowerBaseNodeId).ToList();
        }

        /// <summary>
        /// Whether a device of the device type is in the list
        /// </summary>
        public static bool HasDevice<T>(this IEnumerable<T> devices, Guids deviceType) where T : X1TopoDevice
        {
            return devices.Any(device => device?.HwVersion != null && device.HwVersion.DeviceTypeGuid == (uint)deviceType);
        }
    }
}
