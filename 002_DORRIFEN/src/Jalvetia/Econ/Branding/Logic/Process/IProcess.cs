using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using jalvetia_ex1_branding_PB;

namespace Jalvetia.Econ.Branding.Logic.Process
{
    /// <summary>
    /// The brand rules of the product line the program works for
    /// </summary>
    public interface IProcess
    {
        void PreProcessBrandData(DeviceBranding deviceBranding);
        bool IsBrandValid(uint oemId);
        SystemValidationResponse IsSystemValid(List<X1TopoDevice> x1Devices);
        string WebUpdateUri();
        bool IsSeatPresetUpdateEnabled();
        bool IsGeneric();
    }
}
