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
        CertificateError,

        /// <summary>
        /// The remote party's certificate could not be verified (the channel is not reused)
        /// </summary>
        CertificateNotVerified,

        /// <summary>
        /// The remote user declined the session
        /// </summary>
        RejectedByUser,

        // The same values under the names other callers use.
        Success = Ok,
        ERROR_OK = Ok,
        InvalidChannelIdOrSecret = WrongChannelOrKey,
        EnvironmentError = WrongChannelOrKey,
        UserDuplicate = SameUser,
        NotAllowed = SameUser,
        PinIncorrect = AuthenticationFailed,
        WRONG_PASSWORD = AuthenticationFailed,
        ConnectionRefused = ConnectFailed,
        TooSlow = BadConnection,
        ConnectionTooSlow = BadConnection,
        ERROR_UNKNOWN = Exception,
        UserAbort = UserCancel,
        CANCEL_BY_USER = UserCancel,
        CERT_ERROR = CertificateError,
        ServerCertificateError = CertificateError,
        UniversalError = CertificateError,
        CERT_NOT_VERIFIED = CertificateNotVerified,
        REJECTED_BY_USER = RejectedByUser
    }
}
