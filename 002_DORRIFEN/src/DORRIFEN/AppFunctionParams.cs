/*
 * Keeps the flags, texts and values that decide which application functions are shown or usable,
 * as one observable object the views bind to. Each property stores its value in a backing field
 * through SetProperty, which raises PropertyChanged only on a real change, so assigning an equal
 * value causes no notification. LoggedAndConnected is computed from two fields, and the setters of
 * those two announce its change as well. ChangeToNormalEnabled changes only when
 * RefreshChangeToNormalEnabled is called. Nothing here ties the flags to one another beyond these
 * cases.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;

namespace DORRIFEN
{
    /// <summary>
    /// State and enable flags of the application functions (menus, tool bar, connection, loaded
    /// XPA file), shared by the main window view model and bound by its views.
    /// </summary>
    public class AppFunctionParams : INotifyPropertyChanged
    {
        /// <summary>The instance the application uses.</summary>
        public static AppFunctionParams Instance { get; } = new AppFunctionParams();

        /// <summary>
        /// Raised with the changed property's name, and for LoggedAndConnected also after
        /// IsConnected or UserLoggedIn change; handlers run on the thread that calls the setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _mainMenuEnabled;
        public bool MainMenuEnabled { get => _mainMenuEnabled; set => SetProperty(ref _mainMenuEnabled, value); }

        private bool _toolBarEnabled;
        public bool ToolBarEnabled { get => _toolBarEnabled; set => SetProperty(ref _toolBarEnabled, value); }

        private bool _generalFunctionsAvailable;
        public bool GeneralFunctionsAvailable { get => _generalFunctionsAvailable; set => SetProperty(ref _generalFunctionsAvailable, value); }

        private bool _isConnected;

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                // LoggedAndConnected is announced only on a real change, since its getter reads
                // this field; setting true while already true raises nothing.
                if (SetProperty(ref _isConnected, value))
                {
                    OnPropertyChanged(nameof(LoggedAndConnected));
                }
            }
        }

        /// <summary>
        /// Independent of IsConnected: setting this updates neither IsConnected nor
        /// LoggedAndConnected, so callers keep them consistent.
        /// </summary>
        private bool _isCanConnected;
        public bool IsCanConnected { get => _isCanConnected; set => SetProperty(ref _isCanConnected, value); }

        private bool _isBthConnected;
        public bool IsBthConnected { get => _isBthConnected; set => SetProperty(ref _isBthConnected, value); }

        private bool _isRemoteConnected;
        public bool IsRemoteConnected { get => _isRemoteConnected; set => SetProperty(ref _isRemoteConnected, value); }

        private bool _isOnlineSystem;
        public bool IsOnlineSystem { get => _isOnlineSystem; set => SetProperty(ref _isOnlineSystem, value); }

        private bool _dataLoaded;
        public bool DataLoaded { get => _dataLoaded; set => SetProperty(ref _dataLoaded, value); }

        private bool _xPAFileLoaded;
        public bool XPAFileLoaded { get => _xPAFileLoaded; set => SetProperty(ref _xPAFileLoaded, value); }

        private bool _displayOnline;
        public bool DisplayOnline { get => _displayOnline; set => SetProperty(ref _displayOnline, value); }

        private bool _userLoggedIn;

        public bool UserLoggedIn
        {
            get { return _userLoggedIn; }
            set
            {
                // Same as IsConnected: LoggedAndConnected is announced only when this flag
                // actually changes.
                if (SetProperty(ref _userLoggedIn, value))
                {
                    OnPropertyChanged(nameof(LoggedAndConnected));
                }
            }
        }

        private bool _webIsAvailable;
        public bool WebIsAvailable { get => _webIsAvailable; set => SetProperty(ref _webIsAvailable, value); }

        private bool _functionIsRunning;
        public bool FunctionIsRunning { get => _functionIsRunning; set => SetProperty(ref _functionIsRunning, value); }

        /// <summary>
        /// Each …Activated flag is stored on its own; nothing here keeps only one of them true at a
        /// time.
        /// </summary>
        private bool _parameterActivated;
        public bool ParameterActivated { get => _parameterActivated; set => SetProperty(ref _parameterActivated, value); }

        private bool _monitoringActivated;
        public bool MonitoringActivated { get => _monitoringActivated; set => SetProperty(ref _monitoringActivated, value); }

        private bool _seatConfigActivated;
        public bool SeatConfigActivated { get => _seatConfigActivated; set => SetProperty(ref _seatConfigActivated, value); }

        private bool _errorListActivated;
        public bool ErrorListActivated { get => _errorListActivated; set => SetProperty(ref _errorListActivated, value); }

        private bool _deviceListActivated;
        public bool DeviceListActivated { get => _deviceListActivated; set => SetProperty(ref _deviceListActivated, value); }

        private bool _firmwareUpdateActivated;
        public bool FirmwareUpdateActivated { get => _firmwareUpdateActivated; set => SetProperty(ref _firmwareUpdateActivated, value); }

        private bool _mioEsmActivated;
        public bool MioEsmActivated { get => _mioEsmActivated; set => SetProperty(ref _mioEsmActivated, value); }

        private bool _photoAlbumManagerActivated;
        public bool PhotoAlbumManagerActivated { get => _photoAlbumManagerActivated; set => SetProperty(ref _photoAlbumManagerActivated, value); }

        private bool _infraredActivated;
        public bool InfraredActivated { get => _infraredActivated; set => SetProperty(ref _infraredActivated, value); }

        private bool _batteryStatisticsActivated;
        public bool BatteryStatisticsActivated { get => _batteryStatisticsActivated; set => SetProperty(ref _batteryStatisticsActivated, value); }

        private bool _accessLogActivated;
        public bool AccessLogActivated { get => _accessLogActivated; set => SetProperty(ref _accessLogActivated, value); }

        private bool _defaultSetsActivated;
        public bool DefaultSetsActivated { get => _defaultSetsActivated; set => SetProperty(ref _defaultSetsActivated, value); }

        private bool _cloudOnlineActivated;
        public bool CloudOnlineActivated { get => _cloudOnlineActivated; set => SetProperty(ref _cloudOnlineActivated, value); }

        /// <summary>
        /// The Set… and …Enabled flags are plain stored values, none derived here from the
        /// connection or loaded-file flags, so code that changes that state must also update these.
        /// </summary>
        private bool _setDisconnectEnabled;
        public bool SetDisconnectEnabled { get => _setDisconnectEnabled; set => SetProperty(ref _setDisconnectEnabled, value); }

        private bool _setLoadEnabled;
        public bool SetLoadEnabled { get => _setLoadEnabled; set => SetProperty(ref _setLoadEnabled, value); }

        private bool _setSaveEnabled;
        public bool SetSaveEnabled { get => _setSaveEnabled; set => SetProperty(ref _setSaveEnabled, value); }

        private bool _setCloneEnabled;
        public bool SetCloneEnabled { get => _setCloneEnabled; set => SetProperty(ref _setCloneEnabled, value); }

        private bool _setDefaultParam;
        public bool SetDefaultParam { get => _setDefaultParam; set => SetProperty(ref _setDefaultParam, value); }

        private bool _undoEnable;
        public bool UndoEnable { get => _undoEnable; set => SetProperty(ref _undoEnable, value); }

        private bool _setClockEnabled;
        public bool SetClockEnabled { get => _setClockEnabled; set => SetProperty(ref _setClockEnabled, value); }

        private bool _setAccessLevelEnabled;
        public bool SetAccessLevelEnabled { get => _setAccessLevelEnabled; set => SetProperty(ref _setAccessLevelEnabled, value); }

        private bool _deleteCacheEnabled;
        public bool DeleteCacheEnabled { get => _deleteCacheEnabled; set => SetProperty(ref _deleteCacheEnabled, value); }

        private bool _systemConfigEnabled;
        public bool SystemConfigEnabled { get => _systemConfigEnabled; set => SetProperty(ref _systemConfigEnabled, value); }

        /// <summary>
        /// The only bool that starts true; every other flag starts false until a caller sets it.
        /// </summary>
        private bool _xpaLanguagesEnabled = true;
        public bool XpaLanguagesEnabled { get => _xpaLanguagesEnabled; set => SetProperty(ref _xpaLanguagesEnabled, value); }

        private bool _recentFilesEnabled;
        public bool RecentFilesEnabled { get => _recentFilesEnabled; set => SetProperty(ref _recentFilesEnabled, value); }

        private bool _applicationSettingEnabled;
        public bool ApplicationSettingEnabled { get => _applicationSettingEnabled; set => SetProperty(ref _applicationSettingEnabled, value); }

        /// <summary>
        /// Starts at 0 and is not checked here against the length of any file list.
        /// </summary>
        private int _selectedXPAFileIndex;
        public int SelectedXPAFileIndex { get => _selectedXPAFileIndex; set => SetProperty(ref _selectedXPAFileIndex, value); }

        /// <summary>
        /// Stored as given; no range is enforced here.
        /// </summary>
        private int _progressState;
        public int ProgressState { get => _progressState; set => SetProperty(ref _progressState, value); }

        private double _minMenuPanelWidth;
        public double MinMenuPanelWidth { get => _minMenuPanelWidth; set => SetProperty(ref _minMenuPanelWidth, value); }

        /// <summary>
        /// Text properties start null, not empty. SetProperty uses string equality, so assigning an
        /// equal string built elsewhere raises nothing.
        /// </summary>
        private string _title;
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        private string _xPAFileInfo;
        public string XPAFileInfo { get => _xPAFileInfo; set => SetProperty(ref _xPAFileInfo, value); }

        private string _processLoadInfo;
        public string ProcessLoadInfo { get => _processLoadInfo; set => SetProperty(ref _processLoadInfo, value); }

        private string _brandingInfo;
        public string BrandingInfo { get => _brandingInfo; set => SetProperty(ref _brandingInfo, value); }

        private string _connectCanTooltip;
        public string ConnectCanTooltip { get => _connectCanTooltip; set => SetProperty(ref _connectCanTooltip, value); }

        private string _connectBthTooltip;
        public string ConnectBthTooltip { get => _connectBthTooltip; set => SetProperty(ref _connectBthTooltip, value); }

        /// <summary>
        /// Stored as ready-made display text; this class does no formatting of bitrates or ping
        /// times.
        /// </summary>
        private string _bitrateText;
        public string BitrateText { get => _bitrateText; set => SetProperty(ref _bitrateText, value); }

        private string _remotePingText;
        public string RemotePingText { get => _remotePingText; set => SetProperty(ref _remotePingText, value); }

        private string _remoteSendBitrateText;
        public string RemoteSendBitrateText { get => _remoteSendBitrateText; set => SetProperty(ref _remoteSendBitrateText, value); }

        private string _remoteReceiveBitrateText;
        public string RemoteReceiveBitrateText { get => _remoteReceiveBitrateText; set => SetProperty(ref _remoteReceiveBitrateText, value); }

        private ConnectionQuality _remoteConnectionQuality;
        public ConnectionQuality RemoteConnectionQuality { get => _remoteConnectionQuality; set => SetProperty(ref _remoteConnectionQuality, value); }

        /// <summary>
        /// A string, not a time span: it is stored for display and not counted down here.
        /// </summary>
        private string _remoteConnectionTimeout;
        public string RemoteConnectionTimeout { get => _remoteConnectionTimeout; set => SetProperty(ref _remoteConnectionTimeout, value); }

        private string _remoteCloudUser;
        public string RemoteCloudUser { get => _remoteCloudUser; set => SetProperty(ref _remoteCloudUser, value); }

        /// <summary>
        /// Both access levels start at the enum's zero value and are kept apart; nothing here
        /// combines them.
        /// </summary>
        private EAccessLevel _remoteAccessLevel;
        public EAccessLevel RemoteAccessLevel { get => _remoteAccessLevel; set => SetProperty(ref _remoteAccessLevel, value); }

        private EAccessLevel _localAccessLevel;
        public EAccessLevel LocalAccessLevel { get => _localAccessLevel; set => SetProperty(ref _localAccessLevel, value); }

        private string _cloudUser;
        public string CloudUser { get => _cloudUser; set => SetProperty(ref _cloudUser, value); }

        private string _cloudUserTimeout;
        public string CloudUserTimeout { get => _cloudUserTimeout; set => SetProperty(ref _cloudUserTimeout, value); }

        /// <summary>
        /// default(Visibility) is Visible, so an element bound here is shown until a caller sets
        /// Collapsed or Hidden.
        /// </summary>
        private Visibility _eE_AL_DEVELOPER_Visibility;
        public Visibility EE_AL_DEVELOPER_Visibility { get => _eE_AL_DEVELOPER_Visibility; set => SetProperty(ref _eE_AL_DEVELOPER_Visibility, value); }

        private Visibility _eE_AL_FACTORY_Visibility;
        public Visibility EE_AL_FACTORY_Visibility { get => _eE_AL_FACTORY_Visibility; set => SetProperty(ref _eE_AL_FACTORY_Visibility, value); }

        /// <summary>
        /// StateInfo has no Equals override, so SetProperty compares references: assigning a new
        /// instance always notifies, while changing TriggeredState on the held instance raises
        /// nothing.
        /// </summary>
        private global::Core.Logic.ProgrammerAccess.StateInfo _programmerStateInfo;
        public global::Core.Logic.ProgrammerAccess.StateInfo ProgrammerStateInfo { get => _programmerStateInfo; set => SetProperty(ref _programmerStateInfo, value); }

        /// <summary>
        /// Brushes compare by reference too, so changing the Color of the held brush does not pass
        /// through this setter.
        /// </summary>
        private SolidColorBrush _programmerAccessStateColor;
        public SolidColorBrush ProgrammerAccessStateColor { get => _programmerAccessStateColor; set => SetProperty(ref _programmerAccessStateColor, value); }

        private FirmwareRecoveryStateEnum _firmwareRecoveryMode;
        public FirmwareRecoveryStateEnum FirmwareRecoveryMode { get => _firmwareRecoveryMode; set => SetProperty(ref _firmwareRecoveryMode, value); }

        /// <summary>A cloud user is logged in while a system is connected.</summary>
        public bool LoggedAndConnected
        {
            // Computed on each read and has no setter, so its change is announced by the
            // IsConnected and UserLoggedIn setters. With connected true and logged-in false it
            // gives false; logging in then raises both UserLoggedIn and LoggedAndConnected.
            get { return _userLoggedIn && _isConnected; }
        }

        private bool _changeToNormalEnabled;

        /// <summary>Whether the programmer can be switched back to normal mode.</summary>
        public bool ChangeToNormalEnabled
        {
            get { return _changeToNormalEnabled; }
            // Only RefreshChangeToNormalEnabled sets this, so it can lag IsConnected: after a
            // disconnect it stays true until the next refresh.
            private set { SetProperty(ref _changeToNormalEnabled, value); }
        }

        /// <summary>
        /// Recomputes <see cref="ChangeToNormalEnabled"/> after a command or a menu change: the
        /// switch to normal mode needs a connected system.
        /// </summary>
        public void RefreshChangeToNormalEnabled()
        {
            // Copies the current connection flag; SetProperty notifies only if this differs from
            // the previous result.
            ChangeToNormalEnabled = _isConnected;
        }

        /// <summary>
        /// The returned bool lets IsConnected and UserLoggedIn raise their extra notification only
        /// on a real change. CallerMemberName fills in the calling property's name, which is why
        /// each call is made from inside that property's setter.
        /// </summary>
        private bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // For bools, numbers, enums and strings this compares values; for classes without
            // their own Equals, such as StateInfo, it compares references.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Raised synchronously; with no subscribers the call is skipped.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
