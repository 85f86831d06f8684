/*
 * Holds the enabled and visible flags that the main window's toolbar reads, and each setter goes
 * through the base class's SetProperty helper. The constructor stores the command parameter and
 * switches on remote connect, cloud online and the toolbar itself. Every other flag keeps the bool
 * default of false until outside code sets it. After construction, the only flag this class
 * changes by itself is IsToolBarEnabled, which follows ToolBarEnabled changes reported by the
 * shared AppFunctionParams instance.
 */
using DORRIFEN.Data;
using DORRIFEN.Models.MainWindow;

namespace DORRIFEN.ViewModels.Main
{
    public class MainToolBarViewModel : BaseViewModel, IMainToolBarViewModel
    {
        private bool _isAccessAndChangeLogEnabled;
        private bool _isBatteryStatisticsEnabled;
        private bool _isBluetoothConnectEnabled;
        private bool _isCanConnectEnabled;
        private bool _isChatEnabled;
        private bool _isCloudOnlineEnabled;
        private bool _isErrorLogEnabled;
        private bool _isInfraredEnabled;
        private bool _isMenuTreeEnabled;
        private bool _isMioEnabled;
        private bool _isMonitorTreeEnabled;
        private bool _isPhotoAlbumEnabled;
        private bool _isRemoteConnectVisible;
        private bool _isRemoteConnectEnabled;
        private bool _isRemoteDisplayEnabled;
        private bool _isSeatEnabled;
        private bool _isSystemInfoEnabled;
        private bool _isToolbarEnabled;
        /// <summary>
        /// Assigned once in the constructor and exposed unchanged through CommandParam, so every
        /// binding that reads it gets the same instance.
        /// </summary>
        private readonly MainWindowCommandParam _commandParam;

        public MainToolBarViewModel(MainWindowCommandParam commandParam)
        {
            _commandParam = commandParam;
            // Only these three flags start as true; the other fifteen stay false until something
            // assigns them.
            IsRemoteConnectEnabled = true;
            IsCloudOnlineEnabled = true;
            IsToolBarEnabled = true;

            // The shared AppFunctionParams instance keeps a reference to this view model while the
            // handler stays attached. Only later changes are mirrored: the current ToolBarEnabled
            // value is not read here, so IsToolBarEnabled stays true until AppFunctionParams
            // reports a change.
            AppFunctionParams.Instance.PropertyChanged += AppFunctionParamsOnPropertyChanged;
        }

        public MainWindowCommandParam CommandParam => _commandParam;

        public bool IsCanConnectEnabled
        {
            get => _isCanConnectEnabled;
            set => SetProperty(ref _isCanConnectEnabled, value);
        }

        public bool IsBluetoothConnectEnabled
        {
            get => _isBluetoothConnectEnabled;
            set => SetProperty(ref _isBluetoothConnectEnabled, value);
        }

        /// <summary>
        /// Visibility and enablement are separate flags, so the constructor leaves remote connect
        /// enabled but not visible.
        /// </summary>
        public bool IsRemoteConnectVisible
        {
            get => _isRemoteConnectVisible;
            set => SetProperty(ref _isRemoteConnectVisible, value);
        }

        public bool IsRemoteConnectEnabled
        {
            get => _isRemoteConnectEnabled;
            set => SetProperty(ref _isRemoteConnectEnabled, value);
        }

        public bool IsMenuTreeEnabled
        {
            get => _isMenuTreeEnabled;
            set => SetProperty(ref _isMenuTreeEnabled, value);
        }

        public bool IsSeatEnabled
        {
            get => _isSeatEnabled;
            set => SetProperty(ref _isSeatEnabled, value);
        }

        public bool IsMioEnabled
        {
            get => _isMioEnabled;
            set => SetProperty(ref _isMioEnabled, value);
        }

        public bool IsPhotoAlbumEnabled
        {
            get => _isPhotoAlbumEnabled;
            set => SetProperty(ref _isPhotoAlbumEnabled, value);
        }

        public bool IsInfraredEnabled
        {
            get => _isInfraredEnabled;
            set => SetProperty(ref _isInfraredEnabled, value);
        }

        public bool IsSystemInfoEnabled
        {
            get => _isSystemInfoEnabled;
            set => SetProperty(ref _isSystemInfoEnabled, value);
        }

        public bool IsErrorLogEnabled
        {
            get => _isErrorLogEnabled;
            set => SetProperty(ref _isErrorLogEnabled, value);
        }

        public bool IsMonitorTreeEnabled
        {
            get => _isMonitorTreeEnabled;
            set => SetProperty(ref _isMonitorTreeEnabled, value);
        }

        public bool IsBatteryStatisticsEnabled
        {
            get => _isBatteryStatisticsEnabled;
            set => SetProperty(ref _isBatteryStatisticsEnabled, value);
        }

        public bool IsCloudOnlineEnabled
        {
            get => _isCloudOnlineEnabled;
            set => SetProperty(ref _isCloudOnlineEnabled, value);
        }

        public bool IsRemoteDisplayEnabled
        {
            get => _isRemoteDisplayEnabled;
            set => SetProperty(ref _isRemoteDisplayEnabled, value);
        }

        public bool IsAccessAndChangeLogEnabled
        {
            get => _isAccessAndChangeLogEnabled;
            set => SetProperty(ref _isAccessAndChangeLogEnabled, value);
        }

        public bool IsChatEnabled
        {
            get => _isChatEnabled;
            set => SetProperty(ref _isChatEnabled, value);
        }

        /// <summary>
        /// Starts true from the constructor and is then overwritten by the event handler below, so
        /// a value set here directly lasts only until the next ToolBarEnabled change.
        /// </summary>
        public bool IsToolBarEnabled
        {
            get => _isToolbarEnabled;
            set => SetProperty(ref _isToolbarEnabled, value);
        }

        /// <summary>
        /// The pattern match requires both conditions before it copies anything. For example, a
        /// ToolBarEnabled change raised by a sender that is not an AppFunctionParams is ignored. So
        /// is a change to any other AppFunctionParams property.
        /// </summary>
        private void AppFunctionParamsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is AppFunctionParams appFunctionParams && e.PropertyName == nameof(AppFunctionParams.ToolBarEnabled))
            {
                IsToolBarEnabled = appFunctionParams.ToolBarEnabled;
            }
        }
    }
}
