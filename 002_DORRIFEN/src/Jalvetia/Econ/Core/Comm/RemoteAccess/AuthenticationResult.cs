namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// sameUser is a separate outcome from failed.
    /// </summary>
    public enum AuthenticationResult
    {
        successful,
        failed,
        sameUser
    }
}
