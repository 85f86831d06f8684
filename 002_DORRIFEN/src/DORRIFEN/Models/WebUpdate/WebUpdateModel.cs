/*
 * Holds the state of a web-update window for three kinds of package: the program itself, firmware
 * and seat presets. For each kind it keeps version contexts for what the server offers, what has
 * been downloaded and what is installed, plus the commands and enabled flags for downloading and
 * installing. Whenever one of those version contexts is replaced, OnPropertyChanged calls
 * UpdateButtonState, which compares the pairs and sets the six download and update flags. Each
 * enabled getter also masks its stored flag with DisableButtons, and changing DisableButtons makes
 * bindings re-read every property.
 */
#region

using Core.Logic.WebUpdater;
using System.Windows.Input;
using DORRIFEN.Data;

#endregion

namespace DORRIFEN.Models.WebUpdate
{
    public class WebUpdateModel : BaseModel
    {
        private VersionsInfoContext _availableEconVersionsInfo;
        private VersionsInfoContext _availableFwVersionsInfo;
        private VersionsInfoContext _availableSeatPresetsVersionsInfo;
        private ICommand _checkVersionCommand;
        private ICommand _closeCommand;
        private VersionsInfoContext _currentEconVersionsInfo;
        /// <summary>
        /// When true, every IsEnabled getter below returns false whatever its stored flag holds;
        /// the stored flags themselves are left unchanged.
        /// </summary>
        private bool _disableButtons;
        private ICommand _downloadEconCommand;
        private bool _downloadEconIsEnabled;
        private VersionsInfoContext _downloadedEconVersionsInfo;
        private VersionsInfoContext _downloadedFwVersionsInfo;
        private VersionsInfoContext _downloadedSeatPresetsVersionsInfo;
        private ICommand _downloadFirmwareCommand;
        private bool _downloadFirmwareIsEnabled;
        private ICommand _downloadSeatPresetsCommand;
        private bool _downloadSeatPresetsIsEnabled;
        private bool _econRelNotesAvailable;
        private string _fileInProgress;
        private ICommand _firmwareReleaseNotesCommand;
        private bool _fwRelNotesAvailable;
        private bool _presetsRelNotesAvailable;
        private ICommand _releaseNotesCommand;
        private ICommand _resetPathCommand;
        private ICommand _removeUpdateFolderCommand;
        private bool _resetPathIsEnabled;
        private bool _removeUpdateFolderIsEnabled;
        private ICommand _seatReleaseNotesCommand;
        private ICommand _selectFileCommand;
        private bool _selectFileIsEnabled;
        private VersionsInfoContext _systemFwVersionsInfo;
        private VersionsInfoContext _systemSeatPresetsVersionsInfo;
        private ICommand _updateEconCommand;
        private bool _updateEconIsEnabled;
        private ICommand _updateFirmwareCommand;
        private bool _updateFirmwareIsEnabled;
        private bool _updateIsAvailable;
        private ICommand _updateSeatPresetsCommand;
        private bool _updateSeatPresetsIsEnabled;

        /// <summary>
        /// The nine version contexts start as empty objects, so the first call of UpdateButtonState
        /// has objects to compare even before real version data arrives. The fields are assigned
        /// directly, so no change notification and no button update happen during construction.
        /// </summary>
        public WebUpdateModel()
        {
            _currentEconVersionsInfo = new VersionsInfoContext();
            _downloadedFwVersionsInfo = new VersionsInfoContext();
            _downloadedSeatPresetsVersionsInfo = new VersionsInfoContext();
            _availableEconVersionsInfo = new VersionsInfoContext();
            _availableFwVersionsInfo = new VersionsInfoContext();
            _availableSeatPresetsVersionsInfo = new VersionsInfoContext();
            _systemFwVersionsInfo = new VersionsInfoContext();
            _systemSeatPresetsVersionsInfo = new VersionsInfoContext();
            _downloadedEconVersionsInfo = new VersionsInfoContext();
        }

        public bool EconRelNotesAvailable
        {
            get { return _econRelNotesAvailable; }
            set
            {
                SetProperty(ref _econRelNotesAvailable, value);
            }
        }
        public bool PresetsRelNotesAvailable
        {
            get { return _presetsRelNotesAvailable; }
            set
            {
                SetProperty(ref _presetsRelNotesAvailable, value);
            }
        }
        public bool FwRelNotesAvailable
        {
            get { return _fwRelNotesAvailable; }
            set
            {
                SetProperty(ref _fwRelNotesAvailable, value);
            }
        }

        public bool UpdateIsAvailable
        {
            get { return _updateIsAvailable; }
            set
            {
                SetProperty(ref _updateIsAvailable, value);
            }
        }
        public bool DisableButtons
        {
            get { return _disableButtons; }
            set { SetProperty(ref _disableButtons, value); }
        }

        /// <summary>
        /// The setter stores the raw result from UpdateButtonState, while the getter reports it
        /// only when DisableButtons is false. For example, with a stored true and DisableButtons
        /// true the button reads false; once DisableButtons turns false the view reads true again,
        /// because that change re-raises every property.
        /// </summary>
        public bool UpdateEconIsEnabled
        {
            get { return _updateEconIsEnabled && !DisableButtons; }
            set { SetProperty(ref _updateEconIsEnabled, value); }
        }

        public bool UpdateSeatPresetsIsEnabled
        {
            get { return _updateSeatPresetsIsEnabled && !DisableButtons; }
            set { SetProperty(ref _updateSeatPresetsIsEnabled, value); }
        }

        public bool UpdateFirmwareIsEnabled
        {
            get { return _updateFirmwareIsEnabled && !DisableButtons; }
            set { SetProperty(ref _updateFirmwareIsEnabled, value); }
        }

        public bool SelectFileIsEnabled
        {
            get { return _selectFileIsEnabled && !DisableButtons; }
            set { SetProperty(ref _selectFileIsEnabled, value); }
        }

        public bool ResetPathIsEnabled
        {
            get { return _resetPathIsEnabled && !DisableButtons; }
            set { SetProperty(ref _resetPathIsEnabled, value); }
        }

        public bool RemoveUpdateFolderIsEnabled
        {
            get { return _removeUpdateFolderIsEnabled && !DisableButtons; }
            set { SetProperty(ref _removeUpdateFolderIsEnabled, value); }
        }

        public bool DownloadEconIsEnabled
        {
            get { return _downloadEconIsEnabled && !DisableButtons; }
            set { SetProperty(ref _downloadEconIsEnabled, value); }
        }

        public bool DownloadSeatPresetsIsEnabled
        {
            get { return _downloadSeatPresetsIsEnabled && !DisableButtons; }
            set { SetProperty(ref _downloadSeatPresetsIsEnabled, value); }
        }

        public bool DownloadFirmwareIsEnabled
        {
            get { return _downloadFirmwareIsEnabled && !DisableButtons; }
            set { SetProperty(ref _downloadFirmwareIsEnabled, value); }
        }

        /// <summary>
        /// Replacing a version context through its setter is what triggers UpdateButtonState;
        /// changing values inside the existing context object does not, since nothing in this class
        /// listens to changes within it.
        /// </summary>
        public VersionsInfoContext CurrentEconVersionsInfo
        {
            get { return _currentEconVersionsInfo; }
            set
            {
                SetProperty(ref _currentEconVersionsInfo, value);
            }
        }

        public VersionsInfoContext AvailableEconVersionsInfo
        {
            get { return _availableEconVersionsInfo; }
            set
            {
                SetProperty(ref _availableEconVersionsInfo, value);
            }
        }

        public VersionsInfoContext DownloadedEconVersionsInfo
        {
            get { return _downloadedEconVersionsInfo; }
            set
            {
                SetProperty(ref _downloadedEconVersionsInfo, value);
            }
        }

        public VersionsInfoContext DownloadedSeatPresetsVersionsInfo
        {
            get { return _downloadedSeatPresetsVersionsInfo; }
            set
            {
                SetProperty(ref _downloadedSeatPresetsVersionsInfo, value);
            }
        }

        public VersionsInfoContext AvailableSeatPresetsVersionsInfo
        {
            get { return _availableSeatPresetsVersionsInfo; }
            set
            {
                SetProperty(ref _availableSeatPresetsVersionsInfo, value);
            }
        }

        public VersionsInfoContext DownloadedFwVersionsInfo
        {
            get { return _downloadedFwVersionsInfo; }
            set
            {
                SetProperty(ref _downloadedFwVersionsInfo, value);
            }
        }

        public VersionsInfoContext AvailableFwVersionsInfo
        {
            get { return _availableFwVersionsInfo; }
            set
            {
                SetProperty(ref _availableFwVersionsInfo, value);
            }
        }

        public VersionsInfoContext SystemSeatPresetsVersionsInfo
        {
            get { return _systemSeatPresetsVersionsInfo; }
            set
            {
                SetProperty(ref _systemSeatPresetsVersionsInfo, value);
            }
        }

        public VersionsInfoContext SystemFwVersionsInfo
        {
            get { return _systemFwVersionsInfo; }
            set
            {
                SetProperty(ref _systemFwVersionsInfo, value);
            }
        }

        public string FileInProgress
        {
            get { return _fileInProgress; }
            set
            {
                SetProperty(ref _fileInProgress, value);
            }
        }

        /// <summary>
        /// The commands are assigned from outside and are null until then; changing one raises a
        /// notification but matches no case in OnPropertyChanged, so it leaves every enabled flag
        /// alone.
        /// </summary>
        public ICommand UpdateEconCommand
        {
            get { return _updateEconCommand; }
            set
            {
                SetProperty(ref _updateEconCommand, value);
            }
        }

        public ICommand DownloadEconCommand
        {
            get { return _downloadEconCommand; }
            set
            {
                SetProperty(ref _downloadEconCommand, value);
            }
        }

        public ICommand UpdateSeatPresetsCommand
        {
            get { return _updateSeatPresetsCommand; }
            set
            {
                SetProperty(ref _updateSeatPresetsCommand, value);
            }
        }

        public ICommand SelectFileCommand
        {
            get { return _selectFileCommand; }
            set
            {
                SetProperty(ref _selectFileCommand, value);
            }
        }

        public ICommand ResetPathCommand
        {
            get { return _resetPathCommand; }
            set
            {
                SetProperty(ref _resetPathCommand, value);
            }
        }

        public ICommand RemoveUpdateFolderCommand
        {
            get { return _removeUpdateFolderCommand; }
            set
            {
                SetProperty(ref _removeUpdateFolderCommand, value);
            }
        }

        public ICommand DownloadSeatPresetsCommand
        {
            get { return _downloadSeatPresetsCommand; }
            set
            {
                SetProperty(ref _downloadSeatPresetsCommand, value);
            }
        }

        public ICommand UpdateFirmwareCommand
        {
            get { return _updateFirmwareCommand; }
            set
            {
                SetProperty(ref _updateFirmwareCommand, value);
            }
        }

        public ICommand DownloadFirmwareCommand
        {
            get { return _downloadFirmwareCommand; }
            set { SetProperty(ref _downloadFirmwareCommand, value); }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                SetProperty(ref _closeCommand, value);
            }
        }

        public ICommand ReleaseNotesCommand
        {
            get { return _releaseNotesCommand; }
            set
            {
                SetProperty(ref _releaseNotesCommand, value);
            }
        }

        public ICommand SeatReleaseNotesCommand
        {
            get { return _seatReleaseNotesCommand; }
            set
            {
                SetProperty(ref _seatReleaseNotesCommand, value);
            }
        }

        public ICommand FirmwareReleaseNotesCommand
        {
            get { return _firmwareReleaseNotesCommand; }
            set
            {
                SetProperty(ref _firmwareReleaseNotesCommand, value);
            }
        }

        public ICommand CheckVersionCommand
        {
            get { return _checkVersionCommand; }
            set { SetProperty(ref _checkVersionCommand, value); }
        }

        /// <summary>
        /// The base handling runs first, then the switch reacts to the name of the property that
        /// changed.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            // Only the version-context names and DisableButtons are handled; the IsEnabled flags
            // set inside UpdateButtonState fall through without a match, so that method does not
            // call itself again.
            switch (args.PropertyName)
            {
                // The three groups share the same action: a change in any one version context
                // recomputes all six flags, not just those of its own package.
                case nameof(AvailableEconVersionsInfo):
                case nameof(CurrentEconVersionsInfo):
                case nameof(DownloadedEconVersionsInfo):
                    UpdateButtonState();

                    break;

                case nameof(AvailableFwVersionsInfo):
                case nameof(DownloadedFwVersionsInfo):
                case nameof(SystemFwVersionsInfo):
                    UpdateButtonState();

                    break;
                case nameof(AvailableSeatPresetsVersionsInfo):
                case nameof(DownloadedSeatPresetsVersionsInfo):
                case nameof(SystemSeatPresetsVersionsInfo):
                    UpdateButtonState();
                    break;

                // An empty property name tells WPF bindings that all properties changed. The
                // IsEnabled getters depend on DisableButtons but raise nothing themselves when it
                // changes, so this is what makes the buttons refresh. The empty name comes back
                // through this method but matches no case, so it does not loop.
                case nameof(DisableButtons):
                    RaisePropertyChanged(string.Empty);
                    break;
            }
        }

        /// <summary>
        /// Recomputes every download and update flag from the version pairs and the connection
        /// state in AppFunctionParams.Instance. A flag is set only when CompareVersions returns
        /// exactly 1 and its extra conditions hold; any other result clears it. The connection and
        /// recovery values are read at the moment of the call, and their later changes do not
        /// trigger this method, so it has to be called again for the flags to follow them.
        /// </summary>
        public void UpdateButtonState()
        {
            // Download compares the server's version with the downloaded one, while update
            // compares the downloaded one with the running program. For example, a server version
            // newer than the downloaded one gives 1 and enables download, unless a firmware
            // recovery is in progress.
            DownloadEconIsEnabled = VersionsInfoContext.CompareVersions(AvailableEconVersionsInfo, DownloadedEconVersionsInfo) == 1 && !(AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress);
            UpdateEconIsEnabled = VersionsInfoContext.CompareVersions(DownloadedEconVersionsInfo, CurrentEconVersionsInfo) == 1;
            // The start's update check (MainWindowViewModel.CheckWebUpdate) reads this: the server
            // holds a newer program than the one running.
            UpdateIsAvailable = VersionsInfoContext.CompareVersions(AvailableEconVersionsInfo, CurrentEconVersionsInfo) == 1;

            // Firmware install needs a newer download than the firmware reported by the system,
            // and a connected, online system that is not reached remotely; if any of these is
            // missing, the flag is false even when a newer download exists.
            DownloadFirmwareIsEnabled = VersionsInfoContext.CompareVersions(AvailableFwVersionsInfo, DownloadedFwVersionsInfo) == 1;
            UpdateFirmwareIsEnabled = VersionsInfoContext.CompareVersions(DownloadedFwVersionsInfo, SystemFwVersionsInfo) == 1 && AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;

            // Seat presets follow the same rules as the program download and the firmware install:
            // downloading is blocked during firmware recovery, and installing needs a newer
            // download than the system's presets and a connected, online, non-remote system.
            DownloadSeatPresetsIsEnabled = VersionsInfoContext.CompareVersions(AvailableSeatPresetsVersionsInfo, DownloadedSeatPresetsVersionsInfo) == 1 && !(AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress);
            UpdateSeatPresetsIsEnabled = VersionsInfoContext.CompareVersions(DownloadedSeatPresetsVersionsInfo, SystemSeatPresetsVersionsInfo) == 1 && AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;
        }

    }
}
