using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using Core.Logic.ProgrammerAccess;
using Core.Logic.ProgrammerAuthentication;
using DORRIFEN.Communication;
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
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Prism.Events;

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
            InvokeErrorEvent(Jalvetia.Econ.Resource.Localization.AppResources.Msg_UnableToConnect);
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
                Communication.CanAccess.CanProxy can => ProgrammerStateMachineHandler.CreateHandler(can),
                Communication.RemoteAccess.RemoteProxy remote => ProgrammerStateMachineHandler.CreateHandler(remote),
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
