using System;
using System.Runtime.InteropServices;

namespace Jalvetia.Econ.Cloud.Models.DataStorage
{
    /// <summary>
    /// What the cloud is told about this computer when it is registered as a programming device.
    /// </summary>
    public static class MachineInfo
    {
        public static string GetOs()
        {
            return RuntimeInformation.OSDescription;
        }

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        public static string DeviceUuid()
        {
            return new UsersStorageWrapper().DeviceUuid();
        }
    }
}
