namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Reason of an access level changed event.
    /// </summary>
    public enum AccessLevelChangedEnum
    {
        AccessLevelNotChanged,
        CurrentAccessLevelChanged,
        AllAccessLevelsChanged
    }
}
