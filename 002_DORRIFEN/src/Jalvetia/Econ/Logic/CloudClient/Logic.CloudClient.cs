/*
 * Declares two data-contract payloads: SystemInfo carries six string fields and ChairInfo one.
 * Each field is serialized under the fixed lowercase-initial name and position given in its
 * DataMember attribute.
 */
namespace Jalvetia.Econ.Logic.CloudClient
{
    using System.Runtime.Serialization;

    #region HELPER CLASS
    [DataContract]
    public class SystemInfo
    {
        /// <summary>
        /// IsRequired makes a data-contract deserializer fail when this name is missing from the
        /// input, and Order fixes the position at which each member is written.
        /// </summary>
        [DataMember(Name = "systemName", Order = 0, IsRequired = true)]
        public string SystemName { get; set; }
        [DataMember(Name = "oemInfo", Order = 1, IsRequired = true)]
        public string OemInfo { get; set; }
        [DataMember(Name = "model", Order = 2, IsRequired = true)]
        public string Model { get; set; }
        [DataMember(Name = "swVersion", Order = 3, IsRequired = true)]
        public string SwVersion { get; set; }
        [DataMember(Name = "hwVersion", Order = 4, IsRequired = true)]
        public string HwVersion { get; set; }
        [DataMember(Name = "serialNumber", Order = 5, IsRequired = true)]
        public string SerialNumber { get; set; }
    }
    [DataContract]
    public class ChairInfo
    {
        [DataMember(Name = "chairSerialNumber", Order = 0, IsRequired = true)]
        public string ChairSerialNumber { get; set; }
    }
    #endregion
}
