using System.Collections.Generic;

namespace Jalvetia.Drarodex.Output
{
    /// <summary>
    /// Text ids of device names that the program knows without the device list: the error history
    /// falls back to them for a device type that no device of the list names. The tree gives no
    /// device-name text id of the controller, so no device type has one yet and each gives 0, which
    /// the callers read as "no hard-coded text".
    /// </summary>
    public static class HardCodedTextIds
    {
        private static readonly Dictionary<Guids, uint> DeviceNameTextIds = new Dictionary<Guids, uint>();

        public static uint GetTextId(Guids deviceType)
        {
            return DeviceNameTextIds.TryGetValue(deviceType, out uint textId) ? textId : 0;
        }
    }
}
