/*
 * Wraps the Prism dialog service with typed entry points for the disclaimer, remote-connection,
 * settings-style and notification dialogs, turning enum keys and messages into Prism
 * `DialogParameters` and converting button results into booleans. The many
 * `ShowNotificationDialog` and `ShowNotification` overloads all feed the two dictionary-based
 * versions. Those versions first close any open Information notification, then show a new
 * "NotificationDialog" on the UI thread through the application dispatcher.
 * `ShowNotificationDialog` opens it modally with the caller's callback, and `ShowNotification`
 * opens it without blocking and ignores its result. `CloseNotification` does not touch windows
 * itself; it publishes an event for subscribers to act on.
 */
namespace DORRIFEN.Dialogs
{
    using System;       
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;   
    using DataTypes.Enums.Dialogs;       
    using DataTypes.Events.Notification;
    using DORRIFEN.Logic;
    using DORRIFEN.ViewModels.Notification;
    using Views.Fullscreen.Settings;
    using Views.Fullscreen.Cloud;

    /// <summary>
    /// Notification dialog service.
    /// </summary>
    public class NotificationDialogService : INotificationDialogService
    {
        /// <summary>
        /// Shows a disclaimer dialog.
        /// </summary>        
        /// <param name="confirmable">if set to <c>true</c>,  shows the disclaimer dialog with option to accept; otherwise, shows only for information.</param>
        /// <returns>True, if accepted..</returns>
        public bool ShowDisclaimerDialog(bool confirmable)
        {
            // The result starts as No, so if `App.DialogService` is null (nothing is shown) or the
            // dialog closes with any unmapped button, the method returns false.
            var dialogServiceResult = System.Windows.MessageBoxResult.No;

            // The parameter string is parsed by Prism into key "Confirmation" with the text of the
            // bool, e.g. "True". The ternary chain maps Yes, OK and Cancel one to one and every
            // other `ButtonResult` to No.
            App.DialogService?.ShowDialog(
                "DisclaimerDialogView",
                new Prism.Services.Dialogs.DialogParameters($"Confirmation={confirmable}"),
                r => dialogServiceResult = r.Result == Prism.Services.Dialogs.ButtonResult.Yes ? System.Windows.MessageBoxResult.Yes :
                                             r.Result == Prism.Services.Dialogs.ButtonResult.OK ? System.Windows.MessageBoxResult.OK :
                                             r.Result == Prism.Services.Dialogs.ButtonResult.Cancel ? System.Windows.MessageBoxResult.Cancel : System.Windows.MessageBoxResult.No);

            // Only Yes counts as acceptance here; a dialog closed with OK still returns false.
            return dialogServiceResult == System.Windows.MessageBoxResult.Yes;
        }

        /// <summary>
        /// Shows the remote connection dialog.
        /// </summary>
        /// <param name="channelName">The channel.</param>
        /// <param name="sharedSecret">The shared secret.</param>
        /// <returns>True, if user accepted, else False.</returns>
        public bool ShowRemoteConnectionDialog(out string channelName, out string sharedSecret)
        {
            // Both inputs start empty, so the out parameters are empty strings whenever the dialog
            // is cancelled or no dialog service exists.
            var inputChannelName = string.Empty;
            var inputSharedSecret = string.Empty;

            var dialogServiceResult = MessageBoxResult.No;

            // The dialog is pre-filled with the remote channel currently stored in the application
            // settings.
            App.DialogService?.ShowDialog(
                     "RemoteConnectionDialogView",
                    new Prism.Services.Dialogs.DialogParameters($"ChannelId={ApplicationStettingsProvider.ApplicationSettings.RemoteChannel}"),
                    r =>
                    {
                        // The entered values are read from the result parameters only on OK; any
                        // other button leaves both strings empty.
                        if (r.Result == Prism.Services.Dialogs.ButtonResult.OK)
                        {
                            inputChannelName = r.Parameters.GetValue<string>("ChannelId");
                            inputSharedSecret = r.Parameters.GetValue<string>("SharedSecret");
                        }

                        // This is the same mapping as the disclaimer dialog, but here acceptance
                        // is judged by OK rather than Yes.
                        dialogServiceResult = r.Result == Prism.Services.Dialogs.ButtonResult.Yes ? MessageBoxResult.Yes :
                                     r.Result == Prism.Services.Dialogs.ButtonResult.OK ? MessageBoxResult.OK :
                                     r.Result == Prism.Services.Dialogs.ButtonResult.Cancel ? MessageBoxResult.Cancel : MessageBoxResult.No;
                    });

            // Out parameters cannot be assigned inside the lambda, so the callback writes to
            // locals that are copied out after the dialog call returns.
            channelName = inputChannelName;
            sharedSecret = inputSharedSecret;

            return dialogServiceResult == MessageBoxResult.OK;
        }

        /// <summary>
        /// Shows the web update dialog.
        /// </summary>
        public void ShowWebUpdateDialog()
        {
            var dialogParameters = new Prism.Services.Dialogs.DialogParameters();
            // The key is the enum member's name as a string, and the value is the view type
            // itself, which "BaseDialogView" receives to decide what to display.
            dialogParameters.Add(NotificationDialogParameter.DisplayingView.ToString(), typeof(WebUpdateView));
            dialogParameters.Add("NotificationDialogButton", NotificationDialogButton.Ok);

            App.DialogService?.ShowDialog("BaseDialogView", dialogParameters, result => { });
        }

        /// <summary>
        /// Shows the user details dialog.
        /// </summary>
        public void ShowUserDetailsDialog()
        {
            var dialogParameters = new Prism.Services.Dialogs.DialogParameters();
            dialogParameters.Add(NotificationDialogParameter.DisplayingView.ToString(), typeof(UserDetailsView));
            dialogParameters.Add("NotificationDialogButton", NotificationDialogButton.Ok);

            // Unlike the web update and system clock dialogs, this one asks Prism for the window
            // registered under the name "NotificationDialogWindow" instead of the default dialog
            // window.
            App.DialogService?.ShowDialog("BaseDialogView", dialogParameters, result => { }, windowName: "NotificationDialogWindow");
        }

        /// <summary>
        /// Shows the system clock dialog.
        /// </summary>
        public void ShowSystemClockDialog()
        {
            var dialogParameters = new Prism.Services.Dialogs.DialogParameters();
            dialogParameters.Add(NotificationDialogParameter.DisplayingView.ToString(), typeof(SystemClockSettingsView));
            dialogParameters.Add("NotificationDialogButton", NotificationDialogButton.Ok);

            App.DialogService?.ShowDialog(
                "BaseDialogView",
                dialogParameters,
                result => { });
        }

        /// <summary>
        /// Shows notification dialog.
        /// </summary>
        /// <param name="type">Notification type</param>
        /// <param name="message">Notification message</param>
        /// <param name="buttons">Notification buttons</param>
        /// <param name="callBack">Callback action result</param>
        public void ShowNotificationDialog(NotificationType type, string message, NotificationDialogButton buttons, Action<Prism.Services.Dialogs.IDialogResult> callBack)
        {
            // These overloads only wrap the message in a dictionary under the Message key and
            // delegate to the dictionary-based overload, which does the actual work.
            var dialogParameters = new Dictionary<NotificationDialogParameter, object>
            {
                { NotificationDialogParameter.Message, message },
            };

            this.ShowNotificationDialog(type, dialogParameters, buttons, callBack);
        }

        /// <summary>
        /// Shows the notification dialog.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        /// <param name="buttons">The buttons.</param>
        public void ShowNotificationDialog(NotificationType type, string message, NotificationDialogButton buttons)
        {
            var dialogParameters = new Dictionary<NotificationDialogParameter, object>
            {
                { NotificationDialogParameter.Message, message },
            };

            // An empty callback is passed, so the caller learns nothing about which button closed
            // the dialog.
            this.ShowNotificationDialog(type, dialogParameters, buttons, result => { });
        }

        /// <summary>
        /// Shows the notification dialog.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        public void ShowNotificationDialog(NotificationType type, string message)
        {
            var dialogParameters = new Dictionary<NotificationDialogParameter, object>
            {
                { NotificationDialogParameter.Message, message },
            };

            // This overload fixes the buttons to Ok on top of the empty callback.
            this.ShowNotificationDialog(type, dialogParameters, NotificationDialogButton.Ok, result => { });
        }

        /// <summary>
        /// Shows the notification dialog.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="buttons">The buttons.</param>
        public void ShowNotificationDialog(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters, NotificationDialogButton buttons)
        {
            this.ShowNotificationDialog(type, parameters, buttons, result => { });
        }

        /// <summary>
        /// Shows the notification dialog.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="callBack">The call back.</param>
        public void ShowNotificationDialog(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters, NotificationDialogButton buttons, Action<Prism.Services.Dialogs.IDialogResult> callBack)
        {
            // Open Information notifications are closed before the new one appears, so
            // informational messages do not pile up behind a modal dialog.
            CloseNonRelevantNotification();

            var dialogParameters = new Prism.Services.Dialogs.DialogParameters();

            foreach (var parameter in parameters)
            {
                // Enum keys become their member names, e.g. `NotificationDialogParameter.Message`
                // becomes "Message", which is the string key the dialog reads.
                dialogParameters.Add(parameter.Key.ToString(), parameter.Value);
            }

            dialogParameters.Add("NotificationType", type);
            dialogParameters.Add("NotificationDialogButton", buttons);

            // If there is no application or dispatcher, nothing is shown and `callBack` is never
            // invoked.
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                // `Dispatcher.Invoke` is synchronous, so a caller on a background thread stays
                // blocked until the modal dialog closes and its callback has run.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    App.DialogService.ShowDialog("NotificationDialog", dialogParameters, callBack, windowName: "NotificationDialogWindow");
                });
            }
        }

        /// <summary>
        /// Shows the notification.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        public void ShowNotification(NotificationType type, string message)
        {
            var dialogParameters = new Dictionary<NotificationDialogParameter, object>
            {
                { NotificationDialogParameter.Message, message },
            };

            this.ShowNotification(type, dialogParameters);
        }

        /// <summary>
        /// Shows the notification.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="parameters">The parameters.</param>
        public void ShowNotification(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters)
        {
            // This path also clears Information notifications first, including any previously
            // shown by this same non-blocking method.
            CloseNonRelevantNotification();

            var dialogParameters = new Prism.Services.Dialogs.DialogParameters();

            foreach (var parameter in parameters)
            {
                dialogParameters.Add(parameter.Key.ToString(), parameter.Value);
            }

            dialogParameters.Add("NotificationType", type);
            // Non-blocking notifications always get the Ok button set; callers cannot choose other
            // buttons.
            dialogParameters.Add("NotificationDialogButton", NotificationDialogButton.Ok);

            // show notification on top app level
            Application.Current.Dispatcher.Invoke(() =>
            {
                // `Show` is modeless, so this returns right away and the dialog's result is
                // discarded.
                App.DialogService.Show("NotificationDialog", dialogParameters, result => { }, windowName: "NotificationDialogWindow");
            });
        }

        /// <summary>
        /// Closes the notification.
        /// </summary>
        public void CloseNotification()
        {
            // The payload is null. The service keeps no reference to open notifications, so
            // closing relies entirely on subscribers to `CloseNotificationEvent`.
            App.ResolveEventAggregator.GetEvent<CloseNotificationEvent>().Publish(null);
        }

        /// <summary>
        /// Closes non relevant notification.
        /// </summary>
        private static void CloseNonRelevantNotification()
        {
            // The scan runs on the dispatcher thread because `Application.Current.Windows` and
            // each window's `DataContext` belong to the UI thread.
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //close all information notifications
                    foreach (var window in Application.Current.Windows.OfType<NotificationDialogWindow>())
                    {
                        if (window.DataContext is NotificationDialogViewModel dialogViewModel)
                        {
                            // Only Information notifications are closed; other notification types
                            // stay open.
                            if (dialogViewModel.Type == NotificationType.Information)
                            {
                                // The dialog is closed through its view model rather than the
                                // window, so Prism's close handling runs and that dialog's
                                // callback receives `ButtonResult.None`.
                                dialogViewModel.RaiseRequestClose(new Prism.Services.Dialogs.DialogResult(Prism.Services.Dialogs.ButtonResult.None));
                            }
                        }
                    }
                });
            }
        }
    }
}
