/*
 * Main-window view model that connects the shell to connections, cloud login, access levels and
 * the open XPA files. The constructor stores the injected services and subscribes to
 * event-aggregator events: CAN reconnect and disconnect, access-level and authentication changes,
 * access-period expiry, unsupported brands and fullscreen changes. It then runs InitViewModel,
 * which sets the initial toolbar and function flags, hooks the XPA container events and reads the
 * recent-file list. Parameter-settings views are kept in _componentContainerList by identifier.
 * They are disposed and removed when access levels change, when a brand's tab is dropped or when
 * an XPA container item is removed, and the list is only changed inside main-window dispatcher
 * calls. Most handlers report state by writing flags on CommandParam.ApplicationFunctionParams and
 * the toolbar view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Core.Logic.XPAHandler.Data;
using jalvetia.ex1.logicalMaster.configurationManager;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree;
using jalvetia.x1menutree.v00;
using jalvetia.systemfunctions;
using InTheHand.Net.Bluetooth;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Core.DataModel;
using Core.Logic.ProgrammerAccess;
using Core.Logic.ProgrammerAuthentication;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using belviVel;
using jalvetia_ex1_bbc_battery_statistic;
using jalvetia.monitortree;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Communication.RemoteAccess;
using DORRIFEN.DataTypes.Constants;
using DORRIFEN.DataTypes.Enums.Cloud;
using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.DataTypes.Events.Branding;
using DORRIFEN.DataTypes.Events.Cloud;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.DataTypes.Events.Notification;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.ViewModels.Features;
using DORRIFEN.ViewModels.Fullscreen.Settings;
using DORRIFEN.ViewModels.ParameterSettings;
using DORRIFEN.ViewModels.WebUpdate;
using Prism.Commands;
using Prism.Services.Dialogs;
using Application = System.Windows.Application;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Controls.DataModel.Text;
using Size = System.Windows.Size;
using DORRIFEN.Views.ParameterSettings;
using DORRIFEN.Views.RemoteDisplay;

namespace DORRIFEN.ViewModels.Main
{
    public partial class MainWindowViewModel : DisposableBaseViewModel
    {
        #region Fields
        /// <summary>
        /// Supplies the current brand and access level; used to decide remote-connect visibility
        /// and to log out when the access period expires.
        /// </summary>
        private readonly IBrandAccessLevelService _brandAccessLevelService;
        private readonly IEconCaching _caching;
        //Cloud implementation
        private readonly ICloudServiceProvider _cloudServiceProvider;
        /// <summary>
        /// Views shown in the detail area, each tagged with an Identifier; for
        /// ParameterSettingsView entries the view's DataContext view model is disposed before the
        /// entry is removed.
        /// </summary>
        private readonly List<ComponentContainer> _componentContainerList;
        /// <summary>
        /// Recent-file open command; the string argument is a file path handed to LoadRecentFile.
        /// </summary>
        private readonly DelegateCommand<string> _openXpaFileModelCommand;
        private readonly SearchPanelViewModel _searchPanelViewModel;
        private readonly SystemClockSettingsViewModel _systemClockSettingsViewModel;
        private readonly IMainToolBarViewModel _toolBarViewModel;
        private readonly IUICloudService _uiCloudService;
        private readonly INotificationDialogService _notificationDialogService;
        private readonly XpaInfoProvider _xpaInfoProvider;
        /// <summary>
        /// Cached Bluetooth probe result: null until IsBluetoothAvailable is first read, then true
        /// or false for the life of the view model.
        /// </summary>
        private bool? _bluetoothIsHere;
        private bool _bthConnected;
        private BthProxy _bthProxy;
        private CancellationTokenSource _cancelRemoteConnect;
        private bool _canConnected;
        private CanProxy _canProxy;
        private ChatDialog _chatDialog;
        private EventHandler<int> _chatDialogProgress;

        private MainWindowCommandParam _commandParam;
        private bool _connected;
        private bool _showDisconnectPopup;
        private bool _dataLoaded;
        private string _defaultParamFilePath;
        /// <summary>
        /// Detail view element that is hidden while fullscreen is open and shown again when it
        /// closes.
        /// </summary>
        private FrameworkElement _displayedDetailViewElement;
        private List<jalvetia.ex1.logicalMaster.errorHandling.Exception> _exceptionData;
        private bool _factoryDefaultsAvailable;
        private FeaturesViewModel _featuresVisibilityModel;
        public bool _isOnlineSystem;
        private bool _isPatchMode;
        /// <summary>
        /// Starts at Parameter, set in the constructor.
        /// </summary>
        private MainWindowCommandType _lastMenuScreen;
        private ObservableCollection<XpaTabItem> _loadedXpaFiles;
        private IEconMainWindow _mainWindowDialog;
        /// <summary>
        /// Menu tree keyed by a uint, exposed unchanged as ParameterTree.
        /// </summary>
        private Dictionary<uint, List<X1MenuNode>> _menuTreeData;
        private MappedIoConfig _mioConfig;
        private ModelRoot _modelRoot;
        private List<X1NetTopoDevice> _netTopoDevs;
        private ProgrammerStateMachineHandler _programmerStateMachineHandler;
        private RemoteDisplayView _remoteDisplayView;
        private bool _remoteErrorShown;
        private RemoteProxy _remoteProxy;
        private SystemFunctionData _systemFunctionData;
        private string _version;
        private XpaDataContainer _xpaDataContainer;
        private string _photoAlbumPath = "";
        #endregion // Fields

        #region Local Members 
        public INotificationDialogService NotificationDialogService => _notificationDialogService;
        public XpaInfoProvider XpaInfoProvider => _xpaInfoProvider;
        public Dictionary<uint, List<X1MenuNode>> ParameterTree => _menuTreeData; 
        public List<X1NetTopoDevice> NetTopoDevices => _netTopoDevs;
        public string PhotoAlbumPath => _photoAlbumPath;
        /// <summary>
        /// Maps each of the three handled validation failures to a resource key for the user
        /// message and a log text; any other SystemValidationResponse has no entry here.
        /// </summary>
        private readonly Dictionary<SystemValidationResponse, (string xpaResource, string logInfo)> _validationResponses = new()
        {
            { SystemValidationResponse.InvalidBranding, ("Msg_XpaOpenNotPossibleMissingBranding", "XPA file branding is NOT valid!") },
            { SystemValidationResponse.TargetHwNotCompatible, ("Msg_XpaOpenNotPossibleHwNotCompatible", "Xpa's Target HW Hardware is NOT compatible!") },
            { SystemValidationResponse.TargetSystemNotCompatible, ("Msg_XpaOpenNotPossibleSystemNotCompatible", "Xpa's target System is NOT compatible!") }
        };
        #endregion // Local Members  

        #region ViewModel Construction
        /// <summary>
        /// Handlers receive the container item and a flag and return a Task&lt;bool&gt;.
        /// </summary>
        public event Func<XpaContainerItem, bool, Task<bool>> SaveSeatRequested;
        /// <summary>
        /// Fields are assigned and subscriptions made before the arguments are checked, so a
        /// failing check throws ArgumentException only after the handlers are already subscribed.
        /// Only commandParam, cloudServiceProvider, toolBarViewModel, searchPanelViewModel and
        /// uiCloudService are checked; the other five may be null.
        /// </summary>
        public MainWindowViewModel(MainWindowCommandParam commandParam,
            ICloudServiceProvider cloudServiceProvider,
            IMainToolBarViewModel toolBarViewModel,
            SearchPanelViewModel searchPanelViewModel,
            FeaturesViewModel featuresVisibilityModel,
            IBrandAccessLevelService brandAccessLevelService,
            IUICloudService uiCloudService,
            IEconCaching caching,
            INotificationDialogService notificationDialogService,
            SystemClockSettingsViewModel systemClockSettingsViewModel)
        {
            _brandAccessLevelService = brandAccessLevelService;
           
            _cloudServiceProvider = cloudServiceProvider;
            _toolBarViewModel = toolBarViewModel;
            _searchPanelViewModel = searchPanelViewModel;
            _uiCloudService = uiCloudService;
            _caching = caching;
            _notificationDialogService = notificationDialogService;
            _componentContainerList = new List<ComponentContainer>();
            _xpaInfoProvider = new XpaInfoProvider();
            _netTopoDevs = new List<X1NetTopoDevice>();
            _systemClockSettingsViewModel = systemClockSettingsViewModel;
            // The null-conditional call lets a null clock settings view model pass without error.
            _systemClockSettingsViewModel?.StopAutomationTimer(null);
            _lastMenuScreen = MainWindowCommandType.Parameter;
            CommandParam = commandParam;
            FeaturesVisibilityModel = featuresVisibilityModel;
            // Created before InitViewModel so the command already exists when the main window
            // binds to it.
            _openXpaFileModelCommand = new DelegateCommand<string>(LoadFileCommandDelegate);
            // Without an event aggregator none of these handlers are subscribed, so connection,
            // access-level and fullscreen events never reach this view model.
            if(CurrentEventAggregator != null)
            {
                CurrentEventAggregator.GetEvent<ReconnectCanEvent>().Subscribe(ReconnectCanChanged);
                CurrentEventAggregator.GetEvent<DisconnectCanEvent>().Subscribe(DisconnectCanHandler);
                CurrentEventAggregator.GetEvent<DisconnectEvent>().Subscribe(DisconnectHandler);
                CurrentEventAggregator.GetEvent<DisconnectedEvent>().Subscribe(DisconnectedHandler);
                CurrentEventAggregator.GetEvent<AccessLevelChangedEvent>().Subscribe(AccessLevelChanged);
                CurrentEventAggregator.GetEvent<RemoteSubscriptionExpiredEvent>().Subscribe(RemoteSubscriptionExpiredChanged);
                CurrentEventAggregator.GetEvent<UserAuthenticationChangedEvent>().Subscribe(UserAuthenticationChanged);
                CurrentEventAggregator.GetEvent<UserAccessPeriodChangedEvent>().Subscribe(OnUserAccessPeriodChanged);
                CurrentEventAggregator.GetEvent<NotSupportedBrandEvent>().Subscribe(BrandNotSupported);
                CurrentEventAggregator.GetEvent<FullscreenClosedEvent>().Subscribe(OnFullscreenClosed);
                CurrentEventAggregator.GetEvent<FullscreenOpenedEvent>().Subscribe(OnFullscreenOpened);
            }

            // InitViewModel dereferences CommandParam and the toolbar view model, so it runs only
            // when these arguments are present.
            if (commandParam != null && cloudServiceProvider != null && toolBarViewModel != null && searchPanelViewModel != null &&
                uiCloudService != null)
            {
                InitViewModel();
            }
            else
            {
                throw new ArgumentException("Provided arguments are not valid");
            }

          
                // This subscription goes through App.ResolveEventAggregator, not
                // CurrentEventAggregator, and is reached only when the argument check above did
                // not throw.
                App.ResolveEventAggregator?.GetEvent<LanguageChangedEvent>().Subscribe((obj) =>
                {
                    SetTheLanguage(obj);
                });

        }

        /// <summary>
        /// Disconnects flagged as application level are skipped; any other disconnect refreshes the
        /// connect features with true.
        /// </summary>
        private void DisconnectedHandler(DisconnectedEventArgs obj)
        {
            if (!obj.ApplicationLevel)
            {
                RefreshConnectFeatures(true);
            }
        }

        /// <summary>
        /// Only the active tab is closed, and only when the active container's header brand equals
        /// the unsupported brand; other open tabs with that brand are left as they are.
        /// </summary>
        private void BrandNotSupported(NotSupportedBrandEventArgs obj)
        {
            if (XpaDataContainerBase.Current()?.XpaHeaderData?.BrandId == obj.BrandId)
            {
                DeleteXPATab(XpaDataContainerBase.ActiveContainerName);
            }
        }

        /// <summary>
        /// async void lets the event aggregator call this directly; it returns to its caller at the
        /// first await inside LanguageChange.
        /// </summary>
        private async void SetTheLanguage(LanguageChangedEventArgs obj)
        {
            await LanguageChange(obj);
        }


        /// <summary>
        /// Adapts the DelegateCommand's void callback to the Task-returning LoadRecentFile.
        /// </summary>
        private async void LoadFileCommandDelegate(string filePath)
        {
            await LoadRecentFile(filePath);
        }
        #endregion // ViewModel Construction

        #region Local Methods

        /// <summary>
        /// Resolved from the application container on each access rather than kept in a field.
        /// </summary>
        private ICompositeService CompositeService => App.ResolveInstance<ICompositeService>();

        #endregion // Local Methods

        #region Dependency Properties

        /// <summary>
        /// Its ApplicationFunctionParams are the flags that most handlers in this class write to
        /// drive the UI.
        /// </summary>
        public MainWindowCommandParam CommandParam
        {
            get => _commandParam;
            set => SetProperty(ref _commandParam, value);
        }

        /// <summary>
        /// The enabled flags of the menu and toolbar items, bound by the main window.
        /// </summary>
        public IMainToolBarViewModel ToolBarViewModel => _toolBarViewModel;

        public FeaturesViewModel FeaturesVisibilityModel
        {
            get => _featuresVisibilityModel;
            set => SetProperty(ref _featuresVisibilityModel, value);
        }

        public AuthenticationStateMachineProvider AuthenticationProvider { get; set; }

        public ObservableCollection<XpaTabItem> LoadedXpaFiles { 
            get => _loadedXpaFiles;
            set => SetProperty(ref _loadedXpaFiles, value); 
        }

        public BatteryStatisticData BatteryStatistics { get; private set; }
        public MonitorRoot MonitorRoot { get; private set; }
        public Dictionary<uint, List<MonitorNode>> MonitorTree { get; private set; }
        public ProgrammerStateMachineHandler ProgrammerStateMachine => _programmerStateMachineHandler;
        public SystemFunctionData SystemFunctionData => _systemFunctionData;
        public bool RemoteConnected { get; private set; }

        /// <summary>
        /// Probes BluetoothRadio.PrimaryRadio once and caches the result. A probe that throws is
        /// logged and cached as false, so later reads do not retry. For example, with no radio
        /// present this yields false and InitViewModel disables the Bluetooth connect button.
        /// </summary>
        private bool IsBluetoothAvailable
        {
            get
            {
                try
                {
                    _bluetoothIsHere ??= BluetoothRadio.PrimaryRadio != null;
                }
                catch (System.Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    _bluetoothIsHere = false;
                }

                return _bluetoothIsHere ?? false;
            }
        }
        #endregion // Dependency Properties

        #region Event Handling

        /// <summary>
        /// Counterpart of OnFullscreenOpened: makes the element and its ContentControl parent
        /// visible again.
        /// </summary>
        private void OnFullscreenClosed(FullscreenClosedEventArgs obj)
        {
            if (_displayedDetailViewElement != null)
            {
                _displayedDetailViewElement.Visibility = Visibility.Visible;

                if (_displayedDetailViewElement.Parent is ContentControl parent)
                {
                    parent.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The element is collapsed and takes no layout space, while the parent is only Hidden and
        /// so keeps its space in the layout.
        /// </summary>
        private void OnFullscreenOpened(FullscreenOpenedEventArgs fullscreenOpenedEventArgs)
        {
            if (_displayedDetailViewElement != null)
            {
                _displayedDetailViewElement.Visibility = Visibility.Collapsed;

                if (_displayedDetailViewElement.Parent is ContentControl parent)
                {
                    parent.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion // Event Handling

        #region Destructor and Dispose
        /// <summary>
        /// The finalizer path passes false, so the managed cleanup in Dispose is skipped.
        /// </summary>
        ~MainWindowViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// With disposing true this removes the parameter settings view, cleans up and disposes the
        /// GobexHandler instance, clears the main window reference and disposes the XPA container.
        /// The base Dispose is reached only when disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveParameterSettingsView();
                // GetInstance may return null; when it does, both cleanup calls are skipped.
                var instance = GobexHandler.GetInstance();
                instance?.CleanupConnection();
                instance?.Dispose();
                if (_mainWindowDialog != null)
                {
                    Clear();
                    _mainWindowDialog = null;
                }

                // Setting the field to null afterwards means a second Dispose call does not
                // dispose the container again.
                _xpaDataContainer?.Dispose();
                _xpaDataContainer = null;
            }

            if (!disposing) base.Dispose(disposing);
        }
        #endregion

        #region Event Listener and Event Handler implementation
        /// <summary>
        /// Shows the subscription warning; the event arguments are not read.
        /// </summary>
        public void RemoteSubscriptionExpiredChanged(RemoteSubscriptionExpiredEventArgs remoteSubscriptionExpiredEventArgs)
        {
            EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Msg_Remote_SubscribtionNotValid);
        }

        /// <summary>
        /// Logout re-activates parameters, clears the cloud user, hides remote connect and marks
        /// the user logged out. Otherwise the display name is built as "First Last" and
        /// UserLoggedIn is set to true. With status Unauthorized it is then set back to false, so
        /// the name is still shown but the user counts as not logged in.
        /// </summary>
        private void UserAuthenticationChanged(UserAuthenticationChangedEventArgs userAuthenticationChangedEventArgs)
        {
            if (userAuthenticationChangedEventArgs.AuthenticationStatus == UserAuthenticationStatus.Logout)
            {
                CommandParam.ApplicationFunctionParams.ParameterActivated = true;
                CommandParam.ApplicationFunctionParams.CloudUser = string.Empty;
                _toolBarViewModel.IsRemoteConnectVisible = false;
                CommandParam.ApplicationFunctionParams.UserLoggedIn = false;
            }
            else
            {
                CommandParam.ApplicationFunctionParams.CloudUser = userAuthenticationChangedEventArgs.UserDetails.FirstName + " " +
                                                                   userAuthenticationChangedEventArgs.UserDetails
                                                                       .LastName;
                CommandParam.ApplicationFunctionParams.UserLoggedIn = true;

                if (userAuthenticationChangedEventArgs.UserDetails.StatusCode == ResponseStatusCode.Unauthorized)
                {
                    CommandParam.ApplicationFunctionParams.UserLoggedIn = false;
                }
            }
        }

        /// <summary>
        /// Retries a CAN connect until DoConnect returns true or more than 30000 ms have passed
        /// since start (30000 × TicksPerMillisecond = 300,000,000 ticks). The time check runs only
        /// after each awaited attempt, so an attempt that is still running is never cut off, and
        /// this loop adds no pause between attempts.
        /// </summary>
        private async void ReconnectCanChanged(ReconnectCanEventArgs reconnectCanEventArgs)
        {
            bool couldConnect = false;
            DateTime start = DateTime.Now;
            while (!couldConnect)
            {
                couldConnect = await DoConnect(ConnectingType.Can, false);
                if ((DateTime.Now - start).Ticks > 30000 * TimeSpan.TicksPerMillisecond)
                {
                    EconLogger.Log.Debug("Connecting timeout (1000 ms * 30 = 30s)!");
                    break;
                }
            }
        }
        /// <summary>
        /// The whole handler runs on the main window's dispatcher, because it disposes views and
        /// changes toolbar state. The first two cases each do their own cleanup and then jump to
        /// the common tail, and any other reason throws ArgumentOutOfRangeException inside the
        /// dispatcher callback.
        /// </summary>
        private async void AccessLevelChanged(AccessLevelChangedEventArgs accessLevelChangedEventArgs)
        {
            await _mainWindowDialog.CurrentWindow.Dispatcher.InvokeAsync(() =>
            {
                EconLogger.Log.Debug(String.Format("Reason for changing the access level: {0}, Access Level: {1}, Max. Access Level: {2}",
                                                   accessLevelChangedEventArgs.AccessLevelChangedReason,
                                                   accessLevelChangedEventArgs.AccessLevel,
                                                   accessLevelChangedEventArgs.MaxAccessLevel));
                //Close open views
                CloseMonitoredParameterListWindow();

                switch (accessLevelChangedEventArgs.AccessLevelChangedReason)
                {
                    case AccessLevelChangedEnum.CurrentAccessLevelChanged:
                        ResetViewsForAllXpaTabsWithSameBrandId();
                        // The goto skips the AllAccessLevelsChanged case, so here only the views
                        // for the active brand's tabs are removed, not the whole container list.
                        goto case AccessLevelChangedEnum.AccessLevelNotChanged;
                        // Intentional fall through.
                    case AccessLevelChangedEnum.AllAccessLevelsChanged:
                        ClearComponentContainerList();
                        goto case AccessLevelChangedEnum.AccessLevelNotChanged;
                        //Intentional fall through
                    case AccessLevelChangedEnum.AccessLevelNotChanged:
                        DisableHiddenTopButtons();
                        DisplaySelectedControl();
                        // Passes noBrand as true when no brand is current, which makes
                        // CheckRemoteAccessAllowed use the cloud user's access list instead of the
                        // feature translator.
                        _toolBarViewModel.IsRemoteConnectVisible = CheckRemoteAccessAllowed(_brandAccessLevelService?.CurrentBrand==null);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }

        /// <summary>
        /// Disposes the view models of all parameter-settings views, then clears the list, which
        /// also drops entries holding other control types. Invoke is synchronous, so the list is
        /// empty when this returns.
        /// </summary>
        private void ClearComponentContainerList()
        {
            _mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(() =>
            {

                // FindAll returns a separate list, so removing entries inside the loop does not
                // change the collection being enumerated.
                var containers = _componentContainerList.FindAll(container => container.Control is ParameterSettingsView);

                foreach (var cont in containers)
                {
                    var view = cont.Control as ParameterSettingsView;
                    var vm = view.DataContext as ParameterSettingsViewModel;
                    vm?.Dispose();
                    _componentContainerList.Remove(cont);
                }

                _componentContainerList.Clear();
            });
        }

        /// <summary>
        /// Removes the views of every open XPA item that shares the active item's brand, so none of
        /// them keeps a view built under the previous access level. Nothing happens when no item is
        /// active.
        /// </summary>
        private void ResetViewsForAllXpaTabsWithSameBrandId()
        {
            var currentContainerItem = XpaDataContainerBase.Current();
            if (currentContainerItem != null)
            {
                var identifiers = XpaDataContainerBase.FindContainerItemsForBrandId(currentContainerItem.XpaHeaderData.BrandId);
                RemoveContainersForIdentifiers(identifiers);
            }
        }

        /// <summary>
        /// Disposes and removes the container containing the view for the provided identifier.
        /// </summary>
        /// <param name="identifiers">the identifier extracted from xpa path</param>
        private void RemoveContainersForIdentifiers(List<string> identifiers)
        {
            // For each identifier, the first matching parameter-settings entry has its view model
            // disposed. RemoveAll then drops every remaining entry with that identifier, whatever
            // its control type. An empty list does nothing.
            _mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(() =>
            {
                foreach (var identifier in identifiers)
                {
                    var container = _componentContainerList.Find(container => container.Control is ParameterSettingsView && container.Identifier == identifier);

                    if (container != null)
                    {
                        var view = container.Control as ParameterSettingsView;
                        var vm = view.DataContext as ParameterSettingsViewModel;
                        vm?.Dispose();
                        _componentContainerList.Remove(container);
                    }

                    _componentContainerList.RemoveAll(container => container.Identifier == identifier);
                }
            });
        }

        /// <summary>
        /// Same action as DisconnectHandler; both events end in DoDisconnect.
        /// </summary>
        private void DisconnectCanHandler(DisconnectCanEventArgs disconnectCanEventArgs)
        {
          DoDisconnect();
        }

        private void DisconnectHandler(DisconnectEventArgs disconnectEventArgs)
        {
            DoDisconnect();
        }

        /// <summary>
        /// The countdown is shown as days, hours and minutes, so 1 day 2 h 5 min becomes "01 -
        /// 02:05".
        /// </summary>
        private void OnUserAccessPeriodChanged(UserAccessPeriodChangedEventArgs userAccessPeriodChangedEventArgs)
        {
            CommandParam.ApplicationFunctionParams.CloudUserTimeout = userAccessPeriodChangedEventArgs.CountDownTimeout.ToString(@"dd\ \-\ hh\:mm");
            // The user is logged out only when the access period has expired and some access level
            // is still set, so repeated expiry events do nothing once the level is back at user.
            if (userAccessPeriodChangedEventArgs.IsAccessPeriodExpired && _brandAccessLevelService.CurrentAccessLevel != EAccessLevel.EE_AL_USER)
            {
                _brandAccessLevelService.LogOut();

                CommandParam.ApplicationFunctionParams.ParameterActivated = true;
                if (CommandParam.ApplicationFunctionParams.IsConnected || CommandParam.ApplicationFunctionParams.XPAFileLoaded)
                {
                    // Called for the access level that is current after LogOut; the returned nodes
                    // are discarded.
                    _ = MenuDataProvider.GetMenuNodes(_brandAccessLevelService.CurrentAccessLevel);
                    // InvokeAsync is not awaited, so the message below can be shown before the
                    // functions are re-enabled on the UI thread.
                    _mainWindowDialog.CurrentWindow.Dispatcher.InvokeAsync(() =>
                    {
                        EnableApplicationFunctions();
                    });
                }

                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_VersionAccessExpired);
            }
        }

        /// <summary>
        /// The remaining seconds are formatted as hours, minutes and seconds of day, so 3725 gives
        /// "01:02:05". The day part is dropped: 90000 s (1 day 1 h) shows as "01:00:00".
        /// </summary>
        private void RemoteTimeoutCountdown(object sender, int countdown)
        {
            CommandParam.ApplicationFunctionParams.RemoteConnectionTimeout = TimeSpan.FromSeconds(countdown).ToString("hh\\:mm\\:ss");
        }
        #endregion

        #region Private Methods Implementation
        /// <summary>
        /// OEM mode hides the developer and factory access levels, and cloud modes enable the
        /// cloud-online feature and lock the access level selector. Functions are enabled first,
        /// and the top buttons are then disabled at the end, so they start disabled whatever
        /// EnableApplicationFunctions set.
        /// </summary>
        private void InitViewModel()
        {
            if (EconConditional.IsOemMode)
            {
                CommandParam.ApplicationFunctionParams.EE_AL_DEVELOPER_Visibility = Visibility.Hidden;
                CommandParam.ApplicationFunctionParams.EE_AL_FACTORY_Visibility = Visibility.Hidden;
            }

            if (EconConditional.IsCloudMode || EconConditional.IsCloudModeDeveloper)
            {
                FeaturesVisibilityModel.CurrentBrandModel.FeaturesAvailability.CloudOnline = true;
                CommandParam.ApplicationFunctionParams.SetAccessLevelEnabled = false;
            }

            CreateCommand();
            EnableApplicationFunctions();

            // A null MainWindow leaves the field null. A main window of another type makes the
            // cast throw InvalidCastException.
            _mainWindowDialog = (IEconMainWindow)Application.Current?.MainWindow;

            if (_mainWindowDialog is Window window)
            {
                // ContentRendered is hooked only when the main window is a WPF Window;
                // OnContentRendered then runs the login or web-update check.
                window.ContentRendered += OnContentRendered;
            }

            CommandParam.ApplicationFunctionParams.WebIsAvailable = CheckWebIsAvailable();
            
            CommandParam.ApplicationFunctionParams.ConnectBthTooltip = AppResources.Msg_Connect_with_bluetooth;
            CommandParam.ApplicationFunctionParams.ConnectCanTooltip = AppResources.Msg_Connect_with_can;
            CommandParam.ApplicationFunctionParams.GeneralFunctionsAvailable = true;
            CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
            // Initial indicator colour for the Disconnected programmer state.
            CommandParam.ApplicationFunctionParams.ProgrammerAccessStateColor =
                SetProgrammerAccessStateColor(new StateInfo { TriggeredState = State.Disconnected });

            _toolBarViewModel.IsCanConnectEnabled = true;
            _toolBarViewModel.IsBluetoothConnectEnabled = IsBluetoothAvailable;

            // Shared container instance; the removal event drives RemoveContainersForIdentifiers,
            // and the added event has an empty handler.
            _xpaDataContainer = XpaDataContainer.getInstance();
            _xpaDataContainer.ContainerItemAdded += AddedContainer;
            _xpaDataContainer.ContainerItemRemoved += RemovedContainer;

            _xpaInfoProvider.ReadRecentFileList();
            // The recent-files menu is enabled only when at least one entry was read.
            CommandParam.ApplicationFunctionParams.RecentFilesEnabled = _xpaInfoProvider.RecentFiles.Count > 0;

            DisableAllTopButtons();

            EconLogger.Log.Trace(EconEnvironment.GetApplicationInfo + " started");

        }

        /// <summary>
        /// A logged-in user with a current brand gets the answer from the feature translator for
        /// RemoteCanConnect. Otherwise every access entry of the cloud user is scanned, and any
        /// entry whose level, compared as uint, is at least the RemoteCanConnect write level grants
        /// access. For example, level 3 against write level 2 gives true. With no user details or
        /// no matching feature the result is false.
        /// </summary>
        private bool CheckRemoteAccessAllowed(bool noBrand=false)
        {
            var retVal = false;
            if (CommandParam.ApplicationFunctionParams.UserLoggedIn && !noBrand)
            {
                retVal = App.ResolveInstance<FeatureEnabledTranslator>()[Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.RemoteCanConnect];
            }
            else
            {
                if (_cloudServiceProvider != null && _cloudServiceProvider.CurrentUserDetails != null && _cloudServiceProvider.CurrentUserDetails.Access != null)
                {
                    foreach (var access in _cloudServiceProvider.CurrentUserDetails.Access)
                    {
                        var rc = access.FeatureAccess?.Find(featureType => featureType.Feature == Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.RemoteCanConnect);
                        if (rc != null)
                        {
                            if ((uint)(access.AccessLevel) >= (uint)(rc.WriteAccessLevel))
                            {
                                retVal = true;
                            }
                        }
                    }

                }
            }
            return retVal;
        }
        /// <summary>
        /// True only when online, when the assist subscription has not expired and when neither
        /// Bluetooth nor CAN is connected. Expiry is checked only in cloud developer mode, and
        /// without a cloud provider the system counts as online.
        /// </summary>
        private bool CheckRemoteAccessValidity()
        {
            var isIasSubscriptionExpired = false;

            if (EconConditional.IsCloudModeDeveloper)
            {
                if (_cloudServiceProvider != null)
                {
                    isIasSubscriptionExpired = _cloudServiceProvider.GetIAssistSubscriptionEnd() < DateTime.Now;
                }
            }

            var isOnline = true;
            if(_cloudServiceProvider != null)
            {
                // The internet check runs on the thread pool, and its result is waited for before
                // isOnline is read below.
                isOnline = Task.Run(async () =>
                {
                    return await _cloudServiceProvider.HasInternetConnection();
                }).GetAwaiter().GetResult();
            }
            return isOnline && !isIasSubscriptionExpired && !CommandParam.ApplicationFunctionParams.IsBthConnected && !CommandParam.ApplicationFunctionParams.IsCanConnected;
        }

        /// <summary>
        /// Wraps the single removed identifier in a list so that the shared removal routine can
        /// dispose its views.
        /// </summary>
        private void RemovedContainer(object sender, XpaContainerItem removedContainer)
        {
            if (removedContainer != null)
            {
                var identifiers = new List<string> { removedContainer.Identifier };
                RemoveContainersForIdentifiers(identifiers);
            }
        }

        private void AddedContainer(object sender, XpaContainerItem container)
        {
        }

        /// <summary>
        /// In cloud modes it tries an automatic login and shows the login dialog when automatic
        /// login is not possible or fails. Otherwise it checks for a web update. In both cases
        /// CheckApplicationParameter runs afterwards.
        /// </summary>
        private async void OnContentRendered(object sender, EventArgs eventArgs)
        {
            if (EconConditional.IsCloudMode || EconConditional.IsCloudModeDeveloper)
            {
                if (_cloudServiceProvider.CanCloudAutomaticLogin)
                {
                    if (!await _cloudServiceProvider.CloudAutomaticLogin())
                    {
                        _uiCloudService.ShowLogin();
                    }
                }
                else
                {
                    _uiCloudService.ShowLogin();
                }
            }
            else
            {
                CheckWebUpdate();
            }
            CheckApplicationParameter();
        }

        /// <summary>
        /// An update dialog needs three things: the setting enabled, revision type "2" and web
        /// access. The available-versions info must also be present, and CheckForNewVersion must
        /// report an update.
        /// </summary>
        private void CheckWebUpdate()
        {
            if (ApplicationStettingsProvider.ApplicationSettings.EnableWebUpdateCheck
                && VersionInfo.RevisionType.Equals("2")
                && CommandParam.ApplicationFunctionParams.WebIsAvailable)
            {
                var webUpdateViewModel = App.ResolveInstance<WebUpdateViewModel>();
                if (webUpdateViewModel.Model.AvailableEconVersionsInfo != null)
                {
                    webUpdateViewModel.CheckForNewVersion();
                    if (webUpdateViewModel.Model.UpdateIsAvailable)
                    {
                        DisplayWebUpdater();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the user picks Cancel. Yes saves the item under fileName, and No
        /// continues without saving. The prompt appears only for a changed item that is not an
        /// online-system tab. The value returned is whatever the dialog callback has set by the
        /// time ShowNotificationDialog returns.
        /// </summary>
        public bool TrySaveXpa(string fileName)
        {
            var continueTabRemove = true;
            var xpaDataItem = _xpaDataContainer.Search(fileName);
            if (xpaDataItem != null && xpaDataItem.HasChanged && !IsOnlineSystemTab(fileName))
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
                    AppResources.Msg_XpaHasChanged,
                    NotificationDialogButton.YesNoCancel,
                    (IDialogResult rt) =>
                    {
                        if (rt.Result == ButtonResult.Yes)
                        {
                            _xpaDataContainer.Save(xpaDataItem, fileName);
                            continueTabRemove = true;
                        }
                        else if (rt.Result == ButtonResult.Cancel)
                        {
                            //Cancel
                            continueTabRemove = false;
                        }
                        else
                        {
                            continueTabRemove = true;
                        }
                    });
            }
            return continueTabRemove;
        }

        #endregion // Private Methods Header
    }
}
