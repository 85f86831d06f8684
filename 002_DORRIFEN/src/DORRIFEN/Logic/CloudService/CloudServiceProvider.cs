/*
 * Manages the cloud user session: online login through the cloud service, offline login from
 * stored details, and a no-login fallback user. Each path publishes a Login event through Prism
 * and hands per-domain access levels to the brand access-level service. A one-second countdown
 * timer measures the user's revalidation period from LastOnlineLogin and checks offline time and a
 * stored subscription end date. When the period runs out it calls LogOut on the access-level
 * service. Timestamps, time shift and subscription end sit encrypted in settings so a restart or a
 * clock set back can be noticed. The remaining methods send diagnostics, configuration files and
 * connection-log data using the stored user name and password.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Jalvetia.Econ.Branding;
using Jalvetia.Econ.Cloud.DataTypes;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Request;
using Jalvetia.Econ.Cloud.Models.Request.Body;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Cloud.Services;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Logic.CloudClient;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using jalvetia.x1menutree.v00;
using DORRIFEN.DataTypes.Enums.Cloud;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.DataTypes.Events.Branding;
using DORRIFEN.DataTypes.Events.Cloud;
using DORRIFEN.Dialogs;
using DORRIFEN.Extensions.Events;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Utilities;
using DORRIFEN.Utilities.Authenticode;
using DORRIFEN.Utilities.Security;
using Prism.Events;

namespace DORRIFEN.Logic.CloudService
{
    /// <summary>
    /// Every login path ends in ConfigureUserDetails and then ConfigureTimer. The timer, the
    /// current brand and the cached logins are instance state shared by all methods, so the order
    /// of those two calls decides whether credentials are applied before the countdown starts.
    /// </summary>
    public class CloudServiceProvider : ICloudServiceProvider, IBaseCloudServiceProvider
    {
        #region Constants

        /// <summary>
        /// Used for the synthetic no-login user in UserLogin. ConfigureUserCredentials also uses it
        /// for any access entry whose IsValid() is false, and the LogOut trace reports it as the
        /// level access falls back to.
        /// </summary>
        public const EAccessLevel DefaultAccessLevel = EAccessLevel.EE_AL_USER;

        /// <summary>
        /// Id of the synthetic user built in UserLogin. The offline branch of UserLogin looks up
        /// stored details under this same Id, so a no-login session saved while online can be
        /// reused offline.
        /// </summary>
        public const int NoLoginUserId = 999999;

        #endregion

        #region Private Fields

        /// <summary>
        /// Separate client for user-data lookups, connection-log calls, configuration upload and
        /// diagnostics. Login, registration and feature queries go through _cloudService instead.
        /// </summary>
        private readonly CloudServiceClient _prideClient;

        private readonly INotificationDialogService _notificationDialogService;
        private readonly IBrandAccessLevelService _brandAccessLevelService;
        private readonly ICloudService _cloudService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Ticks every 1000 ms once started; each tick runs CountDownTimerElapsed. Enabled is
        /// toggled together with Start/Stop, and CountDownTimerIsRunning reads it.
        /// </summary>
        private readonly System.Timers.Timer _countDownTimer;
        private readonly SimpleAES _encryptor;

        /// <summary>
        /// Stays 0 until the first accepted BrandChanged event. While it is 0,
        /// CurrentUserAuthenticationPeriod falls back to the first access entry instead of a brand
        /// lookup.
        /// </summary>
        private uint _currentBrandId;
        /// <summary>
        /// Set when the stored subscription end lies before the shifted current time. While true,
        /// each tick skips the internet, offline-time and subscription checks. Only an
        /// authenticated ConfigureTimer call clears it.
        /// </summary>
        private bool _isExpired;

        /// <summary>
        /// In-memory copy of the last saved timestamp. GetRemainingCountdown compares it with the
        /// clock to detect time set back, and it is loaded lazily from settings if still default.
        /// </summary>
        private DateTime _lastTimeStamp;
        /// <summary>
        /// Starts as en-US and is switched to en-GB only in the catch of GetRemainingCountdown. A
        /// second failure after the switch returns 0 instead of granting a new period.
        /// </summary>
        private CultureInfo _parseCultureInfo;
        /// <summary>
        /// Seconds added to DateTime.Now for elapsed-time and subscription checks. It is reloaded
        /// from encrypted settings on each use and reset to 0 whenever credentials are configured.
        /// </summary>
        private int _timeShifted;

        /// <summary>
        /// Created only in cloud mode, so it is null otherwise. StartIdleService, StopIdleService,
        /// ConfigureTimer and LogOut all check for null before using it.
        /// </summary>
        private IdleServiceProvider _idleService;

        #endregion

        #region Public Properties

        public ICloudLogin CurrentUserCloudLogin { get; set; }
        public IOfflineLogin CurrentUserOfflineLogin { get; set; }

        /// <summary>
        /// Reads and writes go straight to _cloudService, so this provider and the cloud service
        /// always see the same user. Null means no user is logged in.
        /// </summary>
        public UserDetailsResponse CurrentUserDetails
        {
            get => _cloudService.CurrentUserDetails;
            set => _cloudService.CurrentUserDetails = value;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The encryptor is created before the timestamp and time-shift calls at the end, because
        /// those calls decrypt and encrypt settings. The stored user name, offline Id and PIN are
        /// loaded here so automatic login can use them later.
        /// </summary>
        public CloudServiceProvider(IEventAggregator eventAggregator,
            IBrandAccessLevelService brandAccessLevelService,
            ICloudService cloudService,
            INotificationDialogService notificationDialogService)
        {
            _cloudService = cloudService;
            _brandAccessLevelService = brandAccessLevelService;
            _eventAggregator = eventAggregator;
            _notificationDialogService = notificationDialogService;

            // Initial culture for the countdown's parse fallback; GetRemainingCountdown replaces
            // it with en-GB after its first exception.
            _parseCultureInfo = new CultureInfo("en-US");

            _prideClient = new CloudServiceClient();
            _encryptor = new SimpleAES();

            CurrentUserCloudLogin = new CloudUserLogin
                                    {
                                        Username = ConfUtils.LoadStringSetting("cloud.UserName", "")
                                    };

            // A missing setting leaves id at 0. ConfigureUserCredentials later fills the offline
            // Id from the user details while it is still 0.
            ConfUtils.LoadIntegerSetting("cloud.Id", out int id, 0);

            CurrentUserOfflineLogin = new OfflineLogin
                                      {
                                          Id = id,
                                          Pin = ConfUtils.LoadStringSetting("cloud.Pin", "")
                                      };

            // BrandChanged may refuse a brand the user has no domain for; in that case
            // _currentBrandId keeps its old value.
            eventAggregator.GetEvent<BrandChangedEvent>()
                           .Subscribe(BrandChanged);

            // The handler only acts on Logout status. ConfigureUserDetails publishes this same
            // event type with Login status, which the handler ignores.
            eventAggregator.GetEvent<UserAuthenticationChangedEvent>()
                .Subscribe(LogOut);

            // The timer is created disabled; only StartTimer, reached through ConfigureTimer with
            // an authenticated result, turns it on.
            _countDownTimer = new System.Timers.Timer(1000);
            _countDownTimer.Enabled = false;
            // System.Timers.Timer raises Elapsed on a pool thread every second whether or not the
            // previous handler has finished. The async lambda awaits CountDownTimerElapsed, which
            // itself awaits the internet check.
            _countDownTimer.Elapsed += async (sender,
                                                     e) => await CountDownTimerElapsed();

            // The idle service exists only in cloud mode. Its timeout clears the user and drops
            // access, and its warning only plays a sound and shows a message.
            if (EconConditional.IsCloudMode)
            {
                _idleService = new IdleServiceProvider(CloudServiceClientBase.IdleTimeout, CloudServiceClientBase.IdleWarningTimeout);
                _idleService.IdleTimeout += IdleServiceOnIdleTimeout;
                _idleService.IdleWarningTimeout += IdleServiceOnIdleWarningTimeout;
            }

            // On first run there is no stored timestamp, so "now" is saved to give
            // GetRemainingCountdown a value it can parse in the "dd.MM.yyyy HH:mm:ss" format.
            if (string.IsNullOrEmpty(GetLastTimeStamp()))
            {
                SaveTimeStamp(DateTime.Now);
            }

            // Loaded once at construction; CountDownTimerElapsed and GetRemainingCountdown reload
            // it on every tick.
            _timeShifted = GetTimeShift();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Reachability of the cloud host. It is the switch between online and offline handling in
        /// Login, UserLogin, ConfigureTimer and each timer tick.
        /// </summary>
        public async Task<bool> HasInternetConnection()
        {
            return await _cloudService.IsCloudHostServiceAccessibleAsync();
        }

        /// <summary>
        /// A new brand is accepted when no user is logged in, when the user already has an access
        /// entry with that domain code, or when AddNewDomain clones generic access for it. The null
        /// check is evaluated first, so AddNewDomain only runs with a non-null user. Otherwise the
        /// previous brand id is kept.
        /// </summary>
        private void BrandChanged(BrandChangedEventArgs brandChangedEventArgs)
        {
            EconLogger.Log.Trace($"Brand changed new ID: {brandChangedEventArgs.BrandId}");

            if (CurrentUserDetails == null ||
                CurrentUserDetails.Access.Any(show => show.DomainCode == brandChangedEventArgs.BrandId) ||
                AddNewDomain((uint)brandChangedEventArgs.BrandId))
            {
                _currentBrandId = brandChangedEventArgs.BrandId;
            }
        }

        /// <summary>
        /// Looks up the login URL for BrandingFactory.Type. If the URL map itself is null, the
        /// empty string is returned.
        /// </summary>
        public string LoginUrl
        {
            get
            {
                var url = string.Empty;
                if (CloudEnvironment.CloudLoginUrl != null)
                {
                    CloudEnvironment.CloudLoginUrl.TryGetValue(BrandingFactory.Type, out url);
                }

                return url;
            }
        }

        /// <summary>
        /// Fails early with an Error response and a user message when the executable signature
        /// check does not pass. Otherwise the service's user details are returned. For
        /// LegacyCloudService with an Ok response, the details are run through
        /// ReplaceFeatureAccess, which can turn them into a Revoked response.
        /// </summary>
        private async Task<UserDetailsResponse> CloudLogin(ICloudLogin cloudUserLogin)
        {
            UserDetailsResponse userDetailsResponse;
            if (HasEconSignature())
            {
                UserDetailsResponse userResponse = await _cloudService.GetUserDetails(cloudUserLogin);

                if (userResponse != null &&
                    userResponse.StatusCode == ResponseStatusCode.Ok &&
                    _cloudService is LegacyCloudService)
                {
                    // Replaces the domain-9 entry's features with those fetched from the cloud.
                    // Any other shape of access list comes back as a new Revoked response instead
                    // of the original.
                    userResponse = await ReplaceFeatureAccess(userResponse);
                }

                userDetailsResponse = userResponse;
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Exe_Signature_Check_Fail);

                userDetailsResponse = new UserDetailsResponse
                {
                    StatusCode = ResponseStatusCode.Error
                };
            }

            return userDetailsResponse;
        }

        /// <summary>
        /// Virtual, and returns true without checking when signing is disabled in this build
        /// configuration.
        /// </summary>
        public virtual bool HasEconSignature()
        {
            return EconConditional.IsSigningDisabled || AuthenticodeTools.EconSignatureCheck(true);
        }

        /// <summary>
        /// Reloads the stored user name, then attempts an offline login with the stored offline Id
        /// and PIN. A ServerStorageDeviceError from the stored details returns false before
        /// anything is published. Every other case goes to LoginOffline, which publishes a Login
        /// event even when it fails.
        /// </summary>
        public async Task<bool> CloudAutomaticLogin()
        {
            CurrentUserCloudLogin = new CloudUserLogin
                                    {
                                        Username = ConfUtils.LoadStringSetting("cloud.UserName", string.Empty)
                                    };

            var offlineDetails = _cloudService.GetUserDetailsOffline(CurrentUserOfflineLogin);

            if (offlineDetails != null && offlineDetails.StatusCode == ResponseStatusCode.ServerStorageDeviceError)
            {
                return false;
            }

            return await LoginOffline(CurrentUserOfflineLogin);
        }

        /// <summary>
        /// Logs in a synthetic user with Id NoLoginUserId and one unlimited access entry for the
        /// branding type's domain. Online, the entry gets cloud feature access through
        /// ReplaceFeatureAccess and is stored for later offline use. Offline, previously stored
        /// no-login details are reused if present. Failing that, a local feature table is built and
        /// the method returns true.
        /// </summary>
        public async Task<bool> UserLogin()
        {
            var noLoginAccess = new CloudUserAccess
            {
                AccessLevel = DefaultAccessLevel,
                DomainCode = (uint)BrandingFactory.Type,
                AccessLevelExpiration = DateTime.MaxValue,
                LicenseExpiration = DateTime.MaxValue,
                LicenseType = "Unlimited",
                RevalidatePeriod = 7776000
            };

            var userDetailsResponse = new UserDetailsResponse
            {
                Access = new List<CloudUserAccess> { noLoginAccess },
                FirstName = "-",
                LastOnlineLogin = DateTime.Now,
                Id = NoLoginUserId
            };

            var result = false;

            if (await HasInternetConnection())
            {
                // ReplaceFeatureAccess only keeps this object when its single entry has domain
                // code 9. If (uint)BrandingFactory.Type is another value, a Revoked response with
                // no access list replaces it and result below is false.
                userDetailsResponse = await ReplaceFeatureAccess(userDetailsResponse);
                CurrentUserDetails = userDetailsResponse;
                // The property pattern is false both for null and for any status other than Ok.
                result = userDetailsResponse is { StatusCode: ResponseStatusCode.Ok };
                // canLogin is true even when result is false, so ConfigureUserCredentials runs. It
                // logs an error if CurrentUserDetails has no access entries.
                ConfigureUserDetails(userDetailsResponse, true);

                if (result)
                {
                    var userLogin = new CloudUserLogin
                                    {
                                        Id = userDetailsResponse.Id,
                                        Password = string.Empty
                                    };

                    // Stored under NoLoginUserId with an empty password; this is the record the
                    // offline branch later reads back through GetUserDetailsOffline.
                    _cloudService.UpdateUserStorage(userLogin, userDetailsResponse);
                    SetDeviceRegistrationStatus(true);
                }

                // Starts the countdown on success and stops it (dropping access) on failure.
                await ConfigureTimer(result);
                userDetailsResponse = null;
            }
            else
            {
                // Offline path: a previously stored no-login record takes priority over building
                // access locally.
                var userLogin = new OfflineLogin { Id = NoLoginUserId };
                var offlineDetails = _cloudService.GetUserDetailsOffline(userLogin);

                if (offlineDetails.StatusCode == ResponseStatusCode.Ok)
                {
                    return await LoginOffline(userLogin);
                }

                var featureAccessResponse = new FeatureAccessResponse
                {
                    StatusCode = ResponseStatusCode.Ok,
                    FeatureAccess = new List<FeatureAccess>()
                };

                // Only these seven features get user-level read and write access in the locally
                // built table.
                var featureValues = new List<FeatureType>
                {
                    FeatureType.TiltTillity,
                    FeatureType.HeightControl,
                    FeatureType.WellnessControl,
                    FeatureType.HardwarePanelAndDisplay,
                    FeatureType.PowerSeatControl,
                    FeatureType.IHandValleyHmi,
                    FeatureType.HardwareWirelessHmi
                };

                // Iterates every FeatureType value, so any value not in the list above gets
                // service-level read and write access.
                foreach (var item in Enum.GetValues(typeof(FeatureType)).Cast<FeatureType>())
                {
                    var feature = new FeatureAccess
                    {
                        Feature = item
                    };

                    if (featureValues.Contains(item))
                    {
                        feature.ReadAccessLevel = EAccessLevel.EE_AL_USER;
                        feature.WriteAccessLevel = EAccessLevel.EE_AL_USER;
                    }
                    else
                    {
                        feature.ReadAccessLevel = EAccessLevel.EE_AL_SERVICE;
                        feature.WriteAccessLevel = EAccessLevel.EE_AL_SERVICE;
                    }

                    featureAccessResponse.FeatureAccess.Add(feature);
                }

                // Attaches the generated table to the single access entry created at the top of
                // the method.
                userDetailsResponse.Access[0].FeatureAccess = featureAccessResponse.FeatureAccess;

                CurrentUserDetails = userDetailsResponse;
                ConfigureUserDetails(userDetailsResponse, true);
                SetDeviceRegistrationStatus(true);
                // Offline, ConfigureTimer starts the timer only when
                // CurrentUserAuthenticationPeriod is above 0; that depends on which entry the
                // current brand id finds.
                await ConfigureTimer(true);

                userDetailsResponse = null;

                // The locally built offline login always reports success.
                return true;
            }

            return result;
        }

        /// <summary>
        /// Online-only login. The user details come from CloudLogin, then the device is registered,
        /// and the status of that registration decides whether credentials are stored. Without a
        /// connection it publishes an Error authentication event and returns false. The return
        /// value reflects only the CloudLogin status, not the registration.
        /// </summary>
        public async Task<bool> Login(ICloudLogin cloudUserLogin)
        {
            var result = false;

            if (await HasInternetConnection())
            {
                var userDetailsResponse = await CloudLogin(cloudUserLogin);
                result = userDetailsResponse is { StatusCode: ResponseStatusCode.Ok };

                var isUserAccountCreated = false;

                if (result)
                {
                    try
                    {
                        var userDetailsResponseRegister = userDetailsResponse;
                        // RegisterDevice rethrows its exceptions. They are caught here, so a
                        // failed registration leaves isUserAccountCreated false while login
                        // handling continues.
                        var statusCode = await RegisterDevice(cloudUserLogin);
                        // userDetailsResponseRegister is the same object as userDetailsResponse.
                        // Writing the registration status here replaces the login status, and the
                        // next check reads that registration status back.
                        userDetailsResponseRegister.StatusCode = statusCode;
                        userDetailsResponseRegister = null;
                        
                        isUserAccountCreated = userDetailsResponse.StatusCode == ResponseStatusCode.Ok;
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex);
                    }
                }
                
                // Only a login whose device registration succeeded stores the credentials. The
                // user name is persisted, and the password is kept in memory for later cloud
                // calls.
                if (isUserAccountCreated)
                {
                    // The Id comes from the cloud response, so the stored login is keyed by the
                    // server's user Id.
                    cloudUserLogin.Id = userDetailsResponse.Id;
                    _cloudService.UpdateUserStorage(cloudUserLogin, userDetailsResponse);
                    SaveUserLogin(cloudUserLogin);
                }

                SetDeviceRegistrationStatus(isUserAccountCreated);

                if (CurrentUserDetails != null)
                {
                    // When Access is null the comparison yields null rather than false, so no
                    // temporary domain is added. Otherwise, a user without an entry for the
                    // current brand gets a cloned one if AddNewDomain's conditions hold.
                    if (CurrentUserDetails.Access?.Any(access => access.DomainCode == _currentBrandId) == false)
                    {
                        AddNewDomain(_currentBrandId);
                    }
                }

                // Publishes Login with the response even when it failed. Credentials are only
                // configured when the CloudLogin result was Ok.
                ConfigureUserDetails(userDetailsResponse, result);
                if (!isUserAccountCreated)
                {
                    // After a failed registration the access-level service is logged out, even if
                    // the cloud login itself succeeded.
                    SetAccessLevelToDefault();
                }

                // The timer follows the login result alone; a failed registration has already
                // reset access above.
                await ConfigureTimer(result);

                userDetailsResponse = null;
            }
            else
            {
                // No login is attempted offline. The event carries the login's Id and user name
                // (as FirstName) with an Error status and the connection-error text.
                _eventAggregator.PublishUserAuthenticationChanged(new UserAuthenticationChangedEventArgs
                {
                    AuthenticationStatus = UserAuthenticationStatus.Error,
                    UserDetails = new UserDetailsResponse
                    {
                        Id = cloudUserLogin.Id,
                        FirstName = cloudUserLogin.Username,
                        StatusCode = ResponseStatusCode.Error,
                        Message = AppResources.Txt_ErrorConnectio,
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// This clones the user's generic access into a temporary domain for the given brand. It
        /// only happens outside OEM mode, and only when some generic access is valid and at least
        /// at the Jalvetia level.
        /// </summary>
        private bool AddNewDomain(uint brandId)
        {
            // The level check compares enum values, so any generic entry at EE_AL_FACTORY or above
            // that is also valid qualifies. OEM mode never adds a domain.
            if (!EconConditional.IsOemMode && CurrentUserDetails.Access.Any(access => access.IsGenericJalvetiaAccess() && 
                                                                                      access.AccessLevel >= EAccessLevel.EE_AL_FACTORY && 
                                                                                      access.IsValid()))
            {
                // Takes the first generic entry. This is not filtered by level or validity, so it
                // may differ from the entry that satisfied the check above.
                var jalvetiaAccess = CurrentUserDetails.Access.FirstOrDefault(access => access.IsGenericJalvetiaAccess());
                var name = string.Format(CultureInfo.InvariantCulture, "Domain-{0}", brandId);

                // Copies the generic entry and overrides name, code and the temporary flag. For
                // brand 12 the new entry is named "Domain-12" with DomainCode 12.
                var newAccess = new CloudUserAccess(jalvetiaAccess)
                {
                    DomainName = name, 
                    DomainCode = brandId,
                    TemporaryAccess = true
                };

                CurrentUserDetails.Access.Add(newAccess);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to the access-level service's LogOut, the same call used when the countdown
        /// expires or the user logs out.
        /// </summary>
        public void SetAccessLevelToDefault()
        {
            _brandAccessLevelService.LogOut();
        }

        /// <summary>
        /// Reads the stored details for the given offline login. On success it remembers that
        /// login, refreshes stored details and records offline time for the current brand.
        /// Publishing, credential configuration and device-registration status happen whether or
        /// not the lookup succeeded. Only the timer follows offlineResult.
        /// </summary>
        public async Task<bool> LoginOffline(IOfflineLogin userLogin)
        {
            var offlineResult = false;

            var userDetailsResponse = _cloudService.GetUserDetailsOffline(userLogin);
            offlineResult = userDetailsResponse is { StatusCode: ResponseStatusCode.Ok };
            if (offlineResult)
            {
                CurrentUserOfflineLogin = userLogin;
                _cloudService.UpdateUserStorage(CurrentUserOfflineLogin, userDetailsResponse);
                _cloudService.UpdateOfflineTime(CurrentUserOfflineLogin, _currentBrandId);
            }

            ConfigureUserDetails(userDetailsResponse, true);
            SetDeviceRegistrationStatus(true);
            await ConfigureTimer(offlineResult);

            return offlineResult;
        }

        /// <summary>
        /// canLogin only controls whether credentials are applied. The Login event is published in
        /// every case, including null or failed details. ConfigureUserCredentials reads
        /// CurrentUserDetails, not the userDetails argument.
        /// </summary>
        public void ConfigureUserDetails(UserDetailsResponse userDetails, bool canLogin)
        {
            _eventAggregator.PublishUserAuthenticationChanged(new UserAuthenticationChangedEventArgs
            {
                AuthenticationStatus = UserAuthenticationStatus.Login,
                UserDetails = userDetails
            });

            if (canLogin)
            {
                ConfigureUserCredentials();
            }
        }

        /// <summary>
        /// Requires a logged-in user, since it reads CurrentUserDetails.Id. The offline Id is
        /// always persisted; the PIN is persisted only if the dialog in SaveOfflineUserLogin is
        /// answered Yes. The service's stored PIN and offline time are updated either way.
        /// </summary>
        public void SaveOfflineUser(string offlineUserPin)
        {
            CurrentUserOfflineLogin = new OfflineLogin
            {
                Id = CurrentUserDetails.Id,
                Pin = offlineUserPin
            };

            SaveOfflineUserLogin(CurrentUserOfflineLogin, CurrentUserDetails);
            _cloudService.UpdateOfflinePin(CurrentUserOfflineLogin, CurrentUserDetails);
            _cloudService.UpdateOfflineTime(CurrentUserOfflineLogin, _currentBrandId);
        }

        /// <summary>
        /// Online and authenticated: start the timer, clear the expired flag and save "now" as the
        /// timestamp baseline. Offline and authenticated: start only when a revalidation period
        /// above 0 exists, and leave the timestamp alone. Not authenticated: stop the timer and
        /// drop access. The idle service starts only for authenticated calls.
        /// </summary>
        public async Task ConfigureTimer(bool isAuthenticated)
        {
            var result = await HasInternetConnection();

            if (result)
            {
                if (isAuthenticated)
                {
                    StartTimer();
                    _isExpired = false;

                    SaveTimeStamp(DateTime.Now);
                }
                else
                {
                    StopTimerSetUserAccLevel();
                }
            }
            else
            {
                if (isAuthenticated)
                {
                    if (CurrentUserAuthenticationPeriod > 0)
                    {
                        StartTimer();
                        _isExpired = false;
                    }
                }
                else
                {
                    StopTimerSetUserAccLevel();
                }
            }

            if (isAuthenticated && _idleService != null)
            {
                _idleService.Start();
            }
        }

        /// <summary>
        /// Only the user name goes to settings. The password lives only in CurrentUserCloudLogin
        /// and is sent with every later cloud request made by this class.
        /// </summary>
        private void SaveUserLogin(ICloudLogin userLogin)
        {
            ConfUtils.StoreStringSetting("cloud.UserName", userLogin.Username);
            CurrentUserCloudLogin.Username = userLogin.Username;
            CurrentUserCloudLogin.Password = userLogin.Password;
        }

        /// <summary>
        /// The offline Id is always stored. Saving the PIN for automatic login is offered only
        /// outside OEM mode and only when some access entry is exactly EE_AL_SERVICE; all other
        /// users get an empty PIN and automatic login set to No.
        /// </summary>
        private void SaveOfflineUserLogin(IOfflineLogin userLogin, UserDetailsResponse userDetails)
        {
            ConfUtils.StoreIntegerSetting("cloud.Id", userLogin.Id);

            if (userDetails.Access.Any(access => access.AccessLevel.Equals(EAccessLevel.EE_AL_SERVICE)) &&
                !EconConditional.IsOemMode)
            {
                // The dialog result is handled in a callback. Yes stores the PIN and any other
                // answer clears it. In both cases the button result is saved as the
                // automatic-login flag.
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.MsgSaveUserLogin, NotificationDialogButton.YesNo, rt =>
                {
                    if (rt.Result == Prism.Services.Dialogs.ButtonResult.Yes)
                    {
                        ConfUtils.StoreStringSetting("cloud.Pin", userLogin.Pin);
                    }
                    else
                    {
                        ConfUtils.StoreStringSetting("cloud.Pin", string.Empty);
                    }

                    // Stores the raw ButtonResult value; CanCloudAutomaticLogin compares this
                    // integer with Yes.
                    ConfUtils.StoreIntegerSetting("cloud.AutomaticLogin", (int)rt.Result);
                });
            }
            else
            {
                ConfUtils.StoreStringSetting("cloud.Pin", string.Empty);
                ConfUtils.StoreIntegerSetting("cloud.AutomaticLogin", (int)Prism.Services.Dialogs.ButtonResult.No);
            }
        }

        /// <summary>
        /// Missing settings default to No, so automatic login is only on after a Yes answer was
        /// stored.
        /// </summary>
        public bool CanCloudAutomaticLogin
        {
            get
            {
                ConfUtils.LoadIntegerSetting("cloud.AutomaticLogin", out int cloudAutomaticLogin, (int)Prism.Services.Dialogs.ButtonResult.No);
                return cloudAutomaticLogin.Equals((int)Prism.Services.Dialogs.ButtonResult.Yes);
            }
        }

        /// <summary>
        /// Builds a domain-code-to-level map for the access-level service; entries failing
        /// IsValid() get DefaultAccessLevel. Dictionary.Add throws on a repeated key, so the access
        /// list must not hold two entries with the same DomainCode. Configuring credentials also
        /// resets the time shift and timestamp, making this moment the new baseline for the
        /// countdown.
        /// </summary>
        private void ConfigureUserCredentials()
        {
            if (CurrentUserDetails == null || CurrentUserDetails.Access?.Any() != true)
            {
                EconLogger.Log.Error("Cannot configure user credentials!");
            }
            else
            {
                var accessLevels = new Dictionary<uint, EAccessLevel>();
                foreach (var item in CurrentUserDetails.Access)
                {
                    var accessLevel = item.IsValid() ? item.AccessLevel : DefaultAccessLevel;
                    accessLevels.Add(item.DomainCode, accessLevel);
                }

                _brandAccessLevelService.SetAccess(CurrentUserDetails.Access);
                _brandAccessLevelService.LoadExtendMaxAccessLevels(accessLevels);
                _brandAccessLevelService.LoadExtendAccessLevels(accessLevels);

                // A new credential configuration discards any stored time shift, so elapsed time
                // is measured against the real clock again.
                _timeShifted = 0;
                SaveTimeShift(_timeShifted);

                SaveTimeStamp(DateTime.Now);

                // GetRemainingCountdown requires LastLogin to be non-null, so filling it here lets
                // the countdown run for users whose details lack it.
                if (CurrentUserDetails.LastLogin == null)
                {
                    CurrentUserDetails.LastLogin =
                        DateTime.Now.ToString("MMM dd HH:mm:ss yyyy", new CultureInfo("en-GB"));
                }

                // The subscription end comes from the current brand's AccessLevelExpiration in
                // "dd.MM.yyyy" form, the format GetIAssistSubscriptionEnd parses first. If the
                // brand has no entry, the previously stored end date is kept.
                var iAssistAccess = CurrentUserDetails.FindAccess(_currentBrandId);
                if (iAssistAccess != null)
                {
                    var iAssistSubscriptionEnd = iAssistAccess.AccessLevelExpiration.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                    SetIAssistSubscriptionEnd(iAssistSubscriptionEnd ?? "");
                    EconLogger.Log.Debug("Subs end date: " + iAssistSubscriptionEnd);
                }

                // Fills the offline Id only when it was never loaded or set; an existing Id is
                // left as is.
                if (CurrentUserOfflineLogin.Id == 0)
                {
                    CurrentUserOfflineLogin.Id = CurrentUserDetails.Id;
                }
            }
            
        }

        /// <summary>
        /// Converts each Id to a string and queries the cloud with the stored user name and
        /// password. It returns null when the client returns null or throws, and the exception is
        /// logged.
        /// </summary>
        public async Task<List<UserDetailInfo>> UserDetailInfos(List<int> userIds)
        {
            var listOfUsers = new List<GetUserDataUserId>();
            foreach (var id in userIds)
            {
                listOfUsers.Add(new GetUserDataUserId { UserID = id.ToString() });
            }

            List<UserDetailInfo> result = null;
            var getUserDataMessage = new GetUserData
            {
                Password = CurrentUserCloudLogin.Password,
                UserEmail = CurrentUserCloudLogin.Username,
                ListOfUsers = listOfUsers
            };

            try
            {
                var returnValue = await _prideClient.GetUserData(getUserDataMessage);
                if (returnValue != null)
                {
                    EconLogger.Log.Info("Get user data from cloud successful.");
                    result = returnValue.UserData;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// Credentials are copied from the current login into the entry. When either is empty the
        /// call is skipped with a trace message. Failures are logged and not rethrown.
        /// </summary>
        public async Task AddConnectionLogEntryAsync(ConnectionLogEntry entry)
        {
            entry.UserEmail = CurrentUserCloudLogin.Username;
            entry.Password = CurrentUserCloudLogin.Password;
            if (string.IsNullOrEmpty(entry.UserEmail) || string.IsNullOrEmpty(entry.Password))
            {
                EconLogger.Log.Trace("Cannot add connection log entry to cloud server: user name or password empty");
                return;
            }

            try
            {
                await _prideClient.AddConnectionLogEntryAsync(entry);
                EconLogger.Log.Trace("Successfully added connection log entry to cloud server");
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Failed to add remote connection log entry to cloud server");
            }
        }

        /// <summary>
        /// Returns the new session Id, or an empty string when credentials are missing or the call
        /// fails. An exception whose message contains "404" is rethrown after a warning; every
        /// other exception is logged and swallowed.
        /// </summary>
        public async Task<string> CreateConnectionLogSessionAsync(ConnectionLogSessionCreate entry)
        {
            entry.UserEmail = CurrentUserCloudLogin.Username;
            entry.Password = CurrentUserCloudLogin.Password;
            if (string.IsNullOrEmpty(entry.UserEmail) || string.IsNullOrEmpty(entry.Password))
            {
                EconLogger.Log.Trace("Cannot create connection log session on cloud server: user name or password empty");
                return string.Empty;
            }

            try
            {
                var sessionId = await _prideClient.CreateConnectionLogSessionAsync(entry);
                EconLogger.Log.Trace("Successfully created connection log session on cloud server. SessionID: " + sessionId);
                return sessionId;
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("404") == true)
                {
                    EconLogger.Log.Warn("Q3DC Cloud doesn't support new change log API.");
                    throw;
                }

                EconLogger.Log.Error(ex, "Failed to create remote connection log session on cloud server.");
            }

            return string.Empty;
        }

        /// <summary>
        /// Besides credentials, a session Id is required. Without one the call is skipped with a
        /// warning, and failures are logged, not rethrown.
        /// </summary>
        public async Task EndConnectionLogSessionAsync(ConnectionLogSessionEnd entry)
        {
            entry.UserEmail = CurrentUserCloudLogin.Username;
            entry.Password = CurrentUserCloudLogin.Password;
            if (string.IsNullOrEmpty(entry.UserEmail) || string.IsNullOrEmpty(entry.Password))
            {
                EconLogger.Log.Trace("Cannot end connection log session on cloud server: user name or password empty");
                return;
            }

            if (string.IsNullOrEmpty(entry.SessionID))
            {
                EconLogger.Log.Warn("Cannot end connection log session on cloud server: session ID empty");
                return;
            }

            try
            {
                await _prideClient.EndConnectionLogSessionAsync(entry);
                EconLogger.Log.Trace("Successfully ended connection log session on cloud server");
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Failed to end remote connection log session on cloud server");
            }
        }

        /// <summary>
        /// Only warns the user with a sound and message; session, timer and access are unchanged.
        /// </summary>
        private void IdleServiceOnIdleWarningTimeout(object sender, EventArgs eventArgs)
        {
            SystemSounds.Asterisk.Play();
            EconEnvironment.EconMessage(NotificationType.Information, AppResources.Cloud_ApplicationTimeoutWarning);
        }

        /// <summary>
        /// Clears the user first, then stops the timer (which publishes a zero countdown) and logs
        /// out access before stopping itself. Only the idle service raises this, so _idleService is
        /// set here.
        /// </summary>
        private void IdleServiceOnIdleTimeout(object sender, EventArgs eventArgs)
        {
            CurrentUserDetails = null;
            StopTimerSetUserAccLevel();
            _idleService.Stop();

            SystemSounds.Asterisk.Play();
            EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Cloud_ApplicationTimeout);
        }

        /// <summary>
        /// No-op outside cloud mode because the idle service is null there.
        /// </summary>
        public void StartIdleService()
        {
            _idleService?.Start();
        }

        public void StopIdleService()
        {
            _idleService?.Stop();
        }

        /// <summary>
        /// Null or empty streams are not sent; only a message is shown. The file length is cast to
        /// int for the buffer and read count. The upload goes to _cloudService.ApiUrl with the
        /// stored credentials. A false result and an exception each produce a user message, and
        /// nothing is thrown.
        /// </summary>
        public async Task SendConfigFile(FileStream fileStream, string filename, string chairSerialNumber)
        {
            if (fileStream != null && fileStream.Length > 0)
            {
                var config = new ChairConfiguration
                {
                    UserEmail = CurrentUserCloudLogin.Username,
                    Password = CurrentUserCloudLogin.Password,
                    ConfigurationFileName = filename,
                    ChairSeriaNumber = chairSerialNumber
                };

                var configRaw = new byte[fileStream.Length];
                await fileStream.ReadAsync(configRaw, 0, (int)fileStream.Length);
                config.Configuration = configRaw;

                try
                {
                    var result = await _prideClient.SendConfigurationFile(_cloudService.ApiUrl, config);

                    if (!result)
                    {
                        EconEnvironment.EconMessage(NotificationType.Information,
                            AppResources.Msg_SendChairCfgFailed);
                    }
                    else
                    {
                        EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_SendChairCfgOK);
                    }
                }
                catch (Exception ex)
                {
                    EconEnvironment.EconMessage(NotificationType.Error, ex.Message);
                }
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_EmptyFileNotSend);
            }
        }

        /// <summary>
        /// Builds one Error per exception and one SystemInfo per device, then uploads them with the
        /// stored credentials. The outcome is shown as a message, and exceptions are caught and
        /// shown as an error message.
        /// </summary>
        public async Task SendDiagnostics(List<X1TopoDevice> systemInfo, List<jalvetia.ex1.logicalMaster.errorHandling.Exception> exceptions, uint chairSerialNumber)
        {
            var diagData = new ChairDiagnostics
            {
                UserEmail = CurrentUserCloudLogin.Username,
                Password = CurrentUserCloudLogin.Password,
                ChairInformations = new ChairInfo { ChairSerialNumber = chairSerialNumber.ToString() }
            };

            var errorList = new List<Error>();

            if (exceptions != null)
            {
                foreach (var exception in exceptions)
                {
                    errorList.Add(new Error
                    {
                        Date = DateTime.ParseExact(exception.TimeStamp, "HH:mm:ss",
                            new CultureInfo("en-GB")).ToString("MMM dd HH:mm:ss yyyy"),
                        ErrorId = exception.ID.ToString(),
                        DeviceType = Enum.GetName(typeof(Guids), exception.DeviceType),
                        DeviceSerialNumber = exception.DeviceSerialNumber.ToString()
                    });
                }
            }

            var sysInfoList = new List<SystemInfo>();

            if (systemInfo != null)
            {
                foreach (var device in systemInfo)
                {
                    var modelLength = device.HwVersion.ModelNumber.Length;
                    var oemLength = device.HwVersion.OemInformation.Length;
                    sysInfoList.Add(new SystemInfo
                    {
                        SerialNumber = device.HwVersion.SerialNumber.ToString(),
                        OemInfo = device.HwVersion.OemInformation.Substring(0, oemLength),
                        SwVersion = string.Format("{0}.{1}.{2}", device.MainApplicationSwVersion.Major,
                            device.MainApplicationSwVersion.Minor, device.MainApplicationSwVersion.Release),
                        HwVersion = string.Format("{0}.{1}.{2}", device.HwVersion.MajorVer,
                            device.HwVersion.MinorVer, device.HwVersion.HwModifier),
                        SystemName = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(device.HwVersion.DeviceNameTextGuid),
                        Model = device.HwVersion.ModelNumber.Substring(0, modelLength)
                    });
                }
            }

            diagData.ErrorLog = errorList.ToArray();
            diagData.SystemDetails = sysInfoList.ToArray();

            try
            {
                var result = await _prideClient.SendErrorLog(diagData);

                if (result)
                {
                    EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_DiagnosticUploadOK);
                }
                else
                {
                    // A false result shows the same failure text used by the configuration upload.
                    EconEnvironment.EconMessage(NotificationType.Information,
                        AppResources.Msg_SendChairCfgFailed);
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(NotificationType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Describes this machine and sends it with the user's credentials. Undefined is returned
        /// when the service returns null, and a non-Ok status is returned after a warning.
        /// Exceptions are logged and rethrown; one whose message equals DeviceRegFailed also shows
        /// the no-free-slot warning. Login catches the rethrow.
        /// </summary>
        public async Task<ResponseStatusCode> RegisterDevice(ICloudLogin cloudUserLogin)
        {
            var registerDevice = new RegisterProgrammingDeviceRequest
            {
                Hardware = "PC",
                OperatingSystem = MachineInfo.GetOs(),
                UniversallyUniqueIdentifier = MachineInfo.DeviceUuid(),
                Name = MachineInfo.GetMachineName(),
                AppVersion = EconEnvironment.GetVersionsInfo,
                Username = cloudUserLogin.Username,
                Password = cloudUserLogin.Password
            };

            ResponseStatusCode statusCode;
            try
            {
                statusCode = ResponseStatusCode.Undefined;
                var result = await _cloudService.RegisterProgrammingDevice(cloudUserLogin, registerDevice);

                if (result != null)
                {
                    statusCode = result.StatusCode;

                    if (result.StatusCode != ResponseStatusCode.Ok)
                    {
                        EconLogger.Log.Warn($"Register programming device status code: {result.StatusCode}");
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == ResponseCodes.DeviceRegFailed)
                {
                    EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Msg_CloudNoFreeSlot);
                }

                EconLogger.Log.Error(ex);
                throw;
            }

            return statusCode;
        }

        /// <summary>
        /// Same checks as ending a session: credentials and a session Id must both be present,
        /// otherwise the call is skipped. Errors are only logged.
        /// </summary>
        public async Task AddToConnectionLogSessionAsync(ConnectionLogSessionAdd entry)
        {
            entry.UserEmail = CurrentUserCloudLogin.Username;
            entry.Password = CurrentUserCloudLogin.Password;
            if (string.IsNullOrEmpty(entry.UserEmail) || string.IsNullOrEmpty(entry.Password))
            {
                EconLogger.Log.Trace("Cannot add connection log entry to cloud server: user name or password empty");
                return;
            }

            if (string.IsNullOrEmpty(entry.SessionID))
            {
                EconLogger.Log.Warn("Cannot add connection log entry to cloud server: session ID empty");
                return;
            }

            try
            {
                await _prideClient.AddToConnectionLogSessionAsync(entry);
                EconLogger.Log.Trace("Successfully added connection log entry to cloud server");
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Failed to add remote connection log entry to cloud server");
            }
        }

        public bool CountDownTimerIsRunning()
        {
            // Null-safe, and reads the same Enabled flag that StartTimer and StopTimer set.
            return _countDownTimer?.Enabled == true;
        }

        private void StartTimer()
        {
            _countDownTimer.Start();
            _countDownTimer.Enabled = true;
        }

        /// <summary>
        /// Besides stopping, publishes a not-expired access-period change with a zero countdown.
        /// Any stop path, including idle timeout and expiry, therefore notifies listeners.
        /// </summary>
        public void StopTimer()
        {
            _countDownTimer.Stop();
            _countDownTimer.Enabled = false;

            _eventAggregator.PublishUserAccessPeriodChanged(new UserAccessPeriodChangedEventArgs
            {
                IsAccessPeriodExpired = false,
                CountDownTimeout = TimeSpan.Zero
            });
        }

        /// <summary>
        /// Stops the countdown and logs out the access-level service. This is how an
        /// unauthenticated ConfigureTimer call, an idle timeout and an expired countdown all drop
        /// access.
        /// </summary>
        private void StopTimerSetUserAccLevel()
        {
            StopTimer();

            EconLogger.Log.Trace($"Reset access level to default: {DefaultAccessLevel}");
            _brandAccessLevelService.LogOut();
        }

        /// <summary>
        /// Runs every second while the timer is on. The remaining seconds are computed first.
        /// Unless in developer cloud mode or already expired, the tick then checks offline time and
        /// the subscription end date. Remaining 0 stops the timer and drops access. Finally, if a
        /// user is still held, the remaining time and expiry flag are published.
        /// </summary>
        private async Task CountDownTimerElapsed()
        {
            var remaining = GetRemainingCountdown();

            if (!EconConditional.IsCloudModeDeveloper && !_isExpired)
            {
                var result = await HasInternetConnection();
                if (!result)
                {
                    // Offline ticks consume stored offline time for the current brand. When none
                    // is left the timer stops and an expired access period is published.
                    _cloudService.UpdateOfflineTime(CurrentUserOfflineLogin, _currentBrandId);

                    if (!_cloudService.HasOfflineTime)
                    {
                        StopTimer();
                        _eventAggregator.PublishUserAccessPeriodChanged(new UserAccessPeriodChangedEventArgs
                        {
                            IsAccessPeriodExpired = true,
                            CountDownTimeout = TimeSpan.Zero
                        });
                    }
                }

                // The time shift is reloaded each tick, so a value written to settings elsewhere
                // takes effect within a second.
                _timeShifted = GetTimeShift();
                var now = DateTime.Now + TimeSpan.FromSeconds(_timeShifted);

                // whether remote i-Assist subscription has elapsed
                var iAssistSubscriptionEnd = GetIAssistSubscriptionEnd();
                // A missing or unreadable end date yields DateTime.MaxValue, which is never
                // earlier than now, so it never counts as expired.
                _isExpired = iAssistSubscriptionEnd < now;
                if (_isExpired)
                    _eventAggregator?.PublishRemoteSubscriptionExpired(new RemoteSubscriptionExpiredEventArgs());
            }


            // remaining is also 0 when no user or LastLogin is present, or when the clock was set
            // back. All of these end the session.
            var auth = remaining == 0;
            if (auth)
            {
                StopTimerSetUserAccLevel();
            }

            if (CurrentUserDetails != null)
            {
                _eventAggregator.PublishUserAccessPeriodChanged(new UserAccessPeriodChangedEventArgs
                {
                    IsAccessPeriodExpired = auth,
                    CountDownTimeout = TimeSpan.FromSeconds(remaining > 0 ? (int)remaining : 0)
                });
            }
        }

        /// <summary>
        /// Returns the seconds left of the revalidation period, measured from LastOnlineLogin plus
        /// the stored time shift. For a 7776000 s period, a last online login 100 s ago and shift
        /// 0, the result is 7775900. A saved timestamp more than 60 s ahead of the clock counts as
        /// time set back and returns 0.
        /// </summary>
        private uint GetRemainingCountdown()
        {
            if (_lastTimeStamp == default(DateTime))
            {
                EconLogger.Log.Warn("Last time stamp is not initialized!");
                // Lazily loads the saved timestamp in the same "dd.MM.yyyy HH:mm:ss" en-GB format
                // that SaveTimeStamp writes.
                _lastTimeStamp = DateTime.ParseExact(GetLastTimeStamp(), "dd.MM.yyyy HH:mm:ss", new CultureInfo("en-GB"));
            }

            uint remainingTime;
            // LastLogin only gates the calculation; the elapsed time itself is measured from
            // LastOnlineLogin.
            if (CurrentUserDetails != null && CurrentUserDetails.LastLogin != null)
            {
                try
                {
                    var lastLogin = CurrentUserDetails.LastOnlineLogin;
                    var authTime = (uint)CurrentUserAuthenticationPeriod;
                    _timeShifted = GetTimeShift();
                    var elapsedTime = DateTime.Now + TimeSpan.FromSeconds(_timeShifted) - lastLogin;

                    var currentTime = DateTime.Now;
                    // Positive when the saved timestamp lies in the future relative to the clock,
                    // as happens after the clock is set back.
                    var difference = (_lastTimeStamp - currentTime).TotalSeconds;
                    if (difference <= 60)
                    {
                        _lastTimeStamp = DateTime.Now;
                        // Guards the unsigned subtraction: once elapsed seconds reach the period,
                        // the result is 0 instead of wrapping around.
                        remainingTime = authTime > (uint)elapsedTime.TotalSeconds ? authTime - (uint)elapsedTime.TotalSeconds : 0;

                        // Persisted only on ticks whose time falls on second 0, at most once per
                        // minute, while the in-memory stamp moves every tick.
                        if (_lastTimeStamp.Second == 0)
                        {
                            // store every minute so that we dont lose big amounts of time
                            SaveTimeStamp(_lastTimeStamp);
                        }
                    }
                    else
                    {
                        // do not change on system time change back
                        EconEnvironment.EconMessage(NotificationType.Trace, "Time manipulation detected: currentTime = " + currentTime.ToString() + ", lastTimeStamp = " + _lastTimeStamp.ToString());
                        remainingTime = 0;
                    }
                }
                catch (Exception ex)
                {
                    // The first failure switches to en-GB, grants the full period and saves a
                    // fresh timestamp. Once already on en-GB, another failure returns 0.
                    if (_parseCultureInfo.EnglishName == new CultureInfo("en-GB").EnglishName)
                    {
                        remainingTime = 0;
                    }
                    else
                    {
                        _parseCultureInfo = new CultureInfo("en-GB");
                        remainingTime = (uint)CurrentUserAuthenticationPeriod;
                        SaveTimeStamp(DateTime.Now);
                    }

                    EconLogger.Log.Error(ex);
                }
            }
            else
            {
                remainingTime = 0;
            }

            return remainingTime;
        }

        /// <summary>
        /// Reacts only to Logout events: clears the user, drops access and stops the idle service.
        /// The countdown timer is not stopped here; later ticks find no user and return 0.
        /// </summary>
        private void LogOut(UserAuthenticationChangedEventArgs userAuthenticationChangedEvent)
        {
            if (userAuthenticationChangedEvent?.AuthenticationStatus == UserAuthenticationStatus.Logout)
            {
                EconLogger.Log.Trace("Logout user id: {0}",
                    CurrentUserDetails != null ? CurrentUserDetails.Id.ToString() : "No user logged in");
                CurrentUserDetails = null;
                _brandAccessLevelService.LogOut();
                _idleService?.Stop();
            }
        }

        /// <summary>
        /// Keeps the in-memory stamp and the encrypted setting in step. The en-GB "dd.MM.yyyy
        /// HH:mm:ss" format must match the parse in GetRemainingCountdown.
        /// </summary>
        private void SaveTimeStamp(DateTime time)
        {
            _lastTimeStamp = time;
            var timestamp = time.ToString("dd.MM.yyyy HH:mm:ss", new CultureInfo("en-GB"));
            ConfUtils.StoreStringSetting("cloud.TimeStamp", _encryptor.EncryptToString(timestamp));
        }

        /// <summary>
        /// Reads and decrypts the stored timestamp, retrying once after 100 ms on an exception.
        /// After a second failure it returns the current time in the stored format, so it never
        /// throws. The sleep blocks the calling thread.
        /// </summary>
        private string GetLastTimeStamp()
        {
            string lastTimeStamp;

            try
            {
                var lastTime = ConfUtils.LoadStringSetting("cloud.TimeStamp", "");
                lastTimeStamp = _encryptor.DecryptString(lastTime);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Trace(ex);
                Thread.Sleep(100);
                try
                {
                    var lastTime = ConfUtils.LoadStringSetting("cloud.TimeStamp", "");
                    lastTimeStamp = _encryptor.DecryptString(lastTime);
                }
                catch (Exception e)
                {
                    EconLogger.Log.Trace(e);
                    lastTimeStamp = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", new CultureInfo("en-GB"));
                }
            }

            return lastTimeStamp;
        }

        /// <summary>
        /// Stored as an encrypted decimal string; GetTimeShift converts it back with
        /// Convert.ToInt32.
        /// </summary>
        private void SaveTimeShift(int seconds)
        {
            ConfUtils.StoreStringSetting("cloud.TimeShift", _encryptor.EncryptToString(seconds.ToString()));
        }

        /// <summary>
        /// Two attempts 100 ms apart, as in GetLastTimeStamp; a second failure yields a shift of 0
        /// seconds. When called from a tick, the sleep blocks the timer's pool thread.
        /// </summary>
        private int GetTimeShift()
        {
            int seconds;

            try
            {
                var lastTime = ConfUtils.LoadStringSetting("cloud.TimeShift", "000");
                var lastSeconds = _encryptor.DecryptString(lastTime);

                seconds = Convert.ToInt32(lastSeconds);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Trace(ex);
                Thread.Sleep(100);
                try
                {
                    var lastTime = ConfUtils.LoadStringSetting("cloud.TimeShift", "000");
                    var lastSeconds = _encryptor.DecryptString(lastTime);
                    seconds = Convert.ToInt32(lastSeconds);
                }
                catch (Exception e)
                {
                    EconLogger.Log.Trace(e);
                    seconds = 0;
                }
            }

            return seconds;
        }

        /// <summary>
        /// With no brand chosen (0), the first access entry's period is used; otherwise the entry
        /// for the current brand. No user, no entries or no matching entry give 0, which stops the
        /// offline timer from starting and makes the countdown return 0.
        /// </summary>
        public int CurrentUserAuthenticationPeriod =>
            _currentBrandId == 0
                ? CurrentUserDetails?.Access?.FirstOrDefault()?.RevalidatePeriod ?? 0
                : CurrentUserDetails?.FindAccess(_currentBrandId)?.RevalidatePeriod ?? 0;


        /// <summary>
        /// Loads the end date of the remote IAssist subscription.
        /// </summary>
        public DateTime GetIAssistSubscriptionEnd()
        {
            // DateTime.MaxValue as an invariant-culture string serves as the settings default and
            // is written back if every read fails.
            var iAssistEnd = DateTime.MaxValue.ToString(CultureInfo.InvariantCulture);
            DateTime iAssistEndDate = DateTime.MaxValue;

            try
            {
                // First parse is "dd.MM.yyyy", retried once after 100 ms; a second parse failure
                // returns DateTime.MaxValue. If decrypting throws, the catch tries "MM-dd-yyyy"
                // instead. When that fails too, the default string is stored and the method
                // returns whatever iAssistEndDate held when the exception hit.
                var lastTime = ConfUtils.LoadStringSetting("cloud.IAssistSubscriptionEnd", iAssistEnd);
                
                if (!DateTime.TryParseExact(_encryptor.DecryptString(lastTime), "dd.MM.yyyy", 
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out iAssistEndDate))
                {
                    Thread.Sleep(100);
                    lastTime = ConfUtils.LoadStringSetting("cloud.IAssistSubscriptionEnd", iAssistEnd);
                    
                    if (!DateTime.TryParseExact(_encryptor.DecryptString(lastTime), "dd.MM.yyyy", 
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out iAssistEndDate))
                    {
                        iAssistEndDate = DateTime.MaxValue;
                    }
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex.Message, "Exception #1");
                Thread.Sleep(100);
                try
                {
                    var lastTime = ConfUtils.LoadStringSetting("cloud.IAssistSubscriptionEnd", iAssistEnd);
                    iAssistEndDate = DateTime.ParseExact(_encryptor.DecryptString(lastTime), "MM-dd-yyyy", CultureInfo.InvariantCulture);
                }
                catch (Exception exc)
                {
                    EconLogger.Log.Error(exc.Message, "Exception #2");
                    SetIAssistSubscriptionEnd(iAssistEnd);
                }
            }

            return iAssistEndDate;
        }

        /// <summary>
        /// Stores the end date of the remote IAssist subscription.
        /// </summary>
        public void SetIAssistSubscriptionEnd(string endDate)
        {
            ConfUtils.StoreStringSetting("cloud.IAssistSubscriptionEnd", _encryptor.EncryptToString(endDate));
        }

        /// <summary>
        /// Passes the flag straight to the access-level service's DeviceRegistrationOk property.
        /// </summary>
        public void SetDeviceRegistrationStatus(bool canRegisterDevice)
        {
            _brandAccessLevelService.DeviceRegistrationOk = canRegisterDevice;
        }

        /// <summary>
        /// Only a user with exactly one access entry, and that entry for domain code 9, gets its
        /// feature access replaced. The features are fetched from the cloud and the same object is
        /// returned. Every other case returns a new Revoked response and discards the input: null
        /// input, several entries, no domain-9 entry or a failed fetch.
        /// </summary>
        private async Task<UserDetailsResponse> ReplaceFeatureAccess(UserDetailsResponse userDetails)
        {
            const uint targetDomainCode = 9;

            var cloudUserAccess = userDetails?.FindAccess(targetDomainCode);

            if (userDetails?.Access.Count == 1 && cloudUserAccess != null)
            {
                var targetIndex = userDetails.Access.IndexOf(cloudUserAccess);

                var cloud = "/pro?domainCode=";
                var endpoint = cloudUserAccess.DomainCode;

                // Produces "/pro?domainCode=9", since the entry was found by that code.
                var featureAccessUrl = string.Concat(cloud, endpoint.ToString());

                var featureAccessResponse = await _cloudService.GetFeatures(featureAccessUrl);
                if (featureAccessResponse != null &&
                    featureAccessResponse.StatusCode == ResponseStatusCode.Ok)
                {
                    userDetails.Access[targetIndex].FeatureAccess = featureAccessResponse.FeatureAccess;
                    return userDetails;
                }
            }

            EconLogger.Log.Warn("No valid domain code or license type");
            return new UserDetailsResponse
            {
                StatusCode = ResponseStatusCode.Revoked,
                Message = "No valid domain code or license type"
            };
        }

        #endregion
    }
}
