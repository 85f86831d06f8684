/*
 * Runs the cloud sign-in screen, which offers three ways in: online login with a user name and
 * password, an OIDC login through the OIDC provider, and offline login with a stored offline user
 * and a PIN. The view binds to the commands, and the password and PIN reach the handlers as the
 * PasswordBox passed as the command parameter. When IsNewOfflinePinEnabled is set,
 * GetOfflineUserPin must accept the PIN before an online or OIDC request starts. Its hash is saved
 * through the cloud provider only after that login succeeds. While the view is visible, a
 * one-second timer refreshes the remaining offline time of the listed offline users. A hide
 * notification disposes the timer and removes the visibility subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Request.Body;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.Extensions.Events;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Views.Fullscreen.Cloud;
using Prism.Commands;
using Prism.Events;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.ViewModels.Fullscreen.Cloud
{
  public sealed class LoginViewModel : ChildFullscreenViewModel
  {
    private readonly ICloudServiceProvider _cloudServiceProvider;
    private readonly IEventAggregator _eventAggregator;
    private readonly IOidcServiceProvider _ioServiceProvider;
    private readonly IUICloudService _uiCloudService;
    private readonly IUsersStorageWrapper _usersStorageWrapper;

    private bool _jalvetiaCloudLogOnVisible;
    private bool _isLoginEnabled;
    private bool _isNewOfflinePinEnabled;
    private bool _isOfflineLoginAvailable;
    /// <summary>
    /// Set by the subscription in the constructor and cleared when the view is hidden, so
    /// Unsubscribe runs at most once for each token.
    /// </summary>
    private SubscriptionToken _subscriptionToken;
    /// <summary>
    /// Only non-null between a visible notification and the next hidden notification.
    /// </summary>
    private Timer _updateTimer;

    public LoginViewModel(
      ICompositeParent parent,
      IUICloudService uiCloudService,
      ICloudServiceProvider cloudServiceProvider,
      IOidcServiceProvider ioServiceProvider,
      IUsersStorageWrapper usersStorageWrapper,
      IEventAggregator eventAggregator)
      : base(parent)
    {
      // Starts enabled; Login and ContinueWithMyEvvodor clear it while a request is running and
      // set it back when the request fails or, for the OIDC path, when it finishes.
      IsLoginEnabled = true;

      _uiCloudService = uiCloudService;
      _cloudServiceProvider = cloudServiceProvider;
      _ioServiceProvider = ioServiceProvider;
      _usersStorageWrapper = usersStorageWrapper;
      _eventAggregator = eventAggregator;

      // Every CanExecute method here returns true, so the commands never disable themselves;
      // IsLoginEnabled is the flag that tracks a running request.
      LogOnCommand = new DelegateCommand<object>(Login, CanLogin);
      LogOnOfflineCommand = new DelegateCommand<object>(LoginOffline, CanLoginOffline);
      RegisterCommand = new DelegateCommand(Register, CanRegister);
      ContinueCommand = new DelegateCommand(Continue, CanContinue);
      CancelJalvetiaEcsLoginCommand = new DelegateCommand(CancelJalvetiaEcsLogin, CanContinue);
      ContinueWithJalvetiaEscapeCommand = new DelegateCommand(ContinueWithJalvetiaEcs, CanContinue);
      ContinueWithFacebookCommand = new DelegateCommand(ContinueWithFacebook, CanContinueWithFacebook);
      ContinueWithGoogleCommand = new DelegateCommand(ContinueWithGoogle, CanContinueWithGoogle);
      ContinueWithMyEvvoDorCommand = new DelegateCommand(ContinueWithMyEvvodor, CanContinueWithMyEvvodor);
      // PasswordBox.Password is not a dependency property, so the PIN fields are copied from the
      // control when these commands fire.
      OfflinePinChanged = new DelegateCommand<object>(ExecutePinChangedCommand);
      OfflinePinRepetitionChanged = new DelegateCommand<object>(ExecutePinRepetitionChangedCommand);

      // Pre-fills the user name field with the provider's current cloud login.
      UserName = _cloudServiceProvider.CurrentUserCloudLogin.Username;

      GetListOfOfflineUsers();

      _subscriptionToken = _eventAggregator.GetEvent<ViewVisibilityChangeEvent>().Subscribe(OnViewVisibilityChanged);
    }

    #region Props
    public DelegateCommand<object> LogOnCommand { get; }
    public DelegateCommand<object> LogOnOfflineCommand { get; }
    public DelegateCommand RegisterCommand { get; }
    public DelegateCommand ContinueCommand { get; }
    public DelegateCommand CancelJalvetiaEcsLoginCommand { get; }
    public DelegateCommand ContinueWithJalvetiaEscapeCommand { get; }
    public DelegateCommand ContinueWithFacebookCommand { get; }
    public DelegateCommand ContinueWithGoogleCommand { get; }
    public DelegateCommand ContinueWithMyEvvoDorCommand { get; }
    public DelegateCommand<object> OfflinePinChanged { get; }
    public DelegateCommand<object> OfflinePinRepetitionChanged { get; }

    public string UserName { get; set; }
    public string Password { get; set; }

    /// <summary>
    /// Unlike the SetProperty setters below, this raises PropertyChanged even when the value does
    /// not change.
    /// </summary>
    public bool JalvetiaCloudLogOnVisible
    {
      get => _jalvetiaCloudLogOnVisible;
      set
      {
        _jalvetiaCloudLogOnVisible = value;
        RaisePropertyChanged(nameof(JalvetiaCloudLogOnVisible));
      }
    }

    public bool IsLoginEnabled
    {
      get => _isLoginEnabled;
      set => SetProperty(ref _isLoginEnabled, value);
    }

    public bool IsNewOfflinePinEnabled
    {
      get => _isNewOfflinePinEnabled;
      set => SetProperty(ref _isNewOfflinePinEnabled, value);
    }

    /// <summary>
    /// Set only by GetListOfOfflineUsers: true when storage holds at least one offline user.
    /// </summary>
    public bool isOfflineLoginAvailable
    {
      get => _isOfflineLoginAvailable;
      set => SetProperty(ref _isOfflineLoginAvailable, value);
    }

    public string OfflinePin { get; set; }
    public string OfflinePinRepetition { get; set; }
    /// <summary>
    /// Replaced only once, in the constructor; the timer later updates the items in place and never
    /// adds or removes any.
    /// </summary>
    public ObservableCollection<OfflineUserDetails> OfflineUsers { get; private set; }
    public OfflineUserDetails SelectedOfflineUser { get; set; }
    #endregion

    private void OnViewVisibilityChanged(bool isVisible)
    {
      if(!isVisible)
      {
        if(_updateTimer != null)
        {
          _updateTimer.Dispose();
          _updateTimer = null;
        }

        if(_subscriptionToken != null)
        {
          _eventAggregator.GetEvent<ViewVisibilityChangeEvent>().Unsubscribe(_subscriptionToken);
          _subscriptionToken = null;
        }
      }
      else
      {
        // Due time 0 runs the first refresh at once, then every 1000 ms on a thread-pool thread.
        _updateTimer = new Timer(state =>
        {
          UpdateListOfOfflineUsers();
        }, null, 0, 1000);

        if(_subscriptionToken == null)
        {
          _subscriptionToken = _eventAggregator
            .GetEvent<ViewVisibilityChangeEvent>()
            .Subscribe(OnViewVisibilityChanged);
        }
      }
    }

    /// <summary>
    /// Matches the stored users to the listed users by UserId. A listed user who is no longer in
    /// storage gets a null RemainingOfflineTime, and newly stored users are not added.
    /// </summary>
    private void UpdateListOfOfflineUsers()
    {
      List<OfflineUserDetails> tempUserDetails = _usersStorageWrapper.OfflineUsers();
      foreach (var oulineUserDetails in OfflineUsers)
      {
        oulineUserDetails.RemainingOfflineTime = tempUserDetails.FirstOrDefault(userDetails => userDetails.UserId == oulineUserDetails.UserId)?.RemainingOfflineTime;
      }
    }

    private void GetListOfOfflineUsers()
    {
      OfflineUsers = new ObservableCollection<OfflineUserDetails>(_usersStorageWrapper.OfflineUsers());
      if (OfflineUsers.Count == 0)
      {
        isOfflineLoginAvailable = false;
        return;
      }
      isOfflineLoginAvailable = true;
    }

    private void ExecutePinChangedCommand(object obj)
    {
      if (obj is PasswordBox passwordBox)
      {
        OfflinePin = passwordBox.Password;
      }
    }

    private void ExecutePinRepetitionChangedCommand(object obj)
    {
      if (obj is PasswordBox passwordBox)
      {
        OfflinePinRepetition = passwordBox.Password;
      }
    }

    /// <summary>
    /// Online login. PIN validation happens before the request so that a bad PIN never starts a
    /// login.
    /// </summary>
    private async void Login(object uiControl)
    {
      // An expired installation closes the fullscreen view and shows an error without contacting
      // the cloud.
      if (EconEnvironment.IsEconExpirationDateExpired == true)
      {
        CurrentEventAggregator.PublishCloseFullscreen();
        EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Econ_Expired);
        return;
      }
      else
      {
        if (uiControl is PasswordBox passwordBox)
        {
          Password = passwordBox.Password;
        }

        // On failure, CheckOfflineUserPin has already shown the error and re-enabled login.
        if (IsNewOfflinePinEnabled && !CheckOfflineUserPin())
        {
          return;
        }

        IsLoginEnabled = false;

        CloudUserLogin cloudLogin = new CloudUserLogin
        {
          Username = UserName,
          Password = Password
        };

        bool loginSuccessfull = await _cloudServiceProvider.Login(cloudLogin);

        // Success leaves login disabled; failure enables it again for a retry.
        IsLoginEnabled = !loginSuccessfull;

        if (!loginSuccessfull)
        {
          return;
        }

        // Runs only after a successful login. A PIN that fails the checks was already rejected
        // before the login request.
        if (IsNewOfflinePinEnabled)
        {
          _cloudServiceProvider.SaveOfflineUser(GetOfflineUserPin());
        }

      }
    }

    private bool CanLogin(object uiControl)
    {
      return true;
    }

    private void Register()
    {
      _uiCloudService.ShowRegistration(_cloudServiceProvider.LoginUrl);
    }

    private bool CanRegister()
    {
      return true;
    }

    /// <summary>
    /// Closes the fullscreen views before handing over to the provider's user login.
    /// </summary>
    private void Continue()
    {
      CloseAll();

      _cloudServiceProvider.UserLogin();
    }

    private bool CanContinue()
    {
      return true;
    }

    private void CancelJalvetiaEcsLogin()
    {
      JalvetiaCloudLogOnVisible = false;
    }

    /// <summary>
    /// Opens the cloud logon panel only if the PIN is either not required or valid;
    /// CancelJalvetiaEcsLogin hides the panel again.
    /// </summary>
    private void ContinueWithJalvetiaEcs()
    {
      if(IsNewOfflinePinEnabled && !CheckOfflineUserPin())
      {
        return;
      }

      JalvetiaCloudLogOnVisible = true;
    }

    private void ContinueWithFacebook()
    {
      EconLogger.Log.Debug($"Do Continue with facebook with username: {UserName}");

      MessageBox.Show("Continue facebook");
    }

    private bool CanContinueWithFacebook()
    {
      return true;
    }

    private void ContinueWithGoogle()
    {
      EconLogger.Log.Debug($"Do Continue with google with username: {UserName}");

      MessageBox.Show("Continue google");
    }

    private bool CanContinueWithGoogle()
    {
      return true;
    }

    /// <summary>
    /// Offline login. The PIN stays empty when the parameter is not a PasswordBox, and the hashed
    /// value is sent with the selected user's id. The result of the provider call is not inspected
    /// here.
    /// </summary>
    private async void LoginOffline(object uiControl)
    {
      string pin = string.Empty;
      if(uiControl is PasswordBox passwordBox)
      {
        pin = passwordBox.Password;
      }

      if(SelectedOfflineUser == null)
      {
        EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_NoOfflineUserSelected);
        return;
      }

      OfflineLogin offlineLogin = new OfflineLogin()
      {
        Id = SelectedOfflineUser.UserId,
        Pin = pin.ToHash()
      };

      await _cloudServiceProvider.LoginOffline(offlineLogin);
    }

    private bool CanLoginOffline(object arg)
    {
      return true;
    }

    /// <summary>
    /// OIDC login. It follows the same PIN rules as Login but re-enables login after success as
    /// well as after failure.
    /// </summary>
    private async void ContinueWithMyEvvodor()
    {
      IsLoginEnabled = false;

      if(IsNewOfflinePinEnabled && !CheckOfflineUserPin())
      {
        return;
      }

      if(!await _ioServiceProvider.Login())
      {
        IsLoginEnabled = true;
        return;
      }

      if(IsNewOfflinePinEnabled)
      {
        _cloudServiceProvider.SaveOfflineUser(GetOfflineUserPin());
      }

      IsLoginEnabled = true;
    }

    /// <summary>
    /// Returns false when GetOfflineUserPin rejects the PIN. It shows the invalid-PIN message and
    /// sets IsLoginEnabled back to true so the user can retry.
    /// </summary>
    private bool CheckOfflineUserPin()
    {
      var pin = GetOfflineUserPin();
      if(string.IsNullOrEmpty(pin))
      {
        EconLogger.Log.Debug($"Offline cloudLogin with PIN: {pin}");

        EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_PinInvalid);

        IsLoginEnabled = true;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns the hash of OfflinePin, or an empty string when the PIN is rejected. For example,
    /// "1234" with repetition "1234" is hashed. "123" fails the length check, "12a4" fails
    /// int.TryParse, and "1234" with "1243" fails the ordinal comparison; each of these returns an
    /// empty string.
    /// </summary>
    private string GetOfflineUserPin()
    {
      if (OfflinePin?.Length == 4 &&
          int.TryParse(OfflinePin, out _) &&
          string.Compare(OfflinePin, OfflinePinRepetition, StringComparison.Ordinal) == 0)
      {
        EconLogger.Log.Debug("Offline Pin accepted");
        return OfflinePin.ToHash();
      }
      return string.Empty;
    }

    private bool CanContinueWithMyEvvodor()
    {
      return true;
    }
  }
}
