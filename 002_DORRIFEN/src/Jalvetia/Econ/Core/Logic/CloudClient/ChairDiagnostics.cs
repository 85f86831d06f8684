/*
 * Data contract for an error-log upload: chair information, an array of system details and an
 * array of errors, all required, following the members inherited from UserDetails.
 */
using System.Runtime.Serialization;

using Jalvetia.Econ.Logic.CloudClient;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    [DataContract]
    public class ChairDiagnostics : UserDetails
    {
        [DataMember(Name = "chairInfo", Order = 2, IsRequired = true)]
        public ChairInfo ChairInformations { get; set; }

        [DataMember(Name = "systemDetail", Order = 3, IsRequired = true)]
        public SystemInfo[] SystemDetails { get; set; }

        [DataMember(Name = "errorLog", Order = 4, IsRequired = true)]
        public Error[] ErrorLog { get; set; }
    }
}
