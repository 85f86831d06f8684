/*
 * Holds the hardware identity of an X1 device as plain settable properties: ids, versions and
 * numbers as uint, and the manufacturing date, model and OEM texts as strings, without checks or
 * conversion.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Hardware version block of an X1 device
    /// </summary>
    public class X1HwVersionInfo
    {
        public uint DeviceTypeGuid { get; set; }

        public uint MajorVer { get; set; }

        public uint MinorVer { get; set; }

        public uint SerialNumber { get; set; }

        public uint EcnNumber { get; set; }

        public uint HwModifier { get; set; }

        public uint DeviceNameTextGuid { get; set; }

        public string ManufacturingDate { get; set; }

        public string ModelNumber { get; set; }

        public string OemInformation { get; set; }
    }
}
