using System.Text.Json.Serialization;
using Jalvetia.Econ.Cloud.DataTypes.Enums;

namespace Jalvetia.Econ.Cloud.Models.Response
{
    /// <summary>
    /// Status and message of a cloud answer. The status must be present in an answer's JSON, so an
    /// answer without one does not read as a success.
    /// </summary>
    public class CloudResponse
    {
        [JsonRequired]
        public ResponseStatusCode StatusCode { get; set; }

        public string Message { get; set; }
    }
}
