namespace Jalvetia.Econ.Cloud.Models.Response
{
    /// <summary>
    /// A stored user and the PIN given to log him in without the cloud.
    /// </summary>
    public interface IOfflineLogin
    {
        int Id { get; set; }
        string Pin { get; set; }
    }
}
