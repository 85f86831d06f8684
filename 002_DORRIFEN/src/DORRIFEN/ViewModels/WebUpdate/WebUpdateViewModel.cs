/*
 * Drives a WPF update screen that compares the installed, downloaded and server-offered versions
 * of the Econ setup executable, a firmware package and a seat-presets package. Files are
 * downloaded to local paths through an IWebUpdateProvider, and firmware and seat presets are
 * pushed to a connected system through UpdaterService. The constructor wires the model's commands
 * and calls Initialize, which queries the server, reads local and system versions, sets which
 * controls show or are enabled, and starts the release-note downloads. Each download or update
 * swaps its button command to a cancel handler, disables the other buttons and reports progress
 * through event handlers. Completion, whether from the provider's event or from the update
 * methods, lands in OnUpdateFinished, which refreshes versions and button states and returns
 * WebUpdateState to Idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using DORRIFEN.Data;
using DORRIFEN.DataTypes;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Models.WebUpdate;
using DORRIFEN.Utilities;
using DORRIFEN.Utilities.Authenticode;
using Prism.Services.Dialogs;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using belviVel;
using Core.Logic.WebUpdater;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.ViewModels.WebUpdate
{
    /// <summary>
    /// Implements IObjectInitializer&lt;bool&gt; through Initialize and IDisposable through the
    /// Dispose pair. The finalizer falls back to Dispose(false) when Dispose was never called.
    /// </summary>
    public class WebUpdateViewModel : BaseViewModel, IObjectInitializer<bool>, IDisposable
    {
        #region Constants
        /// <summary>
        /// Only stored in VersionString by ProvideCurrentVersion; server lookups go by ProductTag,
        /// not by this text.
        /// </summary>
        private const string VersionInfoProductName = "DorriFen";
        #endregion 

        #region Fields
        private readonly IBrandAccessLevelService _brandAccessLevelService;
        private readonly INotificationDialogService _notificationDialogService;
        private readonly ICompositeParent _parent;
        /// <summary>
        /// Created in the constructor from the injected services and never reassigned. It does the
        /// system-side work: reading installed firmware and seat-preset versions, uploading,
        /// cancelling, removing the update folder and starting the installer.
        /// </summary>
        private readonly UpdaterService _updaterService;
        private bool _cancelButtonIsEnabled;
        private Visibility _downloadEconProgressVisibility = Visibility.Hidden;
        private Visibility _downloadFirmwareProgressVisibility = Visibility.Hidden;
        private Visibility _downloadSeatPresetsProgressVisibility = Visibility.Hidden;
        private Visibility _filePathVisibility = Visibility.Hidden;
        private Visibility _fwDownloadValueProgressText = Visibility.Hidden;
        private Visibility _fwUpdateValueProgressText = Visibility.Hidden;
        private Visibility _updateFirmwareVisibility = Visibility.Hidden;
        private Visibility _updateSeatPresetsVisibility = Visibility.Hidden;
        private Visibility _resetPathVisibility = Visibility.Hidden;
        private Visibility _removeUpdateFolderVisibility = Visibility.Hidden;
        private Visibility _selectFileVisibility = Visibility.Hidden;
        private double _downloadEconProgress;
        private double _downloadFirmwareProgress;
        private double _downloadSeatPresetsProgress;
        private Visibility _econAvailableVersionVisibility;
        private Visibility _econDownloadedVersionVisibility;
        private Visibility _econInstalledVersionVisibility;
        private WebUpdateModel _model;
        private bool _noButtonIsEnabled;
        private bool _okButtonIsEnabled;
        private string _selectedFile;
        private double _updateEconProgress;
        private Visibility _updateEconProgressVisibility = Visibility.Hidden;
        private Visibility _updateFirmwareProgressVisibility = Visibility.Hidden;
        private double _updateFirmwareProgress;
        private Visibility _updateSeatPresetsProgressVisibility = Visibility.Hidden;
        private double _updateSeatPresetsProgress;
        /// <summary>
        /// Replaced by a new instance on every Initialize call, which subscribes OnUpdateCompleted
        /// and OnWebUpdateMessage on that instance. Dispose detaches from and disposes only the
        /// instance held at that moment.
        /// </summary>
        private IWebUpdateProvider _webUpdateProvider;
        private bool _yesButtonIsEnabled;
        /// <summary>
        /// The cancel dialogs set CancellationInProgress, which OnUpdateFinished reads to suppress
        /// the error notice. FirmwareRecoveryInProgress marks a firmware update started while
        /// recovery mode is active, so a successful finish can mark recovery as succeeded.
        /// </summary>
        private WebUpdateStateEnum _webUpdateState;
        /// <summary>
        /// Set by DisplayErrorMessage when the provider reports a failure. Once true, Initialize
        /// skips the seat-preset and firmware server queries. Nothing in this class sets it back to
        /// false, so the skip also applies to later Initialize calls.
        /// </summary>
        private bool _webUpdateConnectionFailure;
        private bool _isNotGeneric;
        #endregion
		
        #region ViewModelProperties

        /// <summary>
        /// Commands are attached only to the instance passed to the constructor, so a model
        /// assigned later has none of them set. Dispose sets this to null, and many handlers check
        /// for that before acting.
        /// </summary>
        public WebUpdateModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        /// <summary>
        /// Set by the dialog that shows this view: OK then closes that dialog, not a full screen.
        /// </summary>
        public Action DialogClose { get; set; }
        

        /// <summary>
        /// Path of the package that UpdateFirmware hands to UpdaterService. It holds the default
        /// package path when that file exists, otherwise an empty string, or whatever the file
        /// dialog returned.
        /// </summary>
        public string SelectedFile
        {
            get => _selectedFile;
            set => SetProperty(ref _selectedFile, value);
        }

        public bool YesButtonIsEnabled
        {
            get => _yesButtonIsEnabled;
            set => SetProperty(ref _yesButtonIsEnabled, value);
        }


        public bool NoButtonIsEnabled
        {
            get => _noButtonIsEnabled;
            set => SetProperty(ref _noButtonIsEnabled, value);
        }


        public bool CancelButtonIsEnabled
        {
            get => _cancelButtonIsEnabled;
            set => SetProperty(ref _cancelButtonIsEnabled, value);
        }
        
        public bool OkButtonIsEnabled
        {
            get => _okButtonIsEnabled;
            set => SetProperty(ref _okButtonIsEnabled, value);
        }

        public double DownloadEconProgress
        {
            get => _downloadEconProgress;
            set => SetProperty(ref _downloadEconProgress, value);
        }
        
        public double UpdateEconProgress
        {
            get => _updateEconProgress;
            set => SetProperty(ref _updateEconProgress, value);
        }

        public double DownloadFirmwareProgress
        {
            get => _downloadFirmwareProgress;
            set => SetProperty(ref _downloadFirmwareProgress, value);
        }

        public double UpdateFirmwareProgress
        {
            get => _updateFirmwareProgress;
            set => SetProperty(ref _updateFirmwareProgress, value);

        }

        public double DownloadSeatPresetsProgress
        {
            get => _downloadSeatPresetsProgress;
            set => SetProperty(ref _downloadSeatPresetsProgress, value);
        }


        public double UpdateSeatPresetsProgress
        {
            get => _updateSeatPresetsProgress;
            set => SetProperty(ref _updateSeatPresetsProgress, value);
        }


        public Visibility EconAvailableVersionVisibility
        {
            get => _econAvailableVersionVisibility;
            set => SetProperty(ref _econAvailableVersionVisibility, value);
        }

        public Visibility EconDownloadedVersionVisibility
        {
            get => _econDownloadedVersionVisibility;
            set => SetProperty(ref _econDownloadedVersionVisibility, value);
        }


        public Visibility DownloadEconProgressVisibility
        {
            get => _downloadEconProgressVisibility;
            set => SetProperty(ref _downloadEconProgressVisibility, value);
        }

        public Visibility UpdateEconProgressVisibility
        {
            get => _updateEconProgressVisibility;
            set => SetProperty(ref _updateEconProgressVisibility, value);
        }

        public Visibility UpdateFirmwareVisibility
        {
            get => _updateFirmwareVisibility;
            set => SetProperty(ref _updateFirmwareVisibility, value);
        }

        public Visibility UpdateSeatPresetsVisibility
        {
            get => _updateSeatPresetsVisibility;
            set => SetProperty(ref _updateSeatPresetsVisibility, value);
        }

        public Visibility DownloadFirmwareProgressVisibility
        {
            get => _downloadFirmwareProgressVisibility;
            set => SetProperty(ref _downloadFirmwareProgressVisibility, value);
        }

        public Visibility UpdateFirmwareProgressVisibility
        {
            get => _updateFirmwareProgressVisibility;
            set => SetProperty(ref _updateFirmwareProgressVisibility, value);
        }

        public Visibility DownloadSeatPresetsProgressVisibility
        {
            get => _downloadSeatPresetsProgressVisibility;
            set => SetProperty(ref _downloadSeatPresetsProgressVisibility, value);
        }

        public Visibility UpdateSeatPresetsProgressVisibility
        {
            get => _updateSeatPresetsProgressVisibility;
            set => SetProperty(ref _updateSeatPresetsProgressVisibility, value);
        }

        public Visibility EconInstalledVersionVisibility 
        { 
            get => _econInstalledVersionVisibility; 
            set => SetProperty(ref _econInstalledVersionVisibility, value); 
        }

        public Visibility FwDownloadValueProgressText
        {
            get => _fwDownloadValueProgressText;
            set => SetProperty(ref _fwDownloadValueProgressText, value);
        }

        public Visibility FwUpdateValueProgressText
        {
            get => _fwUpdateValueProgressText;
            set => SetProperty(ref _fwUpdateValueProgressText, value);
        }

        public Visibility ResetPathVisibility
        {
            get => _resetPathVisibility;
            set => SetProperty(ref _resetPathVisibility, value);
        }

        public Visibility RemoveUpdateFolderVisibility
        {
            get => _removeUpdateFolderVisibility;
            set => SetProperty(ref _removeUpdateFolderVisibility, value);
        }

        public Visibility FilePathVisibility
        {
            get => _filePathVisibility;
            set => SetProperty(ref _filePathVisibility, value);
        }

        public Visibility SelectFileVisibility
        {
            get => _selectFileVisibility;
            set => SetProperty(ref _selectFileVisibility, value);
        }
        
        /// <summary>
        /// The negation of EconEnvironment.IsGeneric, set in Initialize. It also decides whether
        /// the seat-preset release notes are requested.
        /// </summary>
        public bool IsNotGeneric
        {
            get => _isNotGeneric;
            set => SetProperty(ref _isNotGeneric, value);
        }

        public WebUpdateStateEnum WebUpdateState
        {
            get => _webUpdateState;
            set => SetProperty(ref _webUpdateState, value);
        }

        /// <summary>
        /// Taken from ProgrammerStateMachineHandler.GetInstance in the constructor. When it is
        /// null, EnterStatePowerCycleRequiredAsync returns false and no firmware or seat-preset
        /// upload starts.
        /// </summary>
        public ProgrammerStateMachineHandler ProgrammersAccess { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// The settings override is used only when it is non-empty and the build is a test version.
        /// Otherwise the brand service's current process supplies the URI, which is null when the
        /// service or its process is null. Download sources are built by plain concatenation, e.g.
        /// base + "FW_Package.bin", so any separator must already end the URI.
        /// </summary>
        private string WebUpdateUri => 
            !string.IsNullOrEmpty(ApplicationStettingsProvider.ApplicationSettings?.WebUpdateUri) && EconEnvironment.IsTestVersion 
                ? ApplicationStettingsProvider.ApplicationSettings.WebUpdateUri 
                : _brandAccessLevelService?.CurrentProcess?.WebUpdateUri();
        #endregion

        #region Constructors
        /// <summary>
        /// Order matters. Model is assigned before the commands are attached, and
        /// _brandAccessLevelService before Initialize, because Initialize's synchronous part
        /// already reads WebUpdateUri for the first server query. With a null model no commands are
        /// set, and Initialize only creates the provider and registers its handlers.
        /// </summary>
        public WebUpdateViewModel(IBrandAccessLevelService brandAccessLevelService, WebUpdateModel model, ICompositeParent parent, ICloudServiceProvider cloudServiceProvider, ISystemFileAccessService systemFileAccessService, INotificationDialogService notificationDialogService)
        {
            Model = model;


            _updaterService = new UpdaterService(cloudServiceProvider, systemFileAccessService, notificationDialogService);

            _notificationDialogService = notificationDialogService;

            if (Model != null)
            {
                // The download and update commands are swapped to their cancel handlers while an
                // operation runs and restored when it ends.
                Model.CloseCommand = new ActionCommand(OnClose);
                Model.ReleaseNotesCommand = new ActionCommand(OnEconReleaseNotes);
                Model.SeatReleaseNotesCommand = new ActionCommand(OnSeatReleaseNotes);
                Model.FirmwareReleaseNotesCommand = new ActionCommand(OnFirmwareReleaseNotes);
                Model.CheckVersionCommand = new ActionCommand(CheckForNewVersion);
                Model.DownloadEconCommand = new ActionCommand(DownloadEcon);
                Model.UpdateEconCommand = new ActionCommand(UpdateEcon);
                Model.DownloadFirmwareCommand = new ActionCommand(DownloadFirmware);
                Model.UpdateFirmwareCommand = new ActionCommand(UpdateFirmware);
                Model.DownloadSeatPresetsCommand = new ActionCommand(DownloadSeatPresets);
                Model.UpdateSeatPresetsCommand = new ActionCommand(UpdateSeatPresets);
                Model.SelectFileCommand = new ActionCommand(OnSelectFile);
                Model.ResetPathCommand = new ActionCommand(OnResetPath);
                Model.RemoveUpdateFolderCommand = new ActionCommand(OnRemoveUpdateFolder);
            }

            _parent = parent;
            _brandAccessLevelService = brandAccessLevelService;

            ProgrammersAccess = Logic.ProgrammerStateMachineHandler.GetInstance();
            Initialize(true);
        }

        #endregion

        #region Methods
        /// <summary>
        /// SuppressFinalize after Dispose(true) keeps the finalizer from running Dispose(false)
        /// later for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is async void, so the caller regains control at the first await (the installed
        /// seat-preset or firmware query), and later exceptions do not reach the caller. The
        /// repeated _model checks matter because Dispose can clear the model while an await is
        /// pending. OnRemoveUpdateFolder calls this method again to rebuild everything.
        /// </summary>
        public async void Initialize(bool downloadReleaseNotes)
        {
            _webUpdateProvider = new WebUpdateProvider();

            // Provider completion is routed to OnUpdateFinished. Provider failures go to
            // DisplayErrorMessage, which can set _webUpdateConnectionFailure before the later
            // queries run.
            _webUpdateProvider.OnUpdateCompleted += OnUpdateFinished;
            _webUpdateProvider.OnWebUpdateMessage += DisplayErrorMessage;

            // These are static, process-wide settings. Idle connections are dropped after 1000 ms,
            // and the certificate callback is combined with any callbacks already registered.
            ServicePointManager.MaxServicePointIdleTime = 1000;
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidate;

            XfpVersion systemXfpVersion = null;

            if (_model != null)
            {
                IsNotGeneric = !EconEnvironment.IsGeneric;

                // Buttons stay disabled until OnDownloadReleaseNotesCompleted clears this flag.
                _model.DisableButtons = true;
                var packagePath = EconEnvironment.EconFirmwarePackageBinFilePath;

                // Falls back to an empty string when the default package is absent, the same rule
                // OnResetPath and DownloadFirmware apply.
                if (!File.Exists(packagePath))
                {
                    packagePath = string.Empty;
                }

                SelectedFile = packagePath;

                // RemoteCertificateValidate is registered only around this first query. The
                // seat-preset and firmware queries below run after it has been removed.
                _model.AvailableEconVersionsInfo = _webUpdateProvider.GetActualVersion(WebUpdateUri, ProductTag.DorriFen);

                ServicePointManager.ServerCertificateValidationCallback -= RemoteCertificateValidate;

                _model.CurrentEconVersionsInfo = ProvideCurrentVersion();

                if (_model != null)
                {
                    // Holds the version of the downloaded setup executable, or an empty context
                    // when GetEconExeVersionInfo rejects the file.
                    _model.DownloadedEconVersionsInfo = GetEconExeVersionInfo();

                    if (_model != null && _webUpdateProvider != null)
                    {
                        if (!_webUpdateConnectionFailure)
                        {
                            // A null answer is replaced by an empty context, so the model does not
                            // hold null here.
                            _model.AvailableSeatPresetsVersionsInfo = _webUpdateProvider.GetActualVersion(WebUpdateUri, ProductTag.SeatPresets) ?? new VersionsInfoContext();
                        }
                        _model.DownloadedSeatPresetsVersionsInfo = GetCurrentSeatPresetVersionInfoContext();

                        // The installed seat-preset version is read only while a system is
                        // connected, and only its major number is kept.
                        if (AppFunctionParams.Instance.IsConnected && _model != null)
                        {
                            if (_updaterService != null)
                                _model.SystemSeatPresetsVersionsInfo =
                                    new VersionsInfoContext { MajorVersion = await _updaterService.GetInstalledSeatPresetVersion() };
                        }

                        // All six controls follow the same rule: Visible on an online system or
                        // while firmware recovery is in progress, Hidden otherwise.
                        SelectFileVisibility = AppFunctionParams.Instance.IsOnlineSystem || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? Visibility.Visible : Visibility.Hidden;
                        ResetPathVisibility = AppFunctionParams.Instance.IsOnlineSystem || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? Visibility.Visible : Visibility.Hidden;
                        RemoveUpdateFolderVisibility = AppFunctionParams.Instance.IsOnlineSystem || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? Visibility.Visible : Visibility.Hidden;
                        FilePathVisibility = AppFunctionParams.Instance.IsOnlineSystem || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? Visibility.Visible : Visibility.Hidden;
                        UpdateFirmwareVisibility = AppFunctionParams.Instance.IsOnlineSystem || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? Visibility.Visible : Visibility.Hidden;
                        UpdateSeatPresetsVisibility = AppFunctionParams.Instance.IsOnlineSystem || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? Visibility.Visible : Visibility.Hidden;

                        if (_model != null && _webUpdateProvider != null)
                        {
                            if (!_webUpdateConnectionFailure)
                            {
                                _model.AvailableFwVersionsInfo = _webUpdateProvider.GetActualVersion(WebUpdateUri, ProductTag.FwPackage) ?? new VersionsInfoContext();
                            }

                            Utilities.Version localXfpVersion;
                            // A failed read of the local package is logged and replaced by a
                            // default Version, so initialization continues instead of stopping
                            // here.
                            try
                            {
                                localXfpVersion = MetaFileReader.ReadLocalXfpVersion();
                            }
                            catch (Exception e)
                            {
                                EconLogger.Log.Error(e);
                                localXfpVersion = new Utilities.Version();
                            }

                            if (localXfpVersion != null)
                            {
                                _model.DownloadedFwVersionsInfo = new VersionsInfoContext
                                {
                                    MajorVersion = localXfpVersion.Major,
                                    MinorVersion = localXfpVersion.Minor,
                                    ReleaseVersion = localXfpVersion.Release,
                                };
                            }

                            // The system firmware version is requested from UpdaterService only on
                            // online systems; offline, an empty context is stored. A null answer
                            // leaves SystemFwVersionsInfo as it was and also disables
                            // RemoveUpdateFolder below.
                            if (AppFunctionParams.Instance.IsOnlineSystem)
                            {
                                systemXfpVersion = await _updaterService?.GetInstalledFirmwareVersion();
                                if (systemXfpVersion != null)
                                {
                                    _model.SystemFwVersionsInfo = new VersionsInfoContext
                                    {
                                        MajorVersion = systemXfpVersion.major,
                                        MinorVersion = systemXfpVersion.minor,
                                        ReleaseVersion = systemXfpVersion.release
                                    };
                                }
                            }
                            else
                            {
                                _model.SystemFwVersionsInfo = new VersionsInfoContext();
                            }

                            // Called only after the downloaded and system versions above have been
                            // stored in the model.
                            _model.UpdateButtonState();

                            // The order of this list fixes the indices that
                            // OnDownloadReleaseNotesCompleted maps back to flags.
                            CreateFileList(out var fileList, out var results, IsNotGeneric);

                            // Release-note flags start false and become true only from the results
                            // reported when the download completes.
                            _model.EconRelNotesAvailable = false;
                            _model.FwRelNotesAvailable = false;
                            _model.PresetsRelNotesAvailable = false;

                            OkButtonIsEnabled = true;

                            // && binds tighter than ||, so each flag is true for a connected,
                            // online, locally attached system, or on its own while recovery is in
                            // progress. RemoveUpdateFolder also needs a system firmware major
                            // other than 0. For example, a connected, online, local system
                            // reporting major 0 gives false unless recovery is running.
                            Model.SelectFileIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress;
                            Model.ResetPathIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress;
                            Model.RemoveUpdateFolderIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected && systemXfpVersion != null && systemXfpVersion.major != 0 || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress;

                            // Subscribed before the download starts, so the completion callback
                            // that re-enables the buttons cannot be missed.
                            _webUpdateProvider.OnDownloadReleaseNotesCompleted += OnDownloadReleaseNotesCompleted;

                            await _webUpdateProvider.DownloadReleaseNotes(WebUpdateUri,
                                EconEnvironment.EconWebUpdateCachePath,
                                fileList, results);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds two parallel lists: remote release-note file names and one false flag for each.
        /// Index 0 is the setup notes, index 1 the firmware notes, and index 2 the seat-preset
        /// notes. Index 2 is present only when isPride is true; Initialize passes IsNotGeneric for
        /// it.
        /// </summary>
        private static void CreateFileList(out List<string> fileList, out List<bool> results, bool isPride)
        {
            fileList = new List<string>();
            results = new List<bool>();

            fileList.Add("ECON-W_OEM_Setup.pdf");
            results.Add(false);

            fileList.Add("FW_Package.pdf");
            results.Add(false);

            if (isPride == true)
            {
                fileList.Add("seatpres.pdf");
                results.Add(false);
            }
        }

        /// <summary>
        /// Only the major part of the local seat-preset version is kept. DownloadSeatPresets treats
        /// a major of 0 as no usable package.
        /// </summary>
        private VersionsInfoContext GetCurrentSeatPresetVersionInfoContext()
        {
            return new VersionsInfoContext
            {
                MajorVersion = MetaFileReader.ReadLocalSeatPresetsVersion().Major
            };
        }

        /// <summary>
        /// Opens the local firmware release notes with the shell's associated program. Nothing
        /// happens when the file is missing.
        /// </summary>
        private void OnFirmwareReleaseNotes()
        {
            if (File.Exists(EconEnvironment.EconFirmwarePackagePdfFilePath) &&
                EconEnvironment.EconFirmwarePackagePdfFilePath != null)
            {
                // The path is turned into a file URI string and started with UseShellExecute, so
                // the shell opens the document with its registered handler.
                Process.Start(new ProcessStartInfo(new Uri(EconEnvironment.EconFirmwarePackagePdfFilePath).ToString()) { UseShellExecute = true });
            }
        }

        private void OnSeatReleaseNotes()
        {
            if (File.Exists(EconEnvironment.EconSeatPresetsPdfFilePath) &&
                EconEnvironment.EconSeatPresetsPdfFilePath != null)
            {
                Process.Start(new ProcessStartInfo(new Uri(EconEnvironment.EconSeatPresetsPdfFilePath).ToString()) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Lets the user pick a firmware package, then decides again whether a firmware update is
        /// allowed, based on the picked file's version.
        /// </summary>
        private void FileOpenDialog()
        {
            using (System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.DefaultExt = ".xfp";
                dlg.Filter = AppResources.Txt_FirmwareTxtFilter;

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The path is stored before its version is read. An unreadable file therefore
                    // still becomes SelectedFile, while the exception is logged and
                    // UpdateFirmwareIsEnabled keeps its previous value.
                    SelectedFile = dlg.FileName;

                    if (Model != null)
                    {
                        Utilities.Version localXfpVersion;
                        try
                        {
                            localXfpVersion = MetaFileReader.ReadLocalXfpVersion(SelectedFile);
                            var filePackageFwVersion = new VersionsInfoContext
                            {
                                MajorVersion = localXfpVersion.Major,
                                MinorVersion = localXfpVersion.Minor,
                                ReleaseVersion = localXfpVersion.Release,
                            };

                            if (_model != null)
                            {
                                // Enabled when the picked package differs from the system version
                                // (CompareVersions not 0) on a connected, online, locally attached
                                // system, or whenever recovery is in progress. For example,
                                // picking 3.1.0 against an installed 3.1.0 disables it outside
                                // recovery, while an older or newer package enables it.
                                Model.UpdateFirmwareIsEnabled =
                                    VersionsInfoContext.CompareVersions(filePackageFwVersion,
                                                                    _model.SystemFwVersionsInfo) != 0 &&
                                    AppFunctionParams.Instance.IsConnected &&
                                    AppFunctionParams.Instance.IsOnlineSystem &&
                                    !AppFunctionParams.Instance.IsRemoteConnected ||
                                    AppFunctionParams.Instance.FirmwareRecoveryMode ==
                                    FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress;
                            }
                        }
                        catch (Exception e)
                        {
                            EconLogger.Log.Error(e);
                            localXfpVersion = new Utilities.Version();
                        }
                    }
                }
                else
                {
                    dlg.RestoreDirectory = true;
                }
            }
        }

        private void OnSelectFile()
        {
            FileOpenDialog();
        }

        /// <summary>
        /// Returns SelectedFile to the default package path. When that file is absent, the firmware
        /// update button is disabled directly instead of letting the model recompute its button
        /// states.
        /// </summary>
        private void OnResetPath()
        {
            SelectedFile = File.Exists(EconEnvironment.EconFirmwarePackageBinFilePath) ? EconEnvironment.EconFirmwarePackageBinFilePath : string.Empty;

            if (SelectedFile == string.Empty)
            {
                if (Model != null)
                {
                    Model.UpdateFirmwareIsEnabled = false;
                }

                return;
            }

            Model?.UpdateButtonState();
        }

        private void OnEconReleaseNotes()
        {
            if (File.Exists(EconEnvironment.EconSetupPdfFilePath) &&
                EconEnvironment.EconSetupPdfFilePath != null)
            {
                Process.Start(new ProcessStartInfo(new Uri(EconEnvironment.EconSetupPdfFilePath).ToString()) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Each flag is set only when the result list is long enough; a null list fails every check
        /// because the lifted comparison gives false. For example, a two-entry list leaves
        /// PresetsRelNotesAvailable false.
        /// </summary>
        private void OnDownloadReleaseNotesCompleted(List<bool> results)
        {
            if (_model != null)
            {
                // Re-enables the buttons disabled at the start of Initialize, whether or not any
                // notes arrived.
                _model.DisableButtons = false;

                if (results?.Count > 0)
                {
                    _model.EconRelNotesAvailable = results[0];
                }
                if (results?.Count > 1)
                {
                    _model.FwRelNotesAvailable = results[1];
                }
                if (results?.Count > 2)
                {
                    _model.PresetsRelNotesAvailable = results[2];
                }
            }
        }

        /// <summary>
        /// Dispose runs first, so Model is null and the provider handlers are detached before
        /// anything closes. DialogClose, when set, takes priority over closing the composite
        /// parent.
        /// </summary>
        private void OnClose()
        {
            Dispose();

            if (DialogClose != null)
            {
                DialogClose();
            }
            else
            {
                _parent?.Close();
            }
        }

        /// <summary>
        /// Turns the download button into a cancel button, shows progress and awaits the download.
        /// Afterwards, a setup executable that yields no version is deleted and the normal command
        /// is restored.
        /// </summary>
        private async void DownloadEcon()
        {
            DisableAllButtons();
            WebUpdateState = WebUpdateStateEnum.EconDownloadInProgress;
            // During the download the same button runs CancelDownloadEcon, and it is re-enabled
            // after DisableAllButtons so it can be pressed.
            Model.DownloadEconCommand = new ActionCommand(CancelDownloadEcon);
            Model.DownloadEconIsEnabled = true;

            if (_webUpdateProvider != null)
            {
                // Removing the handler before adding it keeps it attached only once, even after
                // repeated downloads.
                _webUpdateProvider.OnUpdateProgress -= ShowExeDownloadProgress;
                _webUpdateProvider.OnUpdateProgress += ShowExeDownloadProgress;
            }
            DownloadEconProgress = 0;
            DownloadEconProgressVisibility = Visibility.Visible;

            await DownloadEconExe();

            if (_model != null)
            {
                _model.DownloadedEconVersionsInfo = GetEconExeVersionInfo();
                // GetEconExeVersionInfo returns an empty context when the file fails
                // AuthenticodeTools.IsTrusted, so a downloaded executable that does not pass is
                // removed from disk.
                if (_model.DownloadedEconVersionsInfo.VersionEqual(new VersionsInfoContext()) && File.Exists(EconEnvironment.EconSetupExeFilePath))
                {
                    File.Delete(EconEnvironment.EconSetupExeFilePath);
                }
            }

            Model.DownloadEconCommand = new ActionCommand(DownloadEcon);
        }

        /// <summary>
        /// Offers cancellation only while the Econ download progress bar is visible, i.e. while a
        /// download of this kind is shown as running.
        /// </summary>
        private void CancelDownloadEcon()
        {
            if (DownloadEconProgressVisibility == Visibility.Visible)
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_CancelDownload, NotificationDialogButton.OkCancel, CancelWebDownload);
            }
        }

        /// <summary>
        /// Shared by all three download cancel dialogs. On OK, WebUpdateState becomes
        /// CancellationInProgress so OnUpdateFinished skips the error notice. The provider's cancel
        /// then runs on a thread-pool task without being awaited, so the dialog callback returns at
        /// once.
        /// </summary>
        private void CancelWebDownload(IDialogResult result)
        {
            if (result != null && result.Result == ButtonResult.OK)
            {
                WebUpdateState = WebUpdateStateEnum.CancellationInProgress;
                Task.Run(() =>
                {
                    _webUpdateProvider?.WebUpdateCancel();
                });
            }
        }

        /// <summary>
        /// OK stays disabled until the user answers; StartDownloadEconPopUp re-enables it only when
        /// the answer is not OK.
        /// </summary>
        private void UpdateEcon()
        {
            OkButtonIsEnabled = false;
            StartDownloadEconPopUp();
        }

        /// <summary>
        /// Same sequence as DownloadEcon, but for the seat-presets package, with its own progress
        /// handler and cancel command.
        /// </summary>
        private async void DownloadSeatPresets()
        {
            DisableAllButtons();
            WebUpdateState = WebUpdateStateEnum.SeatPresetsDownloadInProgress;
            Model.DownloadSeatPresetsCommand = new ActionCommand(CancelDownloadSeatPresets);
            Model.DownloadSeatPresetsIsEnabled = true;

            if (_webUpdateProvider != null)
            {
                _webUpdateProvider.OnUpdateProgress -= ShowSeatPresetDownloadProgress;
                _webUpdateProvider.OnUpdateProgress += ShowSeatPresetDownloadProgress;
            }
            DownloadSeatPresetsProgress = 0;
            DownloadSeatPresetsProgressVisibility = Visibility.Visible;

            await DownloadSeatPresetsPackage();

            if (_model != null)
            {
                _model.DownloadedSeatPresetsVersionsInfo = GetCurrentSeatPresetVersionInfoContext();
                // A major version of 0 after the download counts as no usable package, and the
                // file is deleted.
                if (_model.DownloadedSeatPresetsVersionsInfo.MajorVersion == 0 && File.Exists(EconEnvironment.EconSeatPresetsBinFilePath))
                {
                    File.Delete(EconEnvironment.EconSeatPresetsBinFilePath);
                }
            }

            Model.DownloadSeatPresetsCommand = new ActionCommand(DownloadSeatPresets);
        }

        private void CancelDownloadSeatPresets()
        {
            if (DownloadSeatPresetsProgressVisibility == Visibility.Visible)
            {
                _notificationDialogService.ShowNotificationDialog(
                    NotificationType.Confirmation,
                    AppResources.Msg_CancelDownload,
                    NotificationDialogButton.OkCancel,
                    CancelWebDownload);
            }
        }

        /// <summary>
        /// Puts the programmer into the power-cycle-required state and uploads the seat presets
        /// only if that switch succeeds. Any exception is logged and counts as failure. The result
        /// goes straight to OnUpdateFinished, because this upload runs through UpdaterService
        /// rather than the web provider.
        /// </summary>
        private async void UpdateSeatPresets()
        {
            bool success = true;
            if (_updaterService != null)
            {
                // Removing the handler before adding it keeps a single subscription across
                // repeated updates.
                _updaterService.UploadSeatProgress -= ShowSeatPresetUpdateProgress;
                _updaterService.UploadSeatProgress += ShowSeatPresetUpdateProgress;

                UpdateSeatPresetsProgress = 0;
                UpdateSeatPresetsProgressVisibility = Visibility.Visible;

                DisableAllButtons();
                WebUpdateState = WebUpdateStateEnum.SeatPresetsUpdateInProgress;
                Model.UpdateSeatPresetsCommand = new ActionCommand(CancelUpdateSeatPresets);

                // Set after DisableAllButtons so the button, now bound to CancelUpdateSeatPresets,
                // stays usable on a connected, online, locally attached system.
                Model.UpdateSeatPresetsIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;

                try
                {
                    success = await EnterStatePowerCycleRequiredAsync();

                    if (success)
                    {
                        success = await UploadSeatPresets();
                    }
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                    success = false;
                }
            }

            OnUpdateFinished(success);

            Model.UpdateSeatPresetsCommand = new ActionCommand(UpdateSeatPresets);
        }

        /// <summary>
        /// Offers cancellation only while the seat-preset update progress bar is visible;
        /// confirmation goes to CancelUpdate, which cancels on the system side.
        /// </summary>
        private void CancelUpdateSeatPresets()
        {
            if (UpdateSeatPresetsProgressVisibility == Visibility.Visible)
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_Cancel, NotificationDialogButton.OkCancel, CancelUpdate);
            }
        }

        /// <summary>
        /// Same pattern as the other downloads. It also shows the numeric progress text and hides
        /// the file-selection controls, so the package path cannot change mid-download.
        /// OnUpdateFinished shows those controls again on online systems.
        /// </summary>
        private async void DownloadFirmware()
        {
            DisableAllButtons();
            WebUpdateState = WebUpdateStateEnum.FirmwareDownloadInProgress;
            Model.DownloadFirmwareCommand = new ActionCommand(CancelDownloadFirmware);
            Model.DownloadFirmwareIsEnabled = true;

            if (_webUpdateProvider != null)
            {
                _webUpdateProvider.OnUpdateProgress -= ShowFwDownloadProgress;
                _webUpdateProvider.OnUpdateProgress += ShowFwDownloadProgress;
            }
            DownloadFirmwareProgress = 0;
            DownloadFirmwareProgressVisibility = Visibility.Visible;
            FwDownloadValueProgressText = Visibility.Visible;

            SelectFileVisibility = Visibility.Hidden;
            ResetPathVisibility = Visibility.Hidden;
            RemoveUpdateFolderVisibility = Visibility.Hidden;
            FilePathVisibility = Visibility.Hidden;

            await DownloadFirmwarePackage();

            // After the download, SelectedFile is reset to the default package path, so a
            // previously picked file is replaced by the freshly downloaded one when it exists.
            var packagePath = EconEnvironment.EconFirmwarePackageBinFilePath;
            if (!File.Exists(packagePath))
            {
                packagePath = string.Empty;
            }

            SelectedFile = packagePath;

            Utilities.Version localXfpVersion;
            try
            {
                localXfpVersion = MetaFileReader.ReadLocalXfpVersion();
            }
            catch (Exception e)
            {
                if (EconLogger.Log != null) EconLogger.Log.Error(e);
                localXfpVersion = new Utilities.Version();
            }

            if (_model != null && localXfpVersion != null)
            {
                _model.DownloadedFwVersionsInfo = new VersionsInfoContext
                {
                    MajorVersion = localXfpVersion.Major,
                    MinorVersion = localXfpVersion.Minor,
                    ReleaseVersion = localXfpVersion.Release,
                };
            }

            Model.DownloadFirmwareCommand = new ActionCommand(DownloadFirmware);
        }

        private void CancelDownloadFirmware()
        {
            if (DownloadFirmwareProgressVisibility == Visibility.Visible)
            {
                _notificationDialogService.ShowNotificationDialog(
                    NotificationType.Confirmation,
                    AppResources.Msg_CancelDownload,
                    NotificationDialogButton.OkCancel,
                    CancelWebDownload);
            }
        }

        /// <summary>
        /// Same sequence as UpdateSeatPresets, but uploads SelectedFile through
        /// UpdaterService.UpdateFirmware, and success starts false. The state records whether this
        /// run happens during recovery, which lets OnUpdateFinished mark recovery as succeeded.
        /// </summary>
        public async void UpdateFirmware()
        {
            bool success = false;
            if (_updaterService != null)
            {
                _updaterService.UploadFirmwareProgress += ShowFirmwareUpdateProgress;

                UpdateFirmwareProgress = 0;
                UpdateFirmwareProgressVisibility = Visibility.Visible;
                FwUpdateValueProgressText = Visibility.Visible;

                SelectFileVisibility = Visibility.Hidden;
                ResetPathVisibility = Visibility.Hidden;
                RemoveUpdateFolderVisibility = Visibility.Hidden;
                FilePathVisibility = Visibility.Hidden;

                DisableAllButtons();
                WebUpdateState = AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress ? WebUpdateStateEnum.FirmwareRecoveryInProgress : WebUpdateStateEnum.FirmwareUpdateInProgress;
                Model.UpdateFirmwareCommand = new ActionCommand(CancelUpdateFirmware);

                // Re-enabled after DisableAllButtons so the button, now bound to
                // CancelUpdateFirmware, can be pressed on a connected, online, locally attached
                // system.
                Model.UpdateFirmwareIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;

                try
                {
                    success = await EnterStatePowerCycleRequiredAsync();

                    if (success)
                    {
                        success = await _updaterService.UpdateFirmware(SelectedFile);
                    }
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                    success = false;
                }
            }

            OnUpdateFinished(success);

            Model.UpdateFirmwareCommand = new ActionCommand(UpdateFirmware);
        }

        /// <summary>
        /// Asks the programmer state machine to switch to EAccessMode.EACCES_PROV_REQ_PWR_CYCLE.
        /// Returns true only when ProgrammersAccess exists and the switch reports success. A null
        /// handler, a false result or a logged exception all give false, and callers then skip the
        /// upload.
        /// </summary>
        private async Task<bool> EnterStatePowerCycleRequiredAsync()
        {
            try
            {
                if (ProgrammersAccess != null)
                {
                    if (await ProgrammersAccess.DoChangeProgrammerStateAsync(EAccessMode.EACCES_PROV_REQ_PWR_CYCLE))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Offers cancellation only while the firmware update progress bar is visible.
        /// </summary>
        private void CancelUpdateFirmware()
        {
            if (UpdateFirmwareProgressVisibility == Visibility.Visible)
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_CancelFirmwareUpdate, NotificationDialogButton.OkCancel, CancelUpdate);
            }
        }

        /// <summary>
        /// Shared by the firmware and seat-preset cancel dialogs. On OK, the state becomes
        /// CancellationInProgress and UpdaterService.CancelSystemUpdate runs on a thread-pool task
        /// that is not awaited.
        /// </summary>
        private void CancelUpdate(IDialogResult result)
        {
            if (result != null && result.Result == ButtonResult.OK)
            {
                WebUpdateState = WebUpdateStateEnum.CancellationInProgress;
                Task.Run(() =>
                {
                    _updaterService?.CancelSystemUpdate();
                });
            }
        }

        /// <summary>
        /// Removal is started on a thread-pool task without waiting for it. Initialize then
        /// rebuilds the provider and re-reads every version and button state.
        /// </summary>
        private void OnRemoveUpdateFolder()
        {
            Task.Run(() =>
            {
                _updaterService?.RemoveSystemUpdateFolder();
            });

            Initialize(true);
        }

        /// <summary>
        /// Disables every action in the model and the OK button; Yes, No and Cancel are left alone.
        /// Callers that need one button live as a cancel button re-enable it afterwards.
        /// </summary>
        private void DisableAllButtons()
        {
            if (Model != null)
            {
                Model.DownloadEconIsEnabled = false;
                Model.UpdateEconIsEnabled = false;
                Model.DownloadFirmwareIsEnabled = false;
                Model.UpdateFirmwareIsEnabled = false;
                Model.DownloadSeatPresetsIsEnabled = false;
                Model.UpdateSeatPresetsIsEnabled = false;
                Model.SelectFileIsEnabled = false;
                Model.ResetPathIsEnabled = false;
                Model.RemoveUpdateFolderIsEnabled = false;
            }
            OkButtonIsEnabled = false;
        }

        /// <summary>
        /// Queues the setup executable only when NewerVersionAvailable reports the server version
        /// as newer than the downloaded one. Otherwise it logs both versions and returns without
        /// calling the provider. With a null model the ?. chains give null for both log arguments.
        /// </summary>
        public async Task DownloadEconExe()
        {
            if (_webUpdateProvider is null)
            {
                EconLogger.Log?.Error("Web update provider is null!");
                return;
            }

            var sourcePathToFile = new List<string>();
            var filePath = new List<string>();

            if (_model != null)
            {
                if (NewerVersionAvailable(
                    _model.DownloadedEconVersionsInfo,
                    _model.AvailableEconVersionsInfo))
                {
                    sourcePathToFile.Add(WebUpdateUri + "ECON-W_OEM_Setup.exe");
                    filePath.Add(EconEnvironment.EconSetupExeFilePath);
                }
            }

            if (sourcePathToFile.Count > 0)
            {
                if (_webUpdateProvider != null) await _webUpdateProvider.WebUpdateStart(sourcePathToFile, filePath);
            }
            else
            {
                EconLogger.Log.Error("Download of Econ not started, DownloadedEconVersionsInfo: {0}, AvailableEconVersionsInfo: {1}",
                                    _model?.DownloadedEconVersionsInfo.ToString(), _model?.AvailableEconVersionsInfo.ToString());
            }
        }

        /// <summary>
        /// Also requires the brand service's CurrentAccessLevel to be at least 0. A null service
        /// makes the lifted comparison false, so nothing is downloaded.
        /// </summary>
        private async Task DownloadSeatPresetsPackage()
        {
            if (_webUpdateProvider is null)
            {
                EconLogger.Log?.Error("Web update provider is null!");
                return;
            }

            var sourcePathToFile = new List<string>();
            var filePath = new List<string>();

            if (_model != null)
            {
                if (_brandAccessLevelService?.CurrentAccessLevel >= 0 &&
                    NewerVersionAvailable(
                    _model.DownloadedSeatPresetsVersionsInfo,
                    _model.AvailableSeatPresetsVersionsInfo))
                {
                    sourcePathToFile.Add(WebUpdateUri + "seatpres.bin");
                    filePath.Add(EconEnvironment.EconSeatPresetsBinFilePath);
                }
            }

            if (sourcePathToFile.Count > 0)
            {
                if (_webUpdateProvider != null) await _webUpdateProvider.WebUpdateStart(sourcePathToFile, filePath);
            }
            else
            {
                EconLogger.Log.Error("Download of seat presets package not started, DownloadedSeatPresetsVersionsInfo: {0}, AvailableSeatPresetsVersionsInfo: {1}",
                                    _model?.DownloadedSeatPresetsVersionsInfo.ToString(), _model?.AvailableSeatPresetsVersionsInfo.ToString());
            }
        }

        /// <summary>
        /// Same rule as DownloadEconExe, applied to the downloaded and available firmware versions
        /// and the default package path.
        /// </summary>
        private async Task DownloadFirmwarePackage()
        {
            if (_webUpdateProvider is null)
            {
                EconLogger.Log?.Error("Web update provider is null!");
                return;
            }

            var sourcePathToFile = new List<string>();
            var filePath = new List<string>();

            if (_model != null)
            {
                if (NewerVersionAvailable(
                    _model.DownloadedFwVersionsInfo,
                    _model.AvailableFwVersionsInfo))
                {
                    sourcePathToFile.Add(WebUpdateUri + "FW_Package.bin");
                    filePath.Add(EconEnvironment.EconFirmwarePackageBinFilePath);
                }
            }

            if (sourcePathToFile.Count > 0)
            {
                if (_webUpdateProvider != null) await _webUpdateProvider.WebUpdateStart(sourcePathToFile, filePath);
            }
            else
            {
                EconLogger.Log.Error("Download of firmware package not started, DownloadedFwVersionsInfo: {0}, AvailableFwVersionsInfo: {1}",
                                    _model?.DownloadedFwVersionsInfo.ToString(), _model?.AvailableFwVersionsInfo.ToString());
            }
        }

        /// <summary>
        /// Returns false without UpdaterService; otherwise returns whatever UploadFileSeatPresets
        /// reports.
        /// </summary>
        private async Task<bool> UploadSeatPresets()
        {
            bool result = false;

            if (_updaterService != null)
            {
                result = await _updaterService.UploadFileSeatPresets();
            }

            return result;
        }

        /// <summary>
        /// Delegates to CertificateTools.ValidateCertificate with
        /// CertificateTools.ExpectedCertificateSubject and logs any message it returns. Returning
        /// false rejects the server certificate, so that request fails.
        /// </summary>
        private bool RemoteCertificateValidate(object sender, X509Certificate cert,
                X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            EconLogger.Log.Info("Validate certificate for WebUpdate");

            if (!CertificateTools.ValidateCertificate(cert, chain, error, CertificateTools.ExpectedCertificateSubject, out var message))
            {
                if (!string.IsNullOrEmpty(message))
                {
                    EconLogger.Log.Error(message);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Successes are ignored. A failure sets _webUpdateConnectionFailure and shows an error
        /// notice made of Txt_WebUpdateError, a colon and the provider's message.
        /// </summary>
        private void DisplayErrorMessage(string message, bool success)
        {
            if (!success)
            {
                _webUpdateConnectionFailure = true;
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Txt_WebUpdateError + ": " + message);
            }
        }

        /// <summary>
        /// The percentage is 100 / dataSize computed in decimal, cast to double and then multiplied
        /// by progress. For example, dataSize 2000 and progress 500 give 0.05 × 500 = 25. A
        /// dataSize of 0 makes decimal.Divide throw DivideByZeroException.
        /// </summary>
        private void ShowExeDownloadProgress(long dataSize, long progress, string file)
        {
            if (_model != null)
            {
                DownloadEconProgress = (double)decimal.Divide(100, dataSize) * progress;
                _model.FileInProgress = file;
            }
        }

        /// <summary>
        /// Same percentage formula as ShowExeDownloadProgress; each step is also written to the
        /// debug log.
        /// </summary>
        private void ShowSeatPresetDownloadProgress(long dataSize, long progress, string file)
        {
            if (_model != null)
            {
                DownloadSeatPresetsProgress = (double)decimal.Divide(100, dataSize) * progress;
                _model.FileInProgress = file;
                if (EconLogger.Log != null) EconLogger.Log.Debug($@"Loading: {progress} {dataSize} {DownloadSeatPresetsProgress}");
            }
        }

        /// <summary>
        /// Same percentage formula as ShowExeDownloadProgress, applied to the firmware bar.
        /// </summary>
        private void ShowFwDownloadProgress(long dataSize, long progress, string file)
        {
            if (_model != null)
            {
                DownloadFirmwareProgress = (double)decimal.Divide(100, dataSize) * progress;
                _model.FileInProgress = file;
            }
        }

        /// <summary>
        /// The upload reports progress that is shown unchanged.
        /// </summary>
        private void ShowSeatPresetUpdateProgress(object sender, int progress)
        {
            if (_model != null)
            {
                UpdateSeatPresetsProgress = progress;
            }
        }

        /// <summary>
        /// The bar never shows less than 10; for example, 3 is shown as 10 and 40 as 40.
        /// </summary>
        private void ShowFirmwareUpdateProgress(object sender, int totalProgress)
        {
            if (_model != null)
            {
                UpdateFirmwareProgress = Math.Max(10, totalProgress);
            }
        }

        /// <summary>
        /// Reached from the provider's OnUpdateCompleted event and directly from both update
        /// methods. It refreshes every version and button state, then returns WebUpdateState to
        /// Idle. Because it is async void, the caller does not wait for the system version queries
        /// inside it.
        /// </summary>
        private async void OnUpdateFinished(bool success)
        {
            // WebUpdateState is read after a 500 ms pause, so a cancel confirmed during that pause
            // still counts as cancelled.
            await Task.Delay(500);
            // Captured before WebUpdateState is reset to Idle below, for the firmware progress bar
            // decision.
            bool canceled = WebUpdateState == WebUpdateStateEnum.CancellationInProgress;

            // The error notice is shown before the model check, so a failure is reported even
            // after the view model has been disposed.
            if (!success && WebUpdateState != WebUpdateStateEnum.CancellationInProgress)
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Txt_DownloadError);
            }

            if (_model is null)
            {
                EconLogger.Log?.Error("Web update model is null!");
                return;
            }

            OkButtonIsEnabled = true;
            DownloadEconProgressVisibility = Visibility.Collapsed;
            _model.DownloadedEconVersionsInfo = GetEconExeVersionInfo();
            DownloadSeatPresetsProgressVisibility = Visibility.Collapsed;
            if (_model != null)
            {
                _model.DownloadedSeatPresetsVersionsInfo = GetCurrentSeatPresetVersionInfoContext();
                DownloadFirmwareProgressVisibility = Visibility.Collapsed;
                FwDownloadValueProgressText = Visibility.Collapsed;

                Utilities.Version localXfpVersion;
                try
                {
                    localXfpVersion = MetaFileReader.ReadLocalXfpVersion();
                }
                catch (Exception e)
                {
                    if (EconLogger.Log != null) EconLogger.Log.Error(e);
                    localXfpVersion = new Utilities.Version();
                }

                if (_model != null)
                {
                    _model.DownloadedFwVersionsInfo = new VersionsInfoContext
                    {
                        MajorVersion = localXfpVersion.Major,
                        MinorVersion = localXfpVersion.Minor,
                        ReleaseVersion = localXfpVersion.Release,
                    };

                    // The file-selection controls hidden during firmware work are shown again only
                    // on online systems; offline they stay as they were.
                    if (AppFunctionParams.Instance.IsOnlineSystem)
                    {
                        SelectFileVisibility = Visibility.Visible;
                        ResetPathVisibility = Visibility.Visible;
                        RemoveUpdateFolderVisibility = Visibility.Visible;
                        FilePathVisibility = Visibility.Visible;
                    }

                    UpdateSeatPresetsProgressVisibility = Visibility.Collapsed;

                    if (AppFunctionParams.Instance.IsConnected && _updaterService != null)
                    {
                        _model.SystemSeatPresetsVersionsInfo = new VersionsInfoContext
                        {
                            MajorVersion = await _updaterService.GetInstalledSeatPresetVersion()
                        };
                    }

                    // The firmware bar stays visible at its last value only if it was visible and
                    // the run was not cancelled. After a seat-preset update it was never visible,
                    // so it stays collapsed.
                    UpdateFirmwareProgressVisibility = UpdateFirmwareProgressVisibility == Visibility.Visible && !canceled ? Visibility.Visible : Visibility.Collapsed;
                    FwUpdateValueProgressText = UpdateFirmwareProgressVisibility;

                    Model.SelectFileIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;
                    Model.ResetPathIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;
                    // Unlike the other flags, firmware update is also enabled on its own while
                    // recovery is in progress.
                    Model.UpdateFirmwareIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected || AppFunctionParams.Instance.FirmwareRecoveryMode == FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress;
                    Model.UpdateSeatPresetsIsEnabled = AppFunctionParams.Instance.IsConnected && AppFunctionParams.Instance.IsOnlineSystem && !AppFunctionParams.Instance.IsRemoteConnected;

                    // A successful recovery run overrides the enables just set: everything except
                    // OK is disabled, and the recovery mode is marked as succeeded.
                    if (success && WebUpdateState == WebUpdateStateEnum.FirmwareRecoveryInProgress)
                    {
                        DisableAllButtons();
                        OkButtonIsEnabled = true;
                        AppFunctionParams.Instance.FirmwareRecoveryMode = FirmwareRecoveryStateEnum.FirmwareRecoverySucceeded;
                    }

                    WebUpdateState = WebUpdateStateEnum.Idle;

                    // Starts as a default XfpVersion and is queried from the system only while
                    // connected. A null answer skips both the system firmware version and the
                    // RemoveUpdateFolder flag.
                    var xfpVersion = new XfpVersion();

                    if (AppFunctionParams.Instance.IsConnected && _updaterService != null)
                    {
                        xfpVersion = await _updaterService.GetInstalledFirmwareVersion();
                    }

                    if (xfpVersion != null)
                    {
                        if (AppFunctionParams.Instance.IsOnlineSystem)
                        {
                            _model.SystemFwVersionsInfo = new VersionsInfoContext
                            {
                                MajorVersion = xfpVersion.major,
                                MinorVersion = xfpVersion.minor,
                                ReleaseVersion = xfpVersion.release
                            };
                        }

                        // Besides a connected, online, locally attached system, removing the
                        // update folder needs an installed firmware major other than 0.
                        Model.RemoveUpdateFolderIsEnabled = AppFunctionParams.Instance.IsConnected
                            && AppFunctionParams.Instance.IsOnlineSystem
                            && !AppFunctionParams.Instance.IsRemoteConnected
                            && xfpVersion.major != 0;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation before UpdaterService.StartEconInstaller runs. Any answer other
        /// than OK, including a null result, restores the OK button that UpdateEcon disabled.
        /// </summary>
        private void StartDownloadEconPopUp()
        {
            string messageBoxText = AppResources.Txt_EconInstaller;
            NotificationType notificationType = NotificationType.Confirmation;
            _notificationDialogService.ShowNotificationDialog(notificationType, messageBoxText, NotificationDialogButton.OkCancel, rt =>
            {
                if (rt != null && rt.Result == ButtonResult.OK)
                {
                    if (_updaterService != null) _updaterService.StartEconInstaller();
                }
                else
                {
                    OkButtonIsEnabled = true;
                }
            });
        }

        private VersionsInfoContext GetEconExeVersionInfo()
        {
            if (AuthenticodeTools.IsTrusted(EconEnvironment.EconSetupExeFilePath) && EconEnvironment.EconSetupExeFilePath != null)
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(EconEnvironment.EconSetupExeFilePath);
                var downloadedVersionInfo = new VersionsInfoContext
                {
                    MajorVersion = (uint)fileVersion.FileMajorPart,
                    MinorVersion = (uint)fileVersion.FileMinorPart,
                    ReleaseVersion = (uint)fileVersion.FileBuildPart,
                    VersionString = fileVersion.FileVersion
                };
                return downloadedVersionInfo;
            }
            else
            {
                EconLogger.Log?.Error("Could not do something");
                return new VersionsInfoContext();
            }
        }

        /// <summary>
        /// Built from the programmer version in EconEnvironment, tagged with the product tag and
        /// named by VersionInfoProductName; Initialize stores it as the current version.
        /// </summary>
        private VersionsInfoContext ProvideCurrentVersion()
        {
            var currVersionInfo = new VersionsInfoContext
            {
                MajorVersion = (uint)EconEnvironment.GetProgrammerMajorVersion,
                MinorVersion = (uint)EconEnvironment.GetProgrammerMinorVersion,
                ReleaseVersion = (uint)EconEnvironment.GetProgrammerReleaseVersion,
                Tag = (uint)ProductTag.DorriFen,
                VersionString = VersionInfoProductName
            };

            return currVersionInfo;
        }

        /// <summary>
        /// Returns false when either side is null. Otherwise it builds Utilities.Version values
        /// from major, minor and release and lets Utilities.Version.IsVersionNewer decide, with the
        /// local version first and the server version second.
        /// </summary>
        private bool NewerVersionAvailable(VersionsInfoContext currentVersionInfo, VersionsInfoContext repoVersionInfo)
        {
            if (currentVersionInfo != null)
            {
                var currentVersion = new Utilities.Version
                {
                    Major = currentVersionInfo.MajorVersion,
                    Minor = currentVersionInfo.MinorVersion,
                    Release = currentVersionInfo.ReleaseVersion,
                };

                if (repoVersionInfo != null)
                {
                    var newVersion = new Utilities.Version
                    {
                        Major = repoVersionInfo.MajorVersion,
                        Minor = repoVersionInfo.MinorVersion,
                        Release = repoVersionInfo.ReleaseVersion,
                    };

                    return Utilities.Version.IsVersionNewer(currentVersion, newVersion);
                }
            }

            return false;
        }

        /// <summary>
        /// Issues the three server queries but discards their results, so this command does not
        /// update the model's available-version fields. Only effects raised by the provider itself,
        /// such as failure messages, reach this view model.
        /// </summary>
        public void CheckForNewVersion()
        {
            if (_webUpdateProvider != null)
            {
                _webUpdateProvider.GetActualVersion(WebUpdateUri, ProductTag.DorriFen);
                _webUpdateProvider.GetActualVersion(WebUpdateUri, ProductTag.SeatPresets);
                _webUpdateProvider.GetActualVersion(WebUpdateUri, ProductTag.FwPackage);
            }
        }

        /// <summary>
        /// Both paths clear Model and remove RemoteCertificateValidate from the static callback;
        /// removing a delegate that is not registered has no effect. Only the explicit path
        /// detaches the provider events and disposes the provider.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            Model = null;
            ServicePointManager.ServerCertificateValidationCallback -= RemoteCertificateValidate;
            if (isDisposing && _webUpdateProvider != null)
            {
                _webUpdateProvider.OnUpdateCompleted -= OnUpdateFinished;
                _webUpdateProvider.OnWebUpdateMessage -= DisplayErrorMessage;
                _webUpdateProvider.Dispose();
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~WebUpdateViewModel()
        {
            Dispose(false);
        }
        #endregion
    }

}
