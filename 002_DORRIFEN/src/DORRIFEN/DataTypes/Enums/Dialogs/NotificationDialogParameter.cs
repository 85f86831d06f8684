namespace DORRIFEN.DataTypes.Enums.Dialogs
{
    /// <summary>
    /// Keys of the dialog parameters passed to the notification and base dialogs (used by name).
    /// </summary>
    public enum NotificationDialogParameter
    {
        Title,
        Message,
        ImagePath,
        DisplayingView
    }
}
