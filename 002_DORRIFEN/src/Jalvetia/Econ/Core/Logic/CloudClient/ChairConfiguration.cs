/*
 * Data contract for uploading one chair's configuration: serial number, file name and raw file
 * bytes, all required, serialized after the members inherited from UserDetails.
 */
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    [DataContract]
    public class ChairConfiguration : UserDetails
    {
        [DataMember(Name = "chairSeriaNumber", Order = 2, IsRequired = true)]
        public string ChairSeriaNumber { get; set; }

        [DataMember(Name = "configurationFileName", Order = 3, IsRequired = true)]
        public string ConfigurationFileName { get; set; }

        [DataMember(Name = "configuration", Order = 4, IsRequired = true)]
        public byte[] Configuration { get; set; }
    }
}
