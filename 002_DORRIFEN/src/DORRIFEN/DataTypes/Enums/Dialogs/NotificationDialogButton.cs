namespace DORRIFEN.DataTypes.Enums.Dialogs
{
    /// <summary>
    /// Buttons shown by the notification dialog.
    /// </summary>
    public enum NotificationDialogButton
    {
        None,
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel
    }
}
