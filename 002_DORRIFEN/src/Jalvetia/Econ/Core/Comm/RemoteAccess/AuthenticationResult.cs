namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// sameUser is a separate outcome from failed.
    /// </summary>
    public enum AuthenticationResult
    {
        successful,
        failed,
        sameUser,

        /// <summary>
        /// The remote user declined the session
        /// </summary>
        AuthenticationRejectedByUser,

        // The same value under the name other callers use.
        AuthenticationSuccessful = successful
    }
}
