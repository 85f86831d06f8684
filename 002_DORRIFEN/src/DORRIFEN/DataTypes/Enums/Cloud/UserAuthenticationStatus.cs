namespace DORRIFEN.DataTypes.Enums.Cloud
{
    /// <summary>
    /// Result of a cloud user authentication change.
    /// </summary>
    public enum UserAuthenticationStatus
    {
        Login,
        Logout,
        Error
    }
}
