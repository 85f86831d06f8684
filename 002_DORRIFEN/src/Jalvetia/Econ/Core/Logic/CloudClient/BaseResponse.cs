/*
 * Reply envelope with a required status code and message; other reply contracts extend it with
 * later-ordered members.
 */
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    [DataContract]
    public class BaseResponse
    {
        [DataMember(Name = "statusCode", Order = 0, IsRequired = true)]
        public string Status { get; set; }
        [DataMember(Name = "message", Order = 1, IsRequired = true)]
        public string Message { get; set; }
    }
}
