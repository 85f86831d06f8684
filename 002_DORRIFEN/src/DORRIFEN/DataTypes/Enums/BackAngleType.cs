namespace DORRIFEN.DataTypes.Enums
{
    /// <summary>
    /// How the seat's back angle is configured: the standard way, or the legacy way in which the
    /// back angle parameters are not patched
    /// </summary>
    public enum BackAngleType
    {
        Standard,
        Legacy
    }
}
