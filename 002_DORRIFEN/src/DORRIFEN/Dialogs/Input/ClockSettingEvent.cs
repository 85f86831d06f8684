namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Reports the clock-setting command the user chose.
    /// </summary>
    public delegate void ClockSettingEvent(ClockSettingControlCommandTyps settingType);
}
