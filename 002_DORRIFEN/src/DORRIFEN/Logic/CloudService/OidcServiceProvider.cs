/*
 * Signs a user in to the cloud over OIDC, then registers this machine and fetches the user's
 * feature access. Login stops the cloud provider's timer and runs OidcLogin, which does a
 * signature check, authorization, a user-details request and ReplaceFeatureAccess. It then calls
 * RegisterDevice and stores the offline login record only when both login and registration
 * succeed. Finally it pushes the outcome back into the cloud provider and restarts the timer. The
 * constructor subscribes to the client service's login started and finished events. While a login
 * runs, a cancel prompt is shown on the UI dispatcher, and it is closed when the login finishes.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Utilities.Authenticode;
using Jalvetia.Econ.Cloud;
using Jalvetia.Econ.Cloud.DataTypes;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Cloud.Services;
using Jalvetia.Econ.Cloud.Services.OidcClientService;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using Prism.Services.Dialogs;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.Request;
using System;
using System.Threading;

namespace DORRIFEN.Logic.CloudService
{
    public class OidcServiceProvider : IOidcServiceProvider, IBaseCloudServiceProvider
    {
        private readonly IOidcClientService _oidcClientService;
        private readonly ICloudServiceProvider _cloudServiceProvider;
        private readonly INotificationDialogService _notificationDialogService;

        public OidcServiceProvider(IOidcClientService oidcClientService, ICloudServiceProvider cloudServiceProvider, INotificationDialogService notificationDialogService)
        {
            _oidcClientService = oidcClientService;
            _cloudServiceProvider = cloudServiceProvider;
            _notificationDialogService = notificationDialogService;

            // These handlers run on whichever thread raises the events, which is why both of them
            // queue their UI work onto the application dispatcher.
            _oidcClientService.LoginStarted += OnLoginStarted;
            _oidcClientService.LoginFinished += OnLoginFinished;
        }

        private void OnLoginStarted(object sender, EventArgs e)
        {
            // The thread id is logged because this event can arrive off the UI thread; BeginInvoke
            // then queues the dialog and returns without waiting for it.
            EconLogger.Log.Trace($"Thread Id: {Thread.CurrentThread.ManagedThreadId}");
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
                    AppResources.Msg_Cancel_CloudLogin, NotificationDialogButton.Ok, result =>
                    {
                        // Pressing Ok stops the authorization service, which ends the pending
                        // login; any other result leaves the login running.
                        if (result.Result == ButtonResult.OK)
                        {
                            _oidcClientService.StopOidcAuthorizationService();
                        }
                    });
            }));
        }

        private void OnLoginFinished(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Closes the open notification, which during a login is the cancel prompt shown by
                // OnLoginStarted.
                _notificationDialogService.CloseNotification();
            }));
        }

        /// <summary>
        /// The result reflects only the login, not the device registration. For example, if login
        /// succeeds but RegisterDevice returns DeviceNameAlreadyExists, StatusCode is overwritten
        /// with that code and access drops to default. The timer is still configured with true, and
        /// the method returns true.
        /// </summary>
        public async Task<bool> Login()
        {
            // The timer stays stopped for the whole login and is configured again at the end with
            // ConfigureTimer(canLogin).
            _cloudServiceProvider.StopTimer();
            
            var userDetails = await OidcLogin();
            bool canLogin = userDetails.StatusCode == ResponseStatusCode.Success;
            bool canRegisterDevice = false;

            if (canLogin)
            {
                _cloudServiceProvider.CurrentUserDetails = userDetails;
                try
                {
                    // This replaces the login status with the registration status, so
                    // ConfigureUserDetails below sees the registration outcome. If RegisterDevice
                    // throws, the catch leaves canRegisterDevice false.
                    userDetails.StatusCode = await RegisterDevice();
                    canRegisterDevice = userDetails.StatusCode == ResponseStatusCode.Success;
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                    //Do not allow the login to continue if updating the device list fails unexpectedly
                }

                // The offline login record keyed by the user Id is written only when both the
                // login and the registration succeeded.
                if (canRegisterDevice)
                {
                    var loginUsers = new OfflineLogin { Id = userDetails.Id };
                    _oidcClientService.UpdateUserStorage(loginUsers, userDetails);
                }
            }

            // Both calls receive canLogin; the registration outcome affects only the access-level
            // reset that follows.
            _cloudServiceProvider.SetDeviceRegistrationStatus(canLogin);
            _cloudServiceProvider.ConfigureUserDetails(userDetails, canLogin);
            if (!canRegisterDevice)
            {
                // Any failure, whether in login, registration or an exception from registration,
                // resets the access level to default.
                _cloudServiceProvider.SetAccessLevelToDefault();
            }

            await _cloudServiceProvider.ConfigureTimer(canLogin);

            return canLogin;
        }
        
        /// <summary>
        /// Builds the registration request from MachineInfo values with Hardware fixed to "PC". If
        /// the client returns a null response, DeviceNameAlreadyExists is returned. Exceptions are
        /// logged and rethrown to the caller.
        /// </summary>
        public async Task<ResponseStatusCode> RegisterDevice()
        {
            var statusCode = ResponseStatusCode.DeviceNameAlreadyExists;
            var request = new RegisterProgrammingDeviceRequest
            {
                Hardware = "PC",
                OperatingSystem = MachineInfo.GetOs(),
                UniversallyUniqueIdentifier = MachineInfo.DeviceUuid(),
                Name = MachineInfo.GetMachineName(),
                AppVersion = EconEnvironment.GetVersionsInfo
            };

            try
            {
                var response = await _oidcClientService.RegisterProgrammingDevice(request);
                if (response != null)
                {
                    statusCode = response.StatusCode;
                    // A non-success code is logged but still returned, so the caller decides what
                    // it means.
                    if (response.StatusCode != ResponseStatusCode.Success)
                    {
                        EconLogger.Log.Warn($"Register programming device status code: {response.StatusCode}");
                    }
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                throw;
            }

            return statusCode;
        }

        /// <summary>
        /// There are three outcomes. A failed signature check shows an error and yields
        /// InternalFailure. A failed authorization yields a response carrying its status and
        /// message. A successful authorization yields the user details, or InternalFailure when
        /// none come back, passed through ReplaceFeatureAccess on success.
        /// </summary>
        private async Task<UserDetailsResponse> OidcLogin()
        {
            UserDetailsResponse userDetails;

            if (!HasEconSignature())
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Exe_Signature_Check_Fail);

                userDetails = new UserDetailsResponse
                {
                    StatusCode = ResponseStatusCode.InternalFailure,
                };
            }
            else
            {
                var authResponse = await _oidcClientService.GetAuthorization();
                if (authResponse.StatusCode == ResponseStatusCode.Success)
                {
                    userDetails = await _oidcClientService.GetUserDetails() ?? new UserDetailsResponse { StatusCode = ResponseStatusCode.InternalFailure };
                    // The feature lookup runs only for successful user details; any other status
                    // is returned unchanged.
                    if (userDetails != null && userDetails.StatusCode == ResponseStatusCode.Success)
                    {
                       userDetails = await ReplaceFeatureAccess(userDetails);
                    }
                }
                else
                {
                    userDetails = new UserDetailsResponse
                    {
                        StatusCode = authResponse.StatusCode,
                        Message = authResponse.Message
                    };
                }
            }

            return userDetails;
        }

        public bool HasEconSignature()
        {
            // The Authenticode check is skipped entirely when signing is disabled.
            return EconConditional.IsSigningDisabled || AuthenticodeTools.EconSignatureCheck(true);
        }

        /// <summary>
        /// Runs only when the user has exactly one access entry and FindAccess(3u) finds one. It
        /// builds a resource path from that entry, for example "/pro?domainCode=A1" for a
        /// user-level entry with FeatureAccessResource.None and DomainCode "A1". It then stores the
        /// fetched feature access in that entry. In every other case, the original details are
        /// replaced by an InvalidJson response.
        /// </summary>
        private async Task<UserDetailsResponse> ReplaceFeatureAccess(UserDetailsResponse userDetails)
        {
            var access = userDetails?.FindAccess(3u);
            // With zero or several access entries, this falls through to the InvalidJson response
            // even if FindAccess found a match.
            if (userDetails?.Access.Count == 1 &&
                access != null)
            {
                var index = userDetails.Access.IndexOf(access);
                var accessResource = "/";
                if (access.AccessLevel == EAccessLevel.EE_AL_USER && access.FeatureAccessResource == FeatureAccessResource.None) {
                    accessResource = $"{accessResource}pro?domainCode={access.DomainCode}";
                    // A missing expiration is set to now plus RevalidatePeriod seconds plus one
                    // day; a period of 3600 gives 25 hours from now. This change is kept on the
                    // entry even if the feature request below fails.
                    if (access.LicenseExpiration == null) {
                        access.LicenseExpiration = DateTime.Now + TimeSpan.FromSeconds(access.RevalidatePeriod) + TimeSpan.FromDays(1);
                    }
                } else {
                    // Other entries use the enum name in lower case as the path segment, followed
                    // by the same domainCode query.
                    accessResource = $"{accessResource}{access.FeatureAccessResource.ToString().ToLower()}{"?domainCode="}{access.DomainCode}";
                }
                
                var featuresResponse = await _oidcClientService.GetFeatures(accessResource);
                if (featuresResponse != null && featuresResponse.StatusCode == ResponseStatusCode.Success)
                {
                    // The entry is written back by index into the same Access list, so the
                    // returned object is the caller's userDetails with its feature access
                    // replaced.
                    userDetails.Access[index].FeatureAccess = featuresResponse.FeatureAccess;
                    return userDetails;
                }
            }
            
            // This is reached when the access checks fail or when the feature request returns null
            // or a non-success code.
            EconLogger.Log.Warn($"No valid domain code or license type");

            return new UserDetailsResponse
            {
                StatusCode = ResponseStatusCode.InvalidJson,
                Message = "No valid domain code or license type"
            };
        }
    }
}
