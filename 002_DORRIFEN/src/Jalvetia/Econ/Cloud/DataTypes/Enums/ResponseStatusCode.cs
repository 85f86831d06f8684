namespace Jalvetia.Econ.Cloud.DataTypes.Enums
{
    /// <summary>
    /// Status of a cloud answer. Success is the default value, so a response built in the program
    /// without a status counts as a success; Ok is the same value under the name the legacy
    /// callers use.
    /// </summary>
    public enum ResponseStatusCode
    {
        Success = 0,
        Ok = Success,
        Undefined,
        Error,
        Unauthorized,
        NotLoggedIn,
        InvalidCredentials,
        InvalidJson,
        InternalFailure,
        GeneralFailure,
        UserInactive,
        UserLicenseExpired,
        NoFreeSlot,
        DeviceDoesNotExist,
        DeviceNameAlreadyExists,
        ServerStorageDeviceError,
        Revoked
    }
}
