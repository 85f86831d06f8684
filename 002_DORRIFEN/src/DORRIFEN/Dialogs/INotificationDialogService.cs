/*
 * Declares the application's dialog entry points: a disclaimer, a remote connection prompt, web
 * update, user details and system clock dialogs, and a family of notification overloads. The
 * notification members take either one message string or a dictionary keyed by
 * NotificationDialogParameter. Some of them also take a Prism IDialogResult callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DORRIFEN.DataTypes.Enums.Dialogs;
using Prism.Services.Dialogs;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Interface for showing system dialogs
    /// </summary>
    public interface INotificationDialogService
    {
        /// <summary>
        /// Shows the disclaimer dialog.
        /// </summary>
        /// <returns>True, if user accepted the disclaimer, otherwise false.</returns>
        bool ShowDisclaimerDialog(bool confirmable);
        /// <summary>
        /// The out parameters must be assigned by any implementation, so callers always hold a
        /// channel name and shared secret after a normal return, whatever the bool result.
        /// </summary>
        bool ShowRemoteConnectionDialog(out string channelName, out string sharedSecret);
        void ShowWebUpdateDialog();
        void ShowUserDetailsDialog();
        void ShowSystemClockDialog();

        /// <summary>
        /// The callback receives Prism's IDialogResult, so callers read the chosen button from it
        /// rather than from a return value.
        /// </summary>
        void ShowNotificationDialog(NotificationType type, string message, NotificationDialogButton buttons, Action<IDialogResult> callBack);

        void ShowNotificationDialog(NotificationType type, string message, NotificationDialogButton buttons);

        void ShowNotificationDialog(NotificationType type, string message);

        /// <summary>
        /// The dictionary overloads pass several named values at once instead of one message
        /// string; keys are limited to NotificationDialogParameter members.
        /// </summary>
        void ShowNotificationDialog(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters, NotificationDialogButton buttons);
        void ShowNotificationDialog(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters, NotificationDialogButton buttons, Action<IDialogResult> callBack);

        void ShowNotification(NotificationType type, string message);
        void ShowNotification(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters);

        /// <summary>
        /// Pairs with the ShowNotification overloads, which return void and give the caller no
        /// handle to close a notification.
        /// </summary>
        void CloseNotification();
    }

}
