namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Input command from the clock setting control.
    /// </summary>
    public enum ClockSettingControlCommandTyps
    {
        Empty
    }
}
