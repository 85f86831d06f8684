using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Core.Logic.ProgrammerAccess;
using Core.Logic.ProgrammerAuthentication;
using DORRIFEN.Communication;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.CloudService;
using jalvetia.monitortree;
using jalvetia.systemfunctions;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using jalvetia_ex1_bbc_battery_statistic;
using belviVel;
using prineNia;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Utilities;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Prism.Events;
using SettingNames = Jalvetia.Utilities.ConfUtilities.SetingNames;

namespace DORRIFEN.Logic.Connector
{
    /// <summary>
    /// What the Bluetooth, CAN and remote connectors share: the session's proxy, the data loaded from
    /// the controller, the connect states and errors they report, and the programmer state machine
    /// and authentication of the connected system.
    /// </summary>
    public abstract class DeviceConnectorBase : IDisposable
    {
        private bool _disposed;

        protected DeviceConnectorBase(Dispatcher dispatcher, IEventAggregator eventAggregator,
            ICloudServiceProvider cloudServiceProvider, IEconCaching caching, INotificationDialogService notificationDialogService)
        {
            Dispatcher = dispatcher;
            CurrentEventAggregator = eventAggregator;
            CloudServiceProvider = cloudServiceProvider;
            Caching = caching;
            NotificationDialogService = notificationDialogService;
            CancelConnection = new CancellationTokenSource();
        }

        protected DeviceConnectorBase(Dispatcher dispatcher, IEventAggregator eventAggregator,
            ICloudServiceProvider cloudServiceProvider, IEconCaching caching, ICommunicationProxy communicationProxy,
            INotificationDialogService notificationDialogService)
            : this(dispatcher, eventAggregator, cloudServiceProvider, caching, notificationDialogService)
        {
            DeviceAccess = communicationProxy;
        }

        #region Events

        public event ConnectStateEventHandler OnConnectState;

        public event ErrorEventHandler OnError;

        public event FirmwareErrorEventHandler OnFirmwareError;

        /// <summary>
        /// The error history read while connecting.
        /// </summary>
        public event GetExceptionHandlerDataEvent OnGetExceptionHandlerData;

        /// <summary>
        /// The error history read on a refresh, to be shown.
        /// </summary>
        public event GetExceptionHandlerDataEvent OnDisplayExceptionHandlerData;

        public event UploadProgressEventHandler OnUploadProgress;

        public event EventHandler<FirmwareData> OnFirmwareData;

        /// <summary>
        /// Raised by the connector when its connect sequence has ended and it may be disposed.
        /// </summary>
        public EventHandler ConnectionProcessDone { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Set after a patch attempt failed, so the reconnect that follows does not patch again.
        /// </summary>
        public static bool PatchingDisabled { get; set; }

        public AuthenticationStateMachineProvider AuthenticationProvider { get; protected set; }

        public Dispatcher Dispatcher { get; }

        /// <summary>
        /// The session to the controller.
        /// </summary>
        public ICommunicationProxy DeviceAccess { get; set; }

        public List<X1NetTopoDevice> NetTopoDevs { get; set; }

        /// <summary>
        /// The progress window of an emergency upload.
        /// </summary>
        public Progress Progress { get; set; }

        public bool EmergencyUploadActive { get; set; }

        public bool FilesUnpacked { get; set; }

        /// <summary>
        /// The device folder the meta files are read from and written to.
        /// </summary>
        public string InternalPath { get; set; } = string.Empty;

        protected IEventAggregator CurrentEventAggregator { get; }

        protected ICloudServiceProvider CloudServiceProvider { get; }

        protected IEconCaching Caching { get; }

        protected INotificationDialogService NotificationDialogService { get; }

        protected CancellationTokenSource CancelConnection { get; set; }

        protected ProgrammerStateMachineHandler ProgrammerStateMachineHandler { get; set; }

        protected int BaudRate { get; set; }

        protected ModelRoot DataModel { get; set; }

        protected MonitorRoot MonitorModel { get; set; }

        protected X1MetaStore MetaStore { get; set; }

        internal SystemLanguageStorage TextContainer { get; set; }

        protected Dictionary<uint, List<X1MenuNode>> LoadedMenuLevels { get; set; }

        protected Dictionary<uint, List<MonitorNode>> LoadedMonitorLevels { get; set; }

        protected SystemFunctionData SystemFunctionData { get; set; }

        protected SeatConfig SeatConfig { get; set; }

        protected MappedIoConfig MioConfig { get; set; }

        protected BatteryStatisticData BatteryStatisticData { get; set; }

        protected List<ELanguage> AvailableLanguages { get; set; }

        protected string PhotoAlbumPath { get; set; }

        #endregion

        #region Connect states and errors

        public void SetConnectedState(ConnectState connectState)
        {
            OnConnectState?.Invoke(connectState);
        }

        /// <summary>
        /// Reports the progress of a file upload.
        /// </summary>
        public void OnProgressChanged(object sender, int percent)
        {
            OnUploadProgress?.Invoke(string.Empty, percent);
        }

        protected virtual void InvokeErrorEvent(string message)
        {
            EconLogger.Log.Error(message);
            OnError?.Invoke(message);
        }

        protected virtual void InvokeErrorEvent()
        {
            InvokeErrorEvent(AppResources.Msg_UnableToConnect);
        }

        protected void InvokeFirmwareErrorEvent(string message)
        {
            EconLogger.Log.Error(message);
            OnFirmwareError?.Invoke(message);
        }

        protected void InvokeExceptionHandlerData(List<jalvetia.ex1.logicalMaster.errorHandling.Exception> exceptionData, bool display)
        {
            if (display)
            {
                OnDisplayExceptionHandlerData?.Invoke(exceptionData);
            }
            else
            {
                OnGetExceptionHandlerData?.Invoke(exceptionData);
            }
        }

        #endregion

        #region Connect sequence

        /// <summary>
        /// Whether the user's access level allows this kind of connection.
        /// </summary>
        protected abstract bool CheckConnectAccessLevel();

        /// <summary>
        /// Loads meta files, values and configurations of the connected controller.
        /// </summary>
        protected abstract void LoadDeviceMetaAsynchronous();

        /// <summary>
        /// Creates the programmer state machine of the session; its state changes go on with the
        /// connect sequence.
        /// </summary>
        protected void ProgrammerStateMachineHandlerCreate(ICommunicationProxy proxy)
        {
            ProgrammerStateMachineHandler = proxy switch
            {
                CanProxy can => ProgrammerStateMachineHandler.CreateHandler(can),
                Communication.RemoteAccess.RemoteProxy remote => ProgrammerStateMachineHandler.CreateHandler(remote),
                Communication.BluetoothAccess.BthProxy bluetooth => ProgrammerStateMachineHandler.CreateHandler(bluetooth),
                _ => ProgrammerStateMachineHandler.GetInstance()
            };
            if (ProgrammerStateMachineHandler == null)
            {
                return;
            }

            ProgrammerStateMachineHandler.OnStateChanged += ProgrammerStateMachineHandlerOnStateChanged;
            ProgrammerStateMachineHandler.ProgrammerStateMachineStart(3000);
        }

        /// <summary>
        /// On the first state the programmer state machine reports, the meta files are loaded.
        /// </summary>
        protected virtual void ProgrammerStateMachineHandlerOnStateChanged(StateInfo stateInfo)
        {
            ProgrammerStateMachineHandler.OnStateChanged -= ProgrammerStateMachineHandlerOnStateChanged;
            LoadMetaFiles(false);
        }

        /// <summary>
        /// Loads the meta files of the controller; with clearCache the files cached from an earlier
        /// session are read again.
        /// </summary>
        protected void LoadMetaFiles(bool clearCache)
        {
            if (clearCache)
            {
                ClearFileCache();
            }

            LoadDeviceMetaAsynchronous();
        }

        protected virtual void ClearFileCache()
        {
            Caching?.ClearCache();
        }

        /// <summary>
        /// Ends the session: stops the programmer state machine and authentication and closes the
        /// proxy.
        /// </summary>
        protected virtual void CleanUp()
        {
            if (ProgrammerStateMachineHandler != null)
            {
                ProgrammerStateMachineHandler.OnStateChanged -= ProgrammerStateMachineHandlerOnStateChanged;
                ProgrammerStateMachineHandler.ProgrammerStateMachineStop();
                ProgrammerStateMachineHandler = null;
            }

            AuthenticationProvider?.Dispose();
            AuthenticationProvider = null;
            DeviceAccess?.Dispose();
            SetConnectedState(ConnectState.Disconnected);
        }

        #endregion

        #region Loading from the controller

        /// <summary>
        /// Guids of the file names the controller gives for its meta, text, help, menu, monitor,
        /// seat preset, system function, error history, default parameter, photo album and firmware
        /// list files, and of its available languages.
        /// </summary>
        private enum PreloadInfoGuid : uint
        {
            AvailLang = 0x81E20001,
            ParamMeta = 0x81E20002,
            BaseMenutree = 0x81E20003,
            TxtPath = 0x81E20004,
            HlpPath = 0x81E20005,
            XfwList = 0x81E20007,
            MonMeta = 0x81E20008,
            MonTree = 0x81E20009,
            PresetsPath = 0x81E2000C,
            ErrorHist = 0x81E2000D,
            DefaultParams = 0x81E20010,
            PhotoPath = 0x81E20013,
            SysFnct = 0x81E2000E
        }

        /// <summary>
        /// The file names the controller gave, read by MetaInfosFromSystem.
        /// </summary>
        protected GobexPreloadInfos PreloadInfos { get; set; }

        /// <summary>
        /// The error history file of the controller.
        /// </summary>
        protected string PreloadGobexErrorHistoryInfo { get; set; }

        private Dictionary<uint, string> _defaultTexts;
        private Dictionary<uint, string> _activeTexts;
        private Dictionary<uint, string> _defaultHelp;
        private Dictionary<uint, string> _activeHelp;

        /// <summary>
        /// Builds the device list of the connected system from its logical master; a controller
        /// that does not answer cancels the connection.
        /// </summary>
        protected Task LoadSystemInformation(GobexHandler gobex)
        {
            return Task.Run(() =>
            {
                if (gobex == null || !gobex.IsAlive())
                {
                    CancelConnection.Cancel();
                    return;
                }

                var logicalMaster = (DeviceAccess as CanProxy)?.Interface.LogicalMasterDev
                                    ?? new X1NetTopoDevice { NodeId = 2, NodeState = NodeState.Operational };
                NetTopoDevs = new List<X1NetTopoDevice> { logicalMaster };
            });
        }

        /// <summary>
        /// Reads the names of the controller's files and its languages and keeps them in the
        /// settings the meta file load reads.
        /// </summary>
        protected virtual Task MetaInfosFromSystem()
        {
            SetConnectedState(ConnectState.LoadFilesInfo);
            var gobex = DeviceAccess.Gobex;
            string Read(PreloadInfoGuid guid) => gobex.ReadGobexString((uint)guid)?.TrimEnd('\0');

            PreloadInfos = new GobexPreloadInfos
            {
                AvailLangs = Read(PreloadInfoGuid.AvailLang),
                ParamMeta = Read(PreloadInfoGuid.ParamMeta),
                TxtPath = Read(PreloadInfoGuid.TxtPath),
                HlpPath = Read(PreloadInfoGuid.HlpPath),
                BaseMenutree = Read(PreloadInfoGuid.BaseMenutree),
                SeatPresets = Read(PreloadInfoGuid.PresetsPath),
                MonitorData = Read(PreloadInfoGuid.MonMeta),
                MonitorTree = Read(PreloadInfoGuid.MonTree),
                SysFnct = Read(PreloadInfoGuid.SysFnct),
                ErrorData = Read(PreloadInfoGuid.ErrorHist),
                DefaultParams = Read(PreloadInfoGuid.DefaultParams),
                PhotoAlbumPath = Read(PreloadInfoGuid.PhotoPath),
                XfwListPath = Read(PreloadInfoGuid.XfwList)
            };
            ConfUtils.StoreStringSetting(SettingNames.AvailableLanguages, PreloadInfos.AvailLangs);
            return SetAvailableLanguages();
        }

        /// <summary>
        /// Keeps the bulk size a session gives for monitor reads; without one the default stays.
        /// </summary>
        protected void SetMaxBulkSize(int? maxBulkSize, CancellationToken token)
        {
            if (maxBulkSize > 0 && !token.IsCancellationRequested)
            {
                ConfUtils.StoreIntegerSetting(SettingNames.MaxBulkSize, maxBulkSize.Value);
            }
        }

        /// <summary>
        /// The languages the controller holds texts for ("en;de;" in the settings).
        /// </summary>
        protected Task SetAvailableLanguages()
        {
            return Task.Run(() =>
            {
                var codes = PreloadInfos?.AvailLangs ?? ConfUtils.LoadStringSetting(SettingNames.AvailableLanguages, string.Empty);
                ProtoApplicationContext.AvailableLanguages = codes;
                AvailableLanguages = (codes ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries)
                    .Select(ProtoApplicationContext.GetLanguage).ToList();
            });
        }

        /// <summary>
        /// The languages whose texts are loaded besides the current one.
        /// </summary>
        protected virtual List<ELanguage> GetAdditionalLanguages()
        {
            return new List<ELanguage>(ApplicationStettingsProvider.ApplicationSettings.XpaLanguages);
        }

        private GobexPreloadInfos PreloadInfosFromSettings()
        {
            string Setting(string name) => ConfUtils.LoadStringSetting(name, null);
            return new GobexPreloadInfos
            {
                AvailLangs = Setting(SettingNames.AvailableLanguages),
                ParamMeta = Setting(SettingNames.ParamFilePath),
                TxtPath = Setting(SettingNames.TextFilePath),
                HlpPath = Setting(SettingNames.HelpFilePath),
                BaseMenutree = Setting(SettingNames.MenuTreeFilePath),
                SeatPresets = Setting(SettingNames.SeatPresetsFilePath),
                MonitorData = Setting(SettingNames.MonitorMetaFilePath),
                MonitorTree = Setting(SettingNames.MonitorMenuTreeFilePath),
                SysFnct = Setting(SettingNames.SystemFunctionsFilePath),
                ErrorData = Setting(SettingNames.ErrorDataPath),
                DefaultParams = Setting(SettingNames.DefaultParam),
                PhotoAlbumPath = Setting(SettingNames.PhotoAlbumPath),
                XfwListPath = Setting(SettingNames.XfwListPath)
            };
        }

        /// <summary>
        /// Reads the controller's meta files; files the controller lacks are first written from the
        /// emergency update archive. Incomplete file names or an unreadable meta file cancel the
        /// connection.
        /// </summary>
        protected void StartLoadMetaFiles(Task task, object state)
        {
            SetConnectedState(ConnectState.LoadFiles);
            var infos = PreloadInfos ?? PreloadInfosFromSettings();
            if (!FilePreloadContentProvider.CheckPreloadInfosComplete(infos))
            {
                CancelConnection.Cancel();
                return;
            }

            PhotoAlbumPath = infos.PhotoAlbumPath;
            PreloadGobexErrorHistoryInfo = infos.ErrorData;
            FilePreloadContentProvider.CreatePreloadInfoList(infos, GetAdditionalLanguages());
            try
            {
                new EmergencyUpdate(this).UploadMissingFiles();
            }
            catch (Exception ex)
            {
                // A system without version data gets no emergency files; its own files are read.
                EconLogger.Log.Error(ex);
            }

            foreach (var content in FilePreloadContentProvider.GetPreloadContents)
            {
                if (CancelConnection.IsCancellationRequested)
                {
                    return;
                }

                if (string.IsNullOrEmpty(content.Filename))
                {
                    continue;
                }

                content.Content = DeviceAccess.Gobex.ReadFileAsync(InternalPath + content.Filename, OnProgressChanged, true).Result;
            }

            if (FilePreloadContentProvider.GetPreloadContentByKey(FilePreloadContentProvider.METAFILE_KEY)?.Content == null)
            {
                CancelConnection.Cancel();
            }
        }

        /// <summary>
        /// Builds the data model, monitor model, menu and monitor trees, system functions and texts
        /// from the files read.
        /// </summary>
        protected void LoadFilesToDictionary(Task task, object state)
        {
            if (CancelConnection.IsCancellationRequested)
            {
                return;
            }

            try
            {
                DataModel = FilePreloadContentProvider.DoDeserializeMetaFileToDataModel(out var metaStore);
                MetaStore = metaStore;
                if (FilePreloadContentProvider.GetPreloadContentByKey(FilePreloadContentProvider.MONMETA_KEY)?.Content != null)
                {
                    MonitorModel = FilePreloadContentProvider.DoDeserializeMonitorFileToDataModel(out _);
                }

                LoadedMenuLevels = FilePreloadContentProvider.DoDeserializeMenuTree();
                LoadedMonitorLevels = FilePreloadContentProvider.DoDeserializeMonitorTree();
                FilePreloadContentProvider.DoDeserializeSystemFunctionsToDataModel(out var functions);
                SystemFunctionData = functions;

                _defaultTexts = FilePreloadContentProvider.DoDeserializeTextsFileToDict(true);
                _activeTexts = FilePreloadContentProvider.DoDeserializeTextsFileToDict(false);
                _defaultHelp = FilePreloadContentProvider.DoSerializeHelpfileToDict(true);
                _activeHelp = FilePreloadContentProvider.DoSerializeHelpfileToDict(false);
                TextContainer = new SystemLanguageStorage(_defaultTexts, _activeTexts, _defaultHelp, _activeHelp,
                    ProtoApplicationContext.CurrentLanguage);
                DataModel?.SetTextContainer(TextContainer);
                MonitorModel?.SetTextContainer(TextContainer);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                CancelConnection.Cancel();
            }

            if (DataModel == null)
            {
                CancelConnection.Cancel();
            }
        }

        /// <summary>
        /// Reads the string values of the data model, which the value load leaves out.
        /// </summary>
        protected virtual Task GetAllStringsAsync(ICommunicationProxy proxy)
        {
            return Task.Run(() =>
            {
                if (proxy == null || DataModel == null)
                {
                    return;
                }

                foreach (var guid in DataModel.GetAllparamGuids())
                {
                    if (DataModel.GetParameterRef(guid) is StringParameter parameter)
                    {
                        var value = proxy.Gobex.ReadGobexString(guid);
                        if (value != null)
                        {
                            parameter.ActualValue = value;
                            parameter.ConnectValue = value;
                            parameter.ConnectValid = true;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Reads the controller's error history; a refresh reads it past the file cache and hands
        /// it on to be shown.
        /// </summary>
        protected Task StartLoadErrorFilesAsynchronous(bool refresh)
        {
            return Task.Run(() =>
            {
                var path = PreloadGobexErrorHistoryInfo ?? ConfUtils.LoadStringSetting(SettingNames.ErrorDataPath, null);
                var exceptions = new List<jalvetia.ex1.logicalMaster.errorHandling.Exception>();
                try
                {
                    var bytes = string.IsNullOrEmpty(path) ? null : DeviceAccess?.Gobex.ReadFileAsync(InternalPath + path, null, !refresh).Result;
                    if (bytes != null)
                    {
                        exceptions.AddRange(ProtoBuf.Serializer.Deserialize<jalvetia.ex1.logicalMaster.errorHandling.ExceptionHistory>(new MemoryStream(bytes)).exception);
                    }
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    EconEnvironment.EconMessage(NotificationType.Error, "Exception while loading ErrorHistory. File:" + path);
                }

                InvokeExceptionHandlerData(exceptions, refresh);
            });
        }

        /// <summary>
        /// Reports whether the access level allows the connection; without it the connection is
        /// cancelled.
        /// </summary>
        protected void ConnectAccessProvided(bool accessProvided)
        {
            if (accessProvided)
            {
                return;
            }

            InvokeErrorEvent(AppResources.Msg_AccessLevel_Insuficient);
            CancelConnection?.Cancel();
        }

        /// <summary>
        /// Authenticates the user against the connected controller; once authenticated, the meta
        /// files and values are loaded.
        /// </summary>
        protected void InvokeAuthentication(GobexHandler gobex, List<X1NetTopoDevice> devices)
        {
            AuthenticationProvider?.Dispose();
            AuthenticationProvider = new AuthenticationStateMachineProvider(devices.Cast<X1TopoDevice>().ToList(), gobex);
            AuthenticationProvider.WaitingForUserEntry += WaitingForUserEntry;
            AuthenticationProvider.OnAuthenticated += (authenticated, error) =>
            {
                AuthenticationCompleted(authenticated);
                if (authenticated)
                {
                    LoadDeviceMetaAsynchronous();
                }
            };
            uint.TryParse(CloudServiceProvider?.CurrentUserDetails?.Id.ToString(), out var userId);
            AuthenticationProvider.Authentication(userId);
        }

        /// <summary>
        /// The connected system waits for its user to accept the session.
        /// </summary>
        protected void WaitingForUserEntry(object sender, EventArgs e)
        {
            SetConnectedState(ConnectState.Authentication);
        }

        /// <summary>
        /// The authentication has ended; a refused one ends the connection.
        /// </summary>
        protected void AuthenticationCompleted(bool authenticated)
        {
            if (!authenticated)
            {
                InvokeErrorEvent(AppResources.Msg_AccessLevel_Insuficient);
                CancelConnection?.Cancel();
            }
        }

        /// <summary>
        /// Hands what was read from the system to the main window.
        /// </summary>
        protected void FirmwareDataLoaded(ModelRoot dataModel, MonitorRoot monitorModel, SeatConfig seatConfig,
            Dictionary<uint, List<X1MenuNode>> menuLevels, Dictionary<uint, List<MonitorNode>> monitorLevels,
            SystemFunctionData systemFunctions, MappedIoConfig mioConfig, BatteryStatisticData batteryStatistics,
            X1MetaStore metaStore)
        {
            OnFirmwareData?.Invoke(this, new FirmwareData
            {
                _defaultTextDictStorage = _defaultTexts,
                _activeTextDictStorage = _activeTexts,
                _defaultHelpTextDictStorage = _defaultHelp,
                _activeHelpTextDictStorage = _activeHelp,
                Modelroot = dataModel,
                Monitorroot = monitorModel,
                SeatConfig = seatConfig,
                LoadedMenuLevels = menuLevels,
                LoadedMonitorLevels = monitorLevels,
                SystemFunctions = systemFunctions,
                MioConfig = mioConfig,
                BatteryStatistics = batteryStatistics,
                MetaStore = metaStore,
                DefaultParamsPath = PreloadInfos?.DefaultParams,
                PhotoAlbumPath = PhotoAlbumPath,
                BaudRate = BaudRate
            });
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing && ProgrammerStateMachineHandler != null)
            {
                ProgrammerStateMachineHandler.OnStateChanged -= ProgrammerStateMachineHandlerOnStateChanged;
            }

            DataModel = null;
            MonitorModel = null;
            SeatConfig = null;
            BatteryStatisticData = null;
        }

        #endregion
    }
}
