using Jalvetia.Econ.Cloud.Models.Response;

namespace Jalvetia.Econ.Cloud.Models.DataStorage
{
    /// <summary>
    /// Logs a stored user in without the cloud. The PIN is checked against the salted hash that
    /// the user's offline record keeps (OfflineUserDetails.CheckPin).
    /// </summary>
    public class OfflineLogin : IOfflineLogin
    {
        public int Id { get; set; }
        public string Pin { get; set; }
    }
}
