/*
 * Turns cloud authentication events into UI actions. The constructor subscribes to two
 * event-aggregator events. Authentication changes other than logout are handled by status code:
 * success can raise UsingFactoryNotAllowed or ApplicationExpired and then shows the user-details
 * dialog, while each listed failure code shows an error message. An expired offline access period
 * with no countdown left also shows an error. The public methods open the login fullscreen, open a
 * registration URL through the shell, and close the fullscreen by publishing an aggregator event.
 */
using DORRIFEN.DataTypes.Enums.Cloud;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events.Cloud;
using DORRIFEN.DataTypes.Interfaces.Composite;
using System;
using System.Diagnostics;
using Prism.Events;
using DORRIFEN.Dialogs;
using DORRIFEN.Extensions.Composite;
using DORRIFEN.Extensions.Events;
using DORRIFEN.Views.Fullscreen.Cloud;
using Jalvetia.Econ.Cloud;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using System.Globalization;

namespace DORRIFEN.Logic.CloudService
{
    public class UICloudService : IUICloudService
    {
        private readonly ICompositeService _compositeService;
        private readonly IEventAggregator _agregator;
        private readonly INotificationDialogService _notificationDialogService;

        /// <summary>
        /// Both events are raised only from OnUserAuthenticationChanged on a successful
        /// authentication, and handling continues after they fire.
        /// </summary>
        public event EventHandler UsingFactoryNotAllowed;
        public event EventHandler ApplicationExpired;

        public UICloudService(IEventAggregator eventAggregator, ICompositeService compositeService, INotificationDialogService notificationDialogService)
        {
            _compositeService = compositeService;
            _agregator = eventAggregator;
            _notificationDialogService = notificationDialogService;

            eventAggregator.GetEvent<UserAuthenticationChangedEvent>().Subscribe(OnUserAuthenticationChanged);
            eventAggregator.GetEvent<UserAccessPeriodChangedEvent>().Subscribe(OnUserAccessPeriodChanged);
        }

        #region Public methods

        public void ShowLogin()
        {
            _compositeService.ShowAsFullscreen<LoginView>("FullscreenRegion", false);
        }

        public void ShowRegistration(string registrationUrl)
        {
            try
            {
                // UseShellExecute must be true so the URL opens with the system's default handler
                // instead of being started as an executable. Failures are logged and rethrown.
                Process.Start(new ProcessStartInfo(registrationUrl) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                throw;
            }
        }

        public void ShowUserDetails()
        {
            // Closes the fullscreen view first, so the details dialog appears after the login view
            // has gone.
            Close();
            _notificationDialogService.ShowUserDetailsDialog();
        }

        public void ShowError(string message)
        {
            EconEnvironment.EconMessage(NotificationType.Error, message);

            EconLogger.Log.Error("Econ cloud error: " + message);
        }

        /// <summary>
        /// Raised through InvokeRequestClose, which derived classes can override.
        /// </summary>
        public event Action RequestClose;

        public void Close()
        {
            _agregator.PublishCloseFullscreen();
        }

        #endregion

        #region UserAuthenticationChangedEvent

        private void OnUserAuthenticationChanged(UserAuthenticationChangedEventArgs userAuthenticationChangedEventArgs)
        {
            // A logout produces no message and no log entry.
            if (userAuthenticationChangedEventArgs.AuthenticationStatus == UserAuthenticationStatus.Logout)
            {
                return;
            }

            switch (userAuthenticationChangedEventArgs.UserDetails.StatusCode)
            {
                case ResponseStatusCode.Success:
                    // In developer cloud mode, at least one access entry must reach developer
                    // level on a generic or Pride domain; otherwise UsingFactoryNotAllowed is
                    // raised.
                    if (EconConditional.IsCloudModeDeveloper)
                    {
                        bool correctAccessLevel = false;
                        foreach (CloudUserAccess access in userAuthenticationChangedEventArgs.UserDetails.Access)
                        {
                            // The loop keeps going after a match; any single matching entry is
                            // enough to set the flag.
                            if ((access.IsGenericJalvetiaAccess() && access.AccessLevel >= EAccessLevel.EE_AL_DEVELOPER) ||
                                access.IsPrideDomain() && access.AccessLevel >= EAccessLevel.EE_AL_DEVELOPER)
                            {
                                correctAccessLevel = true;
                            }
                        }
                        if(!correctAccessLevel)
                        {
                            UsingFactoryNotAllowed?.Invoke(this, EventArgs.Empty);
                        }
                    }

                    if(EconEnvironment.IsEconExpirationDateExpired)
                    {
                        ApplicationExpired?.Invoke(this, EventArgs.Empty);
                    }

                    // For user Id 999999 the details dialog is skipped, but the checks above still
                    // run.
                    if (userAuthenticationChangedEventArgs.UserDetails.Id != 999999)
                    ShowUserDetails();
                    break;
                // NotLoggedIn and InvalidCredentials both show the same invalid-login message.
                case ResponseStatusCode.NotLoggedIn:
                    ShowError(AppResources.Msg_LoginInvalid);
                    break;
                case ResponseStatusCode.InvalidCredentials:
                    ShowError(AppResources.Msg_LoginInvalid);
                    break;
                case ResponseStatusCode.NoFreeSlot:
                    // Only this case closes the fullscreen before showing the error.
                    Close();
                    ShowError(AppResources.Msg_CloudNoFreeSlot);
                    break;
                case ResponseStatusCode.UserLicenseExpired:
                    ShowError(AppResources.Msg_CloudPassExpired);
                    break;
                case ResponseStatusCode.InvalidJson:
                    ShowError("Invalid JSON " + Environment.NewLine + AppResources.Msg_LoginInvalid);
                    break;
                case ResponseStatusCode.GeneralFailure:
                    ShowError("General failure " + Environment.NewLine + AppResources.Msg_LoginInvalid);
                    break;
                case ResponseStatusCode.UserInactive:
                    ShowError("User inactive " + Environment.NewLine + AppResources.Msg_LoginInvalid);
                    break;
                // These three codes share one message. Codes not listed here show nothing, but
                // they are still logged as errors below.
                case ResponseStatusCode.InternalFailure:
                case ResponseStatusCode.DeviceDoesNotExist:
                case ResponseStatusCode.DeviceNameAlreadyExists:
                    ShowError("Internal failure " + Environment.NewLine + AppResources.Msg_LoginInvalid);
                    break;
            }

            // The log level follows the status: Debug for success, Error for every other code,
            // including ones with no message shown.
            if (userAuthenticationChangedEventArgs.UserDetails.StatusCode == ResponseStatusCode.Success)
            {
                EconLogger.Log.Debug(string.Format(CultureInfo.InvariantCulture, "Econ cloud authentication successful. UserDetails StatusCode: {0}", userAuthenticationChangedEventArgs.UserDetails.StatusCode));
            }
            else
            {
                EconLogger.Log.Error(string.Format(CultureInfo.InvariantCulture, "Econ cloud authentication error. UserDetails StatusCode: {0}", userAuthenticationChangedEventArgs.UserDetails.StatusCode));
            }
        }

        #endregion

        private void OnUserAccessPeriodChanged(UserAccessPeriodChangedEventArgs accessPeriodChangedEventArgs)
        {
            // Both conditions are required; an expired period with countdown time still remaining
            // shows nothing.
            if (accessPeriodChangedEventArgs.IsAccessPeriodExpired && accessPeriodChangedEventArgs.CountDownTimeout == TimeSpan.Zero)
            {
                ShowError("Offline period has expired!");
            }
        }

        protected virtual void InvokeRequestClose()
        {
            RequestClose?.Invoke();
        }
    }
}
