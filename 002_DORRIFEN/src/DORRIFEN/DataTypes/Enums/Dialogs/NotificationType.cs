namespace DORRIFEN.DataTypes.Enums.Dialogs
{
    /// <summary>
    /// Kind of a notification; chooses the icon of the notification dialog.
    /// </summary>
    public enum NotificationType
    {
        None,
        Information,
        Confirmation,
        Warning,
        Error,
        Trace
    }
}
