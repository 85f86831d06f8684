/*
 * Holds a notification dialog's type, image path and button choice, each readable and settable.
 */
using DORRIFEN.DataTypes.Enums.Dialogs;

namespace DORRIFEN.DataTypes.Interfaces.Dialogs
{
    public interface INotificationDialog
    {
        NotificationType Type { get; set; }
        string ImagePath { get; set; }
        NotificationDialogButton Buttons { get; set; }
    }
}
