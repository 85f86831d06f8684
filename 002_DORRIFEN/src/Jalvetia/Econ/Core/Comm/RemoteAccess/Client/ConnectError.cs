namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    /// <summary>
    /// Outcome of a remote connect attempt; Ok is the first member and thus the default value 0.
    /// </summary>
    public enum ConnectError
    {
        Ok,
        WrongChannelOrKey,
        ProtocolError,
        SameUser,
        AuthenticationFailed,
        ConnectFailed,
        BadConnection,
        Exception,
        UserCancel,
        CertificateError
    }
}
