/*
 * Holds the name and password of an online cloud login, with the user's id.
 */
using Jalvetia.Econ.Cloud.Models.Response;

namespace Jalvetia.Econ.Cloud.Models.Request.Body
{
    public class CloudUserLogin : ICloudLogin
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
