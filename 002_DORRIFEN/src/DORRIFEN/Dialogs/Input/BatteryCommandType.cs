namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Input command from battery control
    /// </summary>
    public enum BatteryCommandType
    {
        /// <summary>
        /// No action
        /// </summary>
        DoNothing,

        /// <summary>
        /// Set/Reset root counter value
        /// </summary>
        SetReset
    }
}
