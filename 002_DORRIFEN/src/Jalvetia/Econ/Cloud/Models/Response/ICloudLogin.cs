namespace Jalvetia.Econ.Cloud.Models.Response
{
    /// <summary>
    /// Online credentials of a cloud user.
    /// </summary>
    public interface ICloudLogin
    {
        int Id { get; set; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
