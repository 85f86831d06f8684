/*
 * Presenter behind the main window: it turns the window's single command binding into a dispatcher
 * for connecting, XPA file handling, dialogs, access levels and cloud actions, and keeps the
 * connection flags and loaded XPA containers in step with the bound data context. The constructor
 * subscribes to the global message distributor, starts with an undefined access level, wires
 * cloud-access callbacks, hooks the window's Loaded event and fills the recent-file list. XPA tab
 * handling shares the active container name and the tab list in _xpaInfoProvider, so closing,
 * loading and selecting tabs each update both. Dispatcher messages received through GetMessage
 * trigger UI rebuilds, CAN reconnect attempts or disconnects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using jalvetia.ex1.logicalMaster.communication;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree.v00;
using jalvetia.monitortree;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Communication.RemoteAccess;
using DORRIFEN.Controls.DataModel;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Core.Logic.ProgrammerAuthentication;
using Core.Logic.ProgrammerAccess;
using Core.Logic.XPAHandler;
using DORRIFEN.Logic.CloudService;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Dialogs;
using DORRIFEN.Communication;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Controls;
using MessageHandler.Interface;
using Jalvetia.Econ.Core.Utilities.Logging;
using DORRIFEN.Data;
using Jalvetia.Drarodex.Output;
using System.Linq;
using Jalvetia.Econ.Core.DataModel;
using System.IO;
using Jalvetia.Econ.Core.Logic;
using DORRIFEN.Data;
using MessageHandler;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.DataModel;
using SettingsSelectorConfig = Jalvetia.Econ.Core.DataModel.SettingsSelector.SettingsSelectorConfig;
using Jalvetia.Econ.Core.Utilities.Caching;
using jalvetia_ex1_bbc_battery_statistic;
using belviVel;
using jalvetia.systemfunctions;

namespace DORRIFEN.Logic
{
    public partial class MainWindowPresenter : IDisposable, IReceiveMessage
    {
        /// <summary>
        /// Assigned once in the constructor from the application-wide caching instance; the
        /// DeleteCache command clears it through a null-conditional call.
        /// </summary>
        private readonly IEconCaching _caching;                         // Caching Interface

        private AuthenticationStateMachineProvider _authenticationProvider = null;
        public AuthenticationStateMachineProvider AuthenticationProvider
        {
            get { return _authenticationProvider; }
            set { _authenticationProvider = value; }
        }
        
        private string _availableLanguages = null;
        private BatteryStatisticData _batteryStatistics = null;
        private bool? _bluetoothIsHere = null;
        /// <summary>
        /// Entries are cleared on access-level change and access expiry so DisplaySelectedControl
        /// rebuilds from scratch, and RemovedContainer prunes entries whose identifier matches a
        /// container taken out of the XPA data container.
        /// </summary>
        private readonly List<ComponentContainer> _componentContainerList = new List<ComponentContainer>();
        private bool _bthConnected = false;
        private BthProxy _bthProxy;
        private CancellationTokenSource _cancelRemoteConnect = null;
        private bool _canConnected = false;
        private CanProxy _canProxy;
        private ChatDialog _chatDialog;
        private EventHandler<int> _chatDialogProgress = null;
        private readonly CloudServiceProvider _cloudProvider;
        /// <summary>
        /// Any connection type sets this; while it is true every connect button acts as a
        /// disconnect, and clone is only enabled when it is true and no remote link is active.
        /// </summary>
        private bool _connected = false;
        private bool _dataLoaded = false;
        private string _defaultParamFilePath = null;
        private List<jalvetia.ex1.logicalMaster.errorHandling.Exception> _exceptionData = null;
        private bool _factoryDefaultsAvailable = false;
        private XpaHeaderDataBlock _headerInfo = null;
        private bool _isOnlineSystem = false;
        private bool _isPatchMode = false;
        private IDorrifenMainWindow _mainWindowDialog;
        private MenuItemPresenter _menuItemPresenter;
        private Dictionary<uint, List<X1MenuNode>> _menuTreeData = null;
        private MainWindowCommandTyps _lastMenuScreen = MainWindowCommandTyps.Parameter;
        private List<MenuModelNode> _metaData = null;
        private MappedIoConfig _mioConfig = null;
        private ModelRoot _modelRoot = null;
        private MonitorItemPresenter _monitorItemPresenter;
        private MonitorRoot _monitorRoot = null;
        private Dictionary<uint, List<MonitorNode>> _monitorTreeData = null;
        private List<X1NetTopoDevice> _netTopoDevs = new List<X1NetTopoDevice>();
        private string _photoAlbumPath;
        private ProgrammerStateMachineHandler _programmerStateMachineHandler;
        private bool _programmerstateOK = true;
        private bool _remoteConnected = false;
        private RemoteDisp _remoteDisplay;
        private bool _remoteErrorShown;
        private RemoteProxy _remoteProxy;
        private SystemFunctionData _systemFunctionData = null;
        private string _version = null;
        private XpaDataContainer _xpaDataContainer;
        /// <summary>
        /// Holds both the recent-file list read in the constructor and the open XPA tabs, and maps
        /// file names to tab indexes for the tab methods below.
        /// </summary>
        private readonly XpaInfoProvider _xpaInfoProvider = new XpaInfoProvider();
        /// <summary>
        /// Single binding object created with the presenter; the property has no setter, so the
        /// view always binds to this instance and all UI state is changed through its
        /// ApplicationFunctionParams and related members.
        /// </summary>
        public MainWindowCommandParam GetDataContext { get; } = new MainWindowCommandParam();


        /// <summary>
        /// If the passed window is not a WPF Window, OnActivated is never attached, so the login
        /// dialog and the parameter check do not run on load.
        /// </summary>
        public MainWindowPresenter(IDorrifenMainWindow econMainWindow)
        {
            _caching            = App.EconCaching;

            // From here on GetMessage receives distributed messages; the subscription is removed
            // only in the finalizer.
            App.GlobalMessageDistributer.AddSubscription(this);

            GetDataContext.ApplicationFunctionParams.EE_AL_DEVELOPER_Visibility = Visibility.Hidden;
            GetDataContext.ApplicationFunctionParams.EE_AL_FACTORY_Visibility = Visibility.Hidden;
            GetDataContext.ApplicationFunctionParams.EE_AL_CLOUD_Visibility = Visibility.Visible;

            GetDataContext.ApplicationFunctionParams.SetAccessLevelEnabled = false;
            // Access level starts undefined; the developer and factory entries are hidden above
            // and access-level selection is disabled.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_NOT_DEFINED;

            // The two delegates route cloud access expiry and the remaining-time updates back into
            // AccessPeriodExpired and AccessPeriodCountDown.
            _cloudProvider = new CloudServiceProvider
                             {
                                 NoAccess    = AccessPeriodExpired,
                                 CountDown   = AccessPeriodCountDown
                             };
            // The command object must exist on the data context before the view invokes any
            // button, because Command is its only function.
            CreateCommand();
            EnableApplicationFunctions();

            _mainWindowDialog = econMainWindow;
            if (_mainWindowDialog is Window mainWindow)
            {
                mainWindow.Loaded += OnActivated;
            }

            _programmerstateOK = true;

            GetDataContext.ApplicationFunctionParams.WebIsAvailable = CheckWebIsAvailable();

            GetDataContext.ApplicationFunctionParams.ConnectBthTooltip = Jalvetia.Econ.Resource.Localization.AppResources.Msg_Connect_with_bluetooth;
            GetDataContext.ApplicationFunctionParams.ConnectCanTooltip = Jalvetia.Econ.Resource.Localization.AppResources.Msg_Connect_with_can;
            GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = true;
            // CAN connect is always offered at start, Bluetooth only when BluetoothAvailable
            // reports an adapter.
            GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable();
            GetDataContext.ApplicationFunctionParams.GeneralFunctionsAvailable = true;
            GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;
            // The initial colour is computed from an undefined programmer state, as no state
            // machine has reported yet.
            GetDataContext.ApplicationFunctionParams.ProgrammerAccessStateColor =
                                     SetProgrammerAccessStateColor(new Core.Logic.ProgrammerAccess.StateInfo{TriggeredState = State.undefined});

            // The container is a shared instance; only removals change this presenter's state,
            // additions are ignored by AddedContainer.
            _xpaDataContainer = XpaDataContainer.getInstance();
            _xpaDataContainer.ContainerItemAdded += AddedContainer;
            _xpaDataContainer.ContainerItemRemoved += RemovedContainer;

            GetDataContext.RecentFiles = new ObservableCollection<RecentFileData>();
            // Each stored recent file path becomes one entry; entries are added as read, without a
            // check that the file still exists.
            foreach (string file in _xpaInfoProvider.ReadRecentFileList())
            {
                GetDataContext.RecentFiles.Add(new RecentFileData{ FileName = file});
            }
            DisableAllTopButtons();

            EconEnvironment.EconMessage(MessageHandler.MessageType.TRACE, EconEnvironment.GetApplicationInfo + " started");
        }

        /// <summary>
        /// Child presenters and the Gobex connection are released first; Clear runs while the
        /// window reference is still set, and the XPA container is nulled so a second Dispose skips
        /// it. The remote display is closed and dropped only if its window is open.
        /// </summary>
        public void Dispose()
        {
            _menuItemPresenter?.Dispose();
            _monitorItemPresenter?.Dispose();

            GobexHandler gobex = GobexHandler.GetInstance();
            if (gobex != null)
            {
                gobex.CleanupConnection();
                gobex.Dispose();
            }

            if (_mainWindowDialog != null)
            {
                Clear();
                _mainWindowDialog = null;
            }

            if (_xpaDataContainer != null)
            {
                _xpaDataContainer.Dispose();
                _xpaDataContainer = null;
            }

            if (_remoteDisplay != null && _remoteDisplay.DisplayWin != null)
            {
                _remoteDisplay.DisplayWin.Close();
                _remoteDisplay = null;
            }
        }

        /// <summary>
        /// Only DISPATCHER messages are handled, matched by exact text against the standardised
        /// constants; other types and texts are ignored. The method is async void, so the sender
        /// does not wait for the UI work or the reconnect loop to finish.
        /// </summary>
        public async void GetMessage(MessageProvider messageProvider)
        {
            if (messageProvider.Type == MessageType.DISPATCHER)
            {
                if (messageProvider.Text.Equals(StandardisedMessages.ACCESSLEVEL_CHANGED))
                {
                    // The body touches bound data and rebuilds controls, so it is marshalled onto
                    // the window's dispatcher; clearing the container list forces
                    // DisplaySelectedControl to build the view again for the new access level.
                    await _mainWindowDialog.CurrentWindow.Dispatcher.InvokeAsync(delegate
                    {
                        GetDataContext.ApplicationFunctionParams.ParameterActivated = true;
                        DisconnectRemoteDisplay();
                        _componentContainerList.Clear();
                        DisplaySelectedControl();
                    });
                }
                else if (messageProvider.Text.Equals(StandardisedMessages.REMOTE_SUBS_EXPIRED))
                {
                    EconEnvironment.EconMessage(MessageType.WARNING, Jalvetia.Econ.Resource.Localization.AppResources.Msg_Remote_SubscribtionNotValid);
                }
                else if (messageProvider.Text.Equals(StandardisedMessages.RECONNECTCAN))
                {
                    // CAN connects are retried back to back with no pause and without error
                    // dialogs, until one succeeds.
                    bool doneCanReconnect = false;
                    DateTime start = DateTime.Now;
                    while (!doneCanReconnect)
                    {
                        doneCanReconnect = await DoConnect(ConnectingType.Can, showErrorMessage: false);
                        // Elapsed time is checked after each attempt, so at least one attempt
                        // always runs and the last one may start just before the limit and end
                        // after it; one tick is 100 ns, so 300,000,000 ticks equal 30 s.
                        if ((DateTime.Now - start).Ticks > 300000000L) // 30 Sekunden max
                        {
                            break;
                        }
                    }
                }
                else if (messageProvider.Text.Equals(StandardisedMessages.DISCONNECTCAN))
                {
                    DoDisconnect(showDisconnectMessage: false );
                }
            }
        }

        /// <summary>
        /// The remaining seconds are shown as days, hours and minutes with seconds dropped; for
        /// example 90061 s (1 day, 1 h, 1 min, 1 s) becomes "01 - 01:01". The user name is
        /// refreshed only when credentials are returned.
        /// </summary>
        private void AccessPeriodCountDown(object sender, int countdown)
        {
            GetDataContext.ApplicationFunctionParams.CloudUserTimeout = TimeSpan.FromSeconds(countdown).ToString(@"dd\ \-\ hh\:mm");

            Jalvetia.Econ.Core.Logic.CloudClient.UserAccessLevelResponse response = CloudServiceProvider.GetAuthenticatedUserCredentials();
            if (response != null)
            {
                GetDataContext.ApplicationFunctionParams.CloudUser = response.UserName;
            }
        }

        /// <summary>
        /// Both the current and the maximum access level drop to undefined, but only if a level was
        /// set; the menu is reloaded for the undefined level and the view rebuilt only when a
        /// device is connected or an XPA file is loaded. The error message is posted in every case.
        /// </summary>
        private void AccessPeriodExpired(object sender, EventArgs eventArgs)
        {
            if (ApplicationStettingsProvider.ApplicationSettings.AccessLevel != EAccessLevel.EE_AL_NOT_DEFINED)
            {
                ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_NOT_DEFINED;
                ApplicationStettingsProvider.ApplicationSettings.MaxAccessLevel = EAccessLevel.EE_AL_NOT_DEFINED;

                if (GetDataContext.ApplicationFunctionParams.IsConnected ||
                    GetDataContext.ApplicationFunctionParams.XPAFileLoaded)
                {
                    MenuDataProvider.GetMenuNodes(ApplicationStettingsProvider.ApplicationSettings.AccessLevel);
                    // The rebuild is queued on the UI dispatcher without being awaited, so the
                    // error message below can appear before the view changes.
                    _mainWindowDialog.CurrentWindow.Dispatcher.InvokeAsync(delegate
                                                                    {
                                                                        _componentContainerList.Clear();
                                                                        DisplaySelectedControl();
                                                                        EnableApplicationFunctions();
                                                                    });
                }
            }
            EconEnvironment.EconMessage(MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.Msg_VersionAccessExpired);
        }

        /// <summary>
        /// Seconds are shown as hours, minutes and seconds; for example 3725 becomes "01:02:05".
        /// </summary>
        private void RemoteTimeoutCountdown(object sender, int countdown)
        {
            GetDataContext.ApplicationFunctionParams.RemoteConnectionTimeout = TimeSpan.FromSeconds(countdown).ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// True only when the machine is online, the remote subscription end has not passed and
        /// neither Bluetooth nor CAN is connected. Without a cloud provider the subscription counts
        /// as valid and the machine as online.
        /// </summary>
        private bool CheckRemoteAccessValidity()
        {
            bool subscriptionTimeExpired = false;
            if (_cloudProvider != null)
            {
                // The subscription end is compared with local time.
                subscriptionTimeExpired = _cloudProvider.GetIAssistSubscriptionEnd() < DateTime.Now;
            }

	        bool isOnline = true;
            if (_cloudProvider != null)
            {
                // The connectivity check runs on a worker thread and is waited for, so the return
                // statement below reads its result.
                isOnline = Task.Run(async () => await _cloudProvider.HasInternetConnection()).Result;
            }

            // For example, with internet available, a subscription ending tomorrow and a CAN link
            // active, the result is false because a local connection is already in use.
            return isOnline && !subscriptionTimeExpired && !GetDataContext.ApplicationFunctionParams.IsBthConnected && !GetDataContext.ApplicationFunctionParams.IsCanConnected;
        }

        /// <summary>
        /// Removes every entry with the same identifier, so zero or several entries may go.
        /// </summary>
        private void RemovedContainer(object sender, XpaContainerItem removedContainer)
        {
            _componentContainerList.RemoveAll(container => container.Identifier == removedContainer.Identifier);
        }

         /// <summary>
         /// Subscribed in the constructor but takes no action on added containers.
         /// </summary>
         private void AddedContainer(object sender, XpaContainerItem container)
        {
        }

        /// <summary>
        /// The finalizer is the only place the message subscription made in the constructor is
        /// removed.
        /// </summary>
        ~MainWindowPresenter()
        {
            App.GlobalMessageDistributer.DeleteSubscription(this);
        }

        /// <summary>
        /// Runs on the window's Loaded event: the login dialog is shown first, then the application
        /// parameters are checked.
        /// </summary>
        private void OnActivated(object sender, EventArgs eventArgs)
        {
            DisplayLoginDialog(true);
            CheckApplicationParameter();
        }

        /// <summary>
        /// The update check runs only when it is enabled in settings, the current metadata version
        /// equals the supported one and the web was reachable at startup; the updater dialog opens
        /// only if repository data was retrieved and a newer version is reported.
        /// </summary>
        private void CheckWebUpdate()
        {
            if (ApplicationStettingsProvider.ApplicationSettings.EnableWebUpdateCheck &&
                EconEnvironment.ECON_CURRENT_METADATAVERSION.Equals(EconEnvironment.ECON_SUPPORTED_METADATAVERSION) &&
                GetDataContext.ApplicationFunctionParams.WebIsAvailable)
            {
                WebUpdatePresenter updater = new WebUpdatePresenter(false);
                if (updater.DataContext.RepoEconVersionsInfo != null)
                {
                    updater.CheckForNewVersion();

                    if (updater.DataContext.UpdateIsAvailable)
                    {
                        DisplayWebUpdater();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a container that exists, has unsaved changes and is not the online-system
        /// file. On Yes the consistency is checked and the container saved; the model consistency
        /// check after it runs whatever the user answered.
        /// </summary>
        public void TrySaveXpa(string fileName)
        {
            XpaContainerItem currentContainer = _xpaDataContainer.Search(fileName);

            if (currentContainer != null && currentContainer.HasChanged && !IsOnlineSystem(fileName))
            {
                if (MessageBox.Show(Jalvetia.Econ.Resource.Localization.AppResources.Msg_XpaHasChanged,
                    Jalvetia.Econ.Resource.Localization.AppResources.Txt_Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    CheckConsistency(fileName);
                    _xpaDataContainer.Save(currentContainer, fileName, false);
                }

                // Parameter GUIDs are gathered from metadata at developer level, independent of
                // the current access level.
                List<MenuModelNode> metadata = GetMetaData(EAccessLevel.EE_AL_DEVELOPER);

                List<uint> parameterGuids = new List<uint>();
                foreach (MenuModelNode modelNode in metadata)
                {
                    parameterGuids.AddRange(modelNode.GetAllParameters().Select(parameter => parameter.Guid));
                }
                // Distinct removes GUIDs that appear under several menu nodes; each deviation
                // found is written as its own TRACE message.
                if (!_modelRoot.IsConsistent(out var findings, parameterGuids.Distinct().ToList()))
                {
                    EconEnvironment.EconMessage(MessageType.TRACE, "Saved XPA File '" + fileName + "' is NOT consistent! Deviations: ");
                    foreach (string finding in findings)
                    {
                        EconEnvironment.EconMessage(MessageType.TRACE, finding);
                    }
                }
            }
        }

        /// <summary>
        /// When tabs exist, the file is offered for saving, then removed from the container and the
        /// tab list, and the bound list is replaced by a new collection. The last remaining tab
        /// becomes active; closing one of three tabs leaves two and selects index 1. With no tabs
        /// left, all data and metadata are cleared and the top buttons disabled.
        /// </summary>
        public void DeleteXPATab(string fileName)
        {
            ObservableCollection<XpaTabItem> tabList = _xpaInfoProvider.GetXpaTabs;
            if (tabList != null && tabList.Count > 0)
            {
                TrySaveXpa(fileName);

                _xpaDataContainer.Remove(fileName);
                _xpaInfoProvider.RemoveXpaTab(fileName);
                GetDataContext.ApplicationFunctionParams.LoadedXPAFiles = new ObservableCollection<XpaTabItem>(_xpaInfoProvider.GetXpaTabs);
                int newTabSize = _xpaInfoProvider.GetXpaTabs.Count;
                if (newTabSize > 0)
                {
                    GetDataContext.ApplicationFunctionParams.SelectedXPAFileIndex = newTabSize - 1;
                    // Force is false, so SelectNewXPATab returns early if the remaining tab is
                    // already the active container.
                    SelectNewXPATab(_xpaInfoProvider.GetActiveXpaFile(newTabSize - 1), false);
                }
                if (newTabSize == 1)
                {
                    // With a single tab left there is nothing to clone between.
                    GetDataContext.ApplicationFunctionParams.SetCloneEnabled = false;
                }
                if (newTabSize == 0)
                {
                    Clear();
                    ClearMetaData();
                    EnableApplicationFunctions();
                    // An empty active name means no container is selected, so a later selection of
                    // any file is not skipped by the early return in SelectNewXPATab.
                    XpaDataContainerBase.ActiveContainerName = string.Empty;

                    DisableAllTopButtons();
                }
            }
            // Logged even when there were no tabs to close.
            EconEnvironment.EconMessage(MessageType.TRACE, "XPA File '" + fileName + "' closed");
        }

        public void ClearSearch()
        {
            GetDataContext.SearchDataContext.SearchText = string.Empty;
        }

        /// <summary>
        /// A null or empty name is ignored; a missing file produces an error and is dropped from
        /// the recent list; an already loaded file is left as it is without switching to its tab.
        /// </summary>
        public async Task LoadRecentFile(string aFileName)
        {
            if ((aFileName != null) && (aFileName != string.Empty))
            {
                if (!File.Exists(aFileName))
                {
                    EconEnvironment.EconMessage(MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.Msg_FileNotExists);
                    RemoveRecentFile(aFileName);
                }
                else
                {
                    if (!RecentFileAlreadyLoaded(aFileName))
                    {
                        _isOnlineSystem = false;
                        // The tab is added before loading, so the tab index lookup after the load
                        // can find the file name.
                        AddXpaTabSheet(aFileName, true, false);
                        // Clone is offered only for a local (CAN or Bluetooth) connection, not for
                        // a remote one.
                        GetDataContext.ApplicationFunctionParams.SetCloneEnabled = _connected &&
                                                                                   !_remoteConnected;
                        await LoadXpaFile(aFileName);
                        GetDataContext.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(aFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Unless forced, selecting the already active file does nothing. The active name is set
        /// before the null check, so a null or empty name still becomes the active name and updates
        /// the clone flag.
        /// </summary>
        public void SelectNewXPATab(string aFileName, bool force = false)
        {
            if (XpaDataContainerBase.ActiveContainerName == aFileName && !force)
            {
                return;
            }

            XpaDataContainerBase.ActiveContainerName = aFileName;

            // This first clone flag depends only on whether the file is the online system; it is
            // overwritten below once the container is found.
            GetDataContext.ApplicationFunctionParams.SetCloneEnabled = IsOnlineSystem(aFileName) == false && !_remoteConnected;
            _isOnlineSystem = IsOnlineSystem(aFileName);

            if ((aFileName != null) && (aFileName != string.Empty))
            {
                XpaContainerItem currentData = _xpaDataContainer.Search(aFileName);
                if (currentData == null)
                {
                    // A file without a container keeps the new active name but the view is not
                    // rebound.
                    return;
				} 

                XpaDataBinding(currentData, aFileName);
                DisplaySelectedControl();

                GetDataContext.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(aFileName);
                // Clone needs a local connection and a selected tab other than index 0.
                GetDataContext.ApplicationFunctionParams.SetCloneEnabled = _connected && !_remoteConnected && GetDataContext.ApplicationFunctionParams.SelectedXPAFileIndex > 0;
            }
        }

        /// <summary>
        /// Encapsulates the FirmwareData into a new XpaContainerItem.
        /// </summary>
        private XpaContainerItem CurrentXpaContainerItemData(FirmwareData aData)
        {
            // Built from the firmware's default and active text and help dictionaries for the
            // current language; this one instance is set on the model and monitor roots, while the
            // container receives a separately constructed storage from it.
            SystemLanguageStorage textContainer = new SystemLanguageStorage(
                    aData._defaultTextDictStorage,
                    aData._activeTextDictStorage,
                    aData._defaultHelpTextDictStorage,
                    aData._activeHelpTextDictStorage,
                    ProtoApplicationContext.CurrentLanguage);

            Dictionary<ELanguage, Dictionary<uint, string>> additionalText          = new Dictionary<ELanguage, Dictionary<uint, string>>();
            Dictionary<ELanguage, Dictionary<uint, string>> additionalHelp          = new Dictionary<ELanguage, Dictionary<uint, string>>();

            // Each additional language gets its texts and help texts preloaded; Dictionary.Add
            // throws if a language is listed twice.
            foreach (ELanguage language in FilePreloadContentProvider.AdditionalLanguages)
            {
                Dictionary<uint, string> preloadedTexts = FilePreloadContentProvider.DoDeserializeTextsFileToDict(language);
                Dictionary<uint, string> preloadedHelpTexts = FilePreloadContentProvider.DoSerializeHelpfileToDict(language);

                additionalText.Add(language, preloadedTexts);
                additionalHelp.Add(language, preloadedHelpTexts);
            }

            aData.Modelroot.SetTextContainer(textContainer);
            aData.Monitorroot.SetTextContainer(textContainer);

            // Besides the firmware data, the container takes _headerInfo, _exceptionData, _version
            // and a new list of the current _netTopoDevs, so these fields must be set before this
            // call. HasChanged starts true, so TrySaveXpa asks to save even an untouched
            // container.
            XpaContainerItem tmpContainer = new XpaContainerItem
                                            {
                                                SystemXfwList = aData.SystemsXfw,
                                                XpaHeaderData = _headerInfo,
                                                Modelroot = aData.Modelroot,
                                                Monitorroot = aData.Monitorroot,
                                                SeatConfiguration = aData.Seatconfig,
                                                SeatConfigurationOriginal = aData.Seatconfig.Clone(),
                                                MioConfig = aData.MioConfig,
                                                MenuTree = aData.LoadedMenuLevels,
                                                MonitorTree = aData.LoadedMonitorLevels,
                                                BatteryStatistics = aData.BatteryStatistics,
                                                ExceptionData = _exceptionData,
                                                DeviceList = new List<X1TopoDevice>(_netTopoDevs),

                                                CurrentLanguage = ProtoApplicationContext.CurrentLanguage,
                                                TextContainer = new SystemLanguageStorage(textContainer),
                                                AdditionalText = additionalText,
                                                AdditionalHelp = additionalHelp,

                                                MetaStore = aData.MetaStore,
                                                SeatPresets = aData.SeatPresets,
                                                SeatPresetUpdateNr = aData.SeatPresetsUpdateNo,

                                                ParameterValueData = ParameterValueHandler.ParameterValueData,
                                                StrParameter = ParameterValueHandler.GetStringParameterList(aData.Modelroot),
                                                Version = _version,

                                                FilePreloadContentContainer = FilePreloadContentContainer.CreateContainer(),
                                                HasChanged = true
                                            };

            return tmpContainer;
        }

        /// <summary>
        /// Only the file name part is compared, with case-sensitive string equality, so a file of
        /// that name in any folder counts as the online system.
        /// </summary>
        private static bool IsOnlineSystem(string aFileName)
        {
            return Path.GetFileName(aFileName) == EconEnvironment.ONLINESYSTEMFILE;
        }

        /// <summary>
        /// The bound command forwards every button press to Command.
        /// </summary>
        private void CreateCommand()
        {
            MainWindowCommand command = new MainWindowCommand
                                        {Function = Command};
            GetDataContext.MainWindowCommand = command;
        }

        /// <summary>
        /// NotDefined is rejected with false; any other type starts the dispatcher without awaiting
        /// it, so true is returned before the action has finished.
        /// </summary>
        private bool Command(MainWindowCommandTyps parameter)
        {
            switch (parameter)
            {
                case MainWindowCommandTyps.NotDefined:
                    return false;
            }
            InvokeButtonCommandEvent(parameter).ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// Most commands stop the monitor refresh timer first; the listed ones keep it running.
        /// Only the file, clone, export and configuration-upload actions are awaited; the rest are
        /// synchronous calls or async void methods. Commands without a case still reach the refresh
        /// at the end.
        /// </summary>
        private async Task InvokeButtonCommandEvent(MainWindowCommandTyps aCommandType)
        {
            if (aCommandType != MainWindowCommandTyps.Monitor &&                // keep monitor timer running, if button menu or monitor function is pressed
                aCommandType != MainWindowCommandTyps.ClockSettingTime &&       // keep monitor timer running, if clock setting function is pressed
                aCommandType != MainWindowCommandTyps.ProgrammerStateNorm &&    // keep monitor timer running, if program normal function is pressed
                aCommandType != MainWindowCommandTyps.RemoteDisplay &&          // keep monitor timer running, if remote display is pressed
                aCommandType != MainWindowCommandTyps.Chat &&                   // keep monitor timer running, if chat window is opened
                aCommandType != MainWindowCommandTyps.Search)                   // keep monitor timer running, if search is started
            {
                _monitorItemPresenter?.StopDispatcherTimer();
            }

            switch (aCommandType)
            {
                case MainWindowCommandTyps.ConnectCan:
                    ConnectOnCan();
                    break;

                case MainWindowCommandTyps.ConnectBluetooth:
                    ConnectOnBluetooth();
                    break;

                case MainWindowCommandTyps.ConnectRemote:
                    ConnectOnRemoteServer();
                    break;

                case MainWindowCommandTyps.LoadXpa:
                    await OpenXpaFile(null);
                    break;

                case MainWindowCommandTyps.SaveXpaAs:
                    await AssignToSaveXpaFileAs(true);
                    break;
                case MainWindowCommandTyps.SaveXpa:
                    await AssignToSaveXpaFile();
                    break;

                case MainWindowCommandTyps.XpaClone:
                    await XpaClone();
                    break;
                case MainWindowCommandTyps.XPAFullClone:
                    await XPAFullClone();
                    break;

                case MainWindowCommandTyps.ClockSettingTime:
                    DoClockSetting();
                    break;
                case MainWindowCommandTyps.XpaLanguages:
                    DoXpaLanguages();
                    break;
                case MainWindowCommandTyps.Devicelist:
                    DisplayDeviceList();
                    break;
                case MainWindowCommandTyps.TextExport:
                    await ExportInSpreadSheet();
                    break;
                case MainWindowCommandTyps.ErrorList:
                    RefreshErrorHistory();
                    break;
                case MainWindowCommandTyps.FirmwareUpdate:
                    DisplayFirmwareUpdater();
                    break;
                case MainWindowCommandTyps.Monitor:
                    DisplayMonitoring();
                    break;
                case MainWindowCommandTyps.Parameter:
                    DisplayParameter();
                    break;

                case MainWindowCommandTyps.ProgrammerStateNorm:
                    _programmerStateMachineHandler?.CallTriggerNormalMode();
                    break;

                case MainWindowCommandTyps.SeatConfig:
                    DisplaySeatConfig();
                    break;

                case MainWindowCommandTyps.DeleteCache:
                    _caching?.ClearCache();
                    break;

                case MainWindowCommandTyps.About:
                    DisplayAboutBox();
                    break;
                case MainWindowCommandTyps.WebUpdate:
                    DisplayWebUpdater();
                    break;
                case MainWindowCommandTyps.PhotoAlbumManager:
                    DisplayPhotoAlbumManager();
                    break;
                case MainWindowCommandTyps.BatteryStatistics:
                    DisplayBatteryStatistics();
                    break;
                case MainWindowCommandTyps.Infrared:
                    DisplayInfrared();
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_USER:
                case MainWindowCommandTyps.Accesslevel_EE_AL_SERVICE:
                case MainWindowCommandTyps.Accesslevel_EE_AL_DEALER:
                case MainWindowCommandTyps.Accesslevel_EE_AL_SUBSIDIARY:
                case MainWindowCommandTyps.Accesslevel_EE_AL_OEM:
                case MainWindowCommandTyps.Accesslevel_EE_AL_FACTORY:
                case MainWindowCommandTyps.Accesslevel_EE_AL_DEVELOPER:
                case MainWindowCommandTyps.Accesslevel_EE_AL_PROVIDER:
                    SetAccessLevel(aCommandType);
                    break;

                case MainWindowCommandTyps.LoginToCloud:
                    DisplayLoginDialog(false);
                    break;
                case MainWindowCommandTyps.FactoryDefault:
                    ReturnToFactoryDefault();
                    break;
                case MainWindowCommandTyps.UploadChairConfiguration:
                    await SendConfigurationToCloud();
                    break;
                case MainWindowCommandTyps.UploadErrorHistory:
                    SendDiagnosticsToCloud();
                    break;
                case MainWindowCommandTyps.DisplayCloudCredentials:
                    DisplayUserInfo();
                    break;
                case MainWindowCommandTyps.CloudOnline:
                    DisplayCloudWebPage();
                    break;

                case MainWindowCommandTyps.MioEsm:
                    DisplayEsmConfig();
                    break;
                case MainWindowCommandTyps.Search:
                    SearchItem(GetDataContext.SearchDataContext.SearchText);
                    break;
                case MainWindowCommandTyps.Undo:
                    RedefineParameterSettings(MenuItemPresenter.ParamChangeDirection.Undo);
                    break;
                case MainWindowCommandTyps.Redo:
                    RedefineParameterSettings(MenuItemPresenter.ParamChangeDirection.Redo);
                    break;
                case MainWindowCommandTyps.CreatePatch:
                    SaveAsPatch();
                    break;
                case MainWindowCommandTyps.AccessAndChangeLog:
                    DisplayAccessAndChangeLog();
                    break;
                case MainWindowCommandTyps.RemoteDisplay:
                    // The remote display is created lazily with the current device list. If its
                    // window is open, a press closes it and drops the instance, so the next press
                    // builds a fresh one; otherwise the display is started.
                    if (_remoteDisplay == null)
                    {
                        _remoteDisplay = new RemoteDisp(_netTopoDevs);
                    }

                    if (_remoteDisplay.DisplayWin != null)
                    {
                        _remoteDisplay.DisplayWin.Close();
                        _remoteDisplay = null;
                    }
                    else
                    {
                        _remoteDisplay.Start();
                    }

                    break;
                case MainWindowCommandTyps.DefaultSettings:
                    DisplayDefaultSettings();
                    break;
                case MainWindowCommandTyps.Chat:
                    DisplayChatWindow(false);
                    break;
            }

            // Runs after every command, including ones without a case, so the change-to-normal
            // button reflects the latest state.
            GetDataContext.ApplicationFunctionParams.RefreshChangeToNormalEnabled();

        }

        /// <summary>
        /// While any connection is active, this button disconnects whatever link is open instead of
        /// connecting remotely; the same toggle applies to the Bluetooth and CAN buttons below.
        /// </summary>
        private async void ConnectOnRemoteServer()
        {
            if (_connected)
            {
                DoDisconnect(showDisconnectMessage: false );
                return;
            }

            await DoConnect(ConnectingType.Remote);
        }
        private async void ConnectOnBluetooth()
        {
            if (_connected)
            {
                DoDisconnect(showDisconnectMessage: false );
                return;
            }

            await DoConnect(ConnectingType.Bluetooth);
        }

        /// <summary>
        /// Same toggle as the remote and Bluetooth buttons; only when nothing is connected does a
        /// CAN connection attempt start, with error messages shown.
        /// </summary>
        private async void ConnectOnCan()
        {
            if (_connected)
            {
                DoDisconnect(showDisconnectMessage: false );
                return;
            }

            await DoConnect(ConnectingType.Can);
        }

        /// <summary>
        /// Received chat messages are only written to the debug log.
        /// </summary>
        private void ChatEventHandler(object sender, string e)
        {
            EconLogger.Log.Debug($"ChatMessage received: {e}");
        }

    }
}
