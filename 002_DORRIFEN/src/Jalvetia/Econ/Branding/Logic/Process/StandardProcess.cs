using System.Collections.Generic;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Server;
using Jalvetia.Econ.Core.DataModel;
using jalvetia_ex1_branding_PB;

namespace Jalvetia.Econ.Branding.Logic.Process
{
    /// <summary>
    /// The brand rules of the standard product line: a device counts as branded when its branding
    /// block names an OEM, and a system needs at least one device.
    /// </summary>
    public class StandardProcess : IProcess
    {
        public void PreProcessBrandData(DeviceBranding deviceBranding)
        {
            // The standard line stores the branding block as the device sends it.
        }

        public bool IsBrandValid(uint oemId)
        {
            return oemId != 0;
        }

        public SystemValidationResponse IsSystemValid(List<X1TopoDevice> x1Devices)
        {
            return x1Devices != null && x1Devices.Count > 0
                ? SystemValidationResponse.Valid
                : SystemValidationResponse.TargetSystemNotCompatible;
        }

        public string WebUpdateUri()
        {
            // No brand-specific update address; the update server's address applies.
            return ServerSettings.UpdateServerUrl;
        }

        public bool IsSeatPresetUpdateEnabled()
        {
            return true;
        }

        public bool IsGeneric()
        {
            // The standard line has seat presets, which a generic process does not show.
            return false;
        }
    }
}
