/*
 * Connects to a device over Bluetooth through a BthProxy, then pulls its data over the proxy's
 * Gobex channel in a fixed order. Connect opens the link on a worker task and loads system
 * information. It then checks that the Connect feature is both visible and enabled, raises
 * OnBthOpenSession and starts the programmer state machine. LoadDeviceMetaAsynchronous chains meta
 * info, meta files and dictionary loading, then reads parameter values, strings, seat config, MIO
 * config, battery statistics and error history one after another, reporting each stage through
 * SetConnectedState. When BthDisconnected is attached, raising OnBthCloseSession sets
 * _isDisconnected and cancels CancelConnection, and the load chain checks the flag between steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DORRIFEN.Communication;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using Jalvetia.Econ.Core.DataModel;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using jalvetia_ex1_bbc_battery_statistic;
using prineNia;
using belviVel;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Prism.Events;

namespace DORRIFEN.Logic.Connector
{
#pragma warning disable 618


    public class BthConnector : DeviceConnectorBase
    {
        #region Public Events

        /// <summary>
        /// Raised with null EventArgs when a connect fails or a load is cancelled; Connect also
        /// passes the current handler list to the proxy, so the proxy can invoke the same handlers.
        /// </summary>
        public event EventHandler<EventArgs> OnBthCloseSession;  // Reset all connection
        public event GetBthOpenSession OnBthOpenSession; // Set Complete Connection: BluetoothAccess Object + Devices Information

        /// <summary>
        /// Milliseconds that StartLoadGobexAsync waits for the parameter load callback before it
        /// logs a timeout and returns; this code does not cancel the load itself.
        /// </summary>
        const int LoadGobexTimeout = 10000;

        #endregion

        #region Private Fields

        /// <summary>
        /// Proxy for the current link; Connect replaces it with a new instance each time, and the
        /// load steps in this class read it.
        /// </summary>
        private BthProxy _btAccess;
        /// <summary>
        /// Set by BthDisconnected and cleared at the start of Connect; the load sequence in
        /// LoadDeviceMetaAsynchronous checks it after each step so it can stop early.
        /// </summary>
        private bool _isDisconnected;

        #endregion

        public BthConnector(Dispatcher dispatcher, IEventAggregator eventAggregator,
            ICloudServiceProvider cloudServiceProvider, IEconCaching caching, ICommunicationProxy communicationProxy,
            INotificationDialogService notificationDialogService) 
            : base(dispatcher, eventAggregator, cloudServiceProvider, caching, communicationProxy, notificationDialogService)
        {
            // Only a BthProxy is kept; any other proxy type leaves _btAccess at its default until
            // Connect creates one.
            var bthProxy = communicationProxy as BthProxy;
            if ( bthProxy != null )
            {
                _btAccess = bthProxy;
            }
        }

        public BthConnector(Dispatcher dispatcher, IEventAggregator eventAggregator,
            ICloudServiceProvider cloudServiceProvider, IEconCaching caching, INotificationDialogService notificationDialogService) 
            : base(dispatcher, eventAggregator, cloudServiceProvider, caching, notificationDialogService)
        {
            // Only this constructor attaches BthDisconnected, so only connectors built with it
            // react to a close by setting the flag and cancelling loading.
            OnBthCloseSession += BthDisconnected;
        }

        private void BthDisconnected(object sender, EventArgs e)
        {
            // The flag is set before cancelling, so the load chain's checks see the disconnect as
            // soon as its current step finishes.
            _isDisconnected = true;
            // abort loading properties
            CancelConnection.Cancel();
            _btAccess.Gobex.CleanupConnection();
            CleanUp();
        }

        protected override bool CheckConnectAccessLevel()
        {
            // Connect is allowed only when the visibility translator reports Visible and the
            // enabled translator reports true; the combined value goes to ConnectAccessProvided
            // and is also returned.
            var allowConnectBasedVisible = App.ResolveInstance<FeatureVisibilityTranslator>()[Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.Connect] == Visibility.Visible;
            var allowConnectBasedEnabled = App.ResolveInstance<FeatureEnabledTranslator>()[Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.Connect];
            ConnectAccessProvided(allowConnectBasedVisible && allowConnectBasedEnabled);
            return allowConnectBasedEnabled && allowConnectBasedVisible;
        }

        #region Public Methods

        public async Task<bool> Connect(Guid protocol, BluetoothDeviceInfo device)
        {
            bool ret = false;
            // Without a primary Bluetooth radio, no proxy is created and the method returns false.
            if(InTheHand.Net.Bluetooth.BluetoothRadio.PrimaryRadio != null)
            {
                _btAccess = new BthProxy();
                _isDisconnected = false;
                _btAccess.CreateInterface(InTheHand.Net.Bluetooth.BluetoothRadio.PrimaryRadio, OnBthCloseSession, Caching, NotificationDialogService);
                // The base class's DeviceAccess refers to the same proxy;
                // LoadDeviceMetaAsynchronous uses it to close the Gobex channel on cancellation.
                DeviceAccess = _btAccess;
                try
                {
                    // With a null device, the proxy is created but never connected, and false is
                    // returned.
                    if (device != null)
                    {
                        // Local copy, so the worker lambda and the code below keep this proxy even
                        // if a later Connect replaces _btAccess.
                        var proxy = _btAccess;
                        // The blocking connect runs on a thread pool thread, so the calling thread
                        // is not held while it waits.
                        if (await Task.Run(() => 
                        { 
                            return proxy.Interface.Connect(new BluetoothEndPoint(device.DeviceAddress, protocol), device); 
                        }))
                        {
                            // A successful connect call is not enough: the link must also report
                            // itself connected, otherwise the method returns false.
                            if(proxy.Interface.IsConnectedTo())
                            {
                                ret = true;
                                // Two states are reported back to back, first connected, then
                                // device info loading.
                                SetConnectedState(ConnectState.Connected);
                                SetConnectedState(ConnectState.LoadDeviceInfo);
                                await LoadSystemInformation(proxy.Gobex);

                                // When access is refused, the method returns true without opening
                                // a session or starting the state machine.
                                if (!CheckConnectAccessLevel()) return ret;
                                // A cancellation during LoadSystemInformation, for example from
                                // BthDisconnected, tears the session down here instead of opening
                                // it.
                                if (CancelConnection.IsCancellationRequested)
                                {
                                    InvokeErrorEvent("Exception in loading device info");
                                    OnBthCloseSession?.Invoke(this, null);
                                    SetConnectedState(ConnectState.Disconnected);
                                    proxy.Dispose();
                                }
                                else
                                {
                                    // Subscribers receive the proxy and the NetTopoDevs device
                                    // list before the state machine is created and started.
                                    OnOnBthOpenSession(_btAccess, NetTopoDevs);
                                    ProgrammerStateMachineHandlerCreate(_btAccess);
                                    this.ProgrammerStateMachineHandler = ProgrammerStateMachineHandler.CreateHandler(_btAccess);
                                    this.ProgrammerStateMachineHandler.ProgrammerStateMachineStart(3000);
                                }
                            }
                        }
                        else
                        {
                            OnBthCloseSession?.Invoke(this, null);
                            SetConnectedState(ConnectState.Disconnected);
                            proxy.Dispose();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are only logged; ret keeps the value it had at the throw, so a
                    // failure after the connection check still returns true.
                    EconLogger.Log.Error(e);
                }
            }
            return ret;
        }

        public Task DoReadErrorHistory()
        {
            // Reads the error files without forcing a refresh; DoRefreshErrorHistory passes true
            // instead.
            return StartLoadErrorFilesAsynchronous(false);
        }

        public Task DoRefreshErrorHistory()
        {
            return StartLoadErrorFilesAsynchronous(true);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Virtual, so a derived connector can replace or extend how an opened session is
        /// announced.
        /// </summary>
        protected virtual void OnOnBthOpenSession(BthProxy proxy, List<X1NetTopoDevice> deviceInfo)
        {
            OnBthOpenSession?.Invoke(proxy, deviceInfo);
        }

        #endregion

        #region Load all Parameter Values

        /// <summary>
        /// Runs the parameter load on a worker thread and blocks that thread until the completion
        /// callback signals or LoadGobexTimeout elapses, so the returned task ends after the load
        /// or after 10 s.
        /// </summary>
        private Task StartLoadGobexAsync(BthProxy proxy)
        {

            var continueEvent = new AutoResetEvent(false);
            return Task.Run(() =>
            {
                // Without a data model there is nothing to fill, so a notice is shown and the task
                // completes at once.
                if (DataModel == null)
                {
                    NotificationDialogService.ShowNotificationDialog(NotificationType.Information, "Load meta and language files first !", NotificationDialogButton.Ok);
                    return;
                }
                if (proxy.Interface.IsConnectedTo() == false)
                {
                    NotificationDialogService.ShowNotificationDialog(NotificationType.Information, "No Bluetooth Device Connected !", NotificationDialogButton.Ok);
                    return;
                }

                // The completion handler stores the result before it releases the waiting thread,
                // so after a successful wait DataModel already holds the new values.
                proxy.Gobex.DoLoadAllGobexValues(DataModel, LoadGobexParamProgress, (sender, args) =>
                {
                    LoadGobexCompleted(sender, args);
                    continueEvent.Set();
                });

                // A timeout only produces a debug log line; the caller moves on with whatever
                // DataModel currently holds.
                if (!continueEvent.WaitOne(LoadGobexTimeout))
                {
                    EconLogger.Log.Debug($"Timeout {LoadGobexTimeout}ms");
                }
            });
        }

        private void LoadGobexCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Only a run that was not cancelled, had no error and produced a result is used;
            // otherwise DataModel and the parameter container stay unchanged.
            if (runWorkerCompletedEventArgs.Cancelled == false
                && runWorkerCompletedEventArgs.Error == null
                && runWorkerCompletedEventArgs.Result != null)
            {
                // A result that is not a ModelRoot is ignored, but the existing DataModel is still
                // copied below.
                if (runWorkerCompletedEventArgs.Result is ModelRoot dataModel)
                {
                    EconLogger.Log.Debug("Params updated successffully");
                    DataModel = dataModel;
                }

                if (DataModel != null)
                {
                    ParameterValueDataContainer paramDataContainer;
                    try
                    {
                        // Copies the model into a new container; if this throws, the error is
                        // logged and shown and the previous ParameterValueData is kept.
                        global::Core.Logic.XPAHandler.ParameterValueHandler.DuplicateRootModelToContainer(DataModel, out paramDataContainer);
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        EconEnvironment.EconMessage(NotificationType.Error, e.Message);
                        return;
                    }

                    // Only a successful copy replaces the shared static parameter container.
                    global::Core.Logic.XPAHandler.ParameterValueHandler.ParameterValueData = paramDataContainer;
                }
            }
        }

        private void LoadGobexParamProgress(object sender, ProgressChangedEventArgs args)
        {
            EconLogger.Log.Debug($"Progress: {args.ProgressPercentage}%");
        }
        #endregion

        #region X1 Master Config

        private Task StartLoadSeatConfigAsynchronous(BthProxy proxy)
        {
            // Reads the seat configuration block as protobuf bytes; null bytes or a decode failure
            // give an empty SeatConfig initialised against MetaStore and TextContainer instead of
            // leaving the old one.
            return proxy.Gobex.ReadByteArrayFromSystemAsync(0x80CD003E).ContinueWith(task =>
            {
                // task.Result rethrows a failed read as an AggregateException, which faults this
                // continuation.
                var bytes = task.Result;
                SeatConfig seatConfig = null;
                if (bytes != null)
                {
                    try
                    {
                        seatConfig = ProtoBuf.Serializer.Deserialize<SeatConfig>(new MemoryStream(bytes));
                        // Initialisation needs MetaStore and TextContainer, so this runs only
                        // after the meta files are loaded, as LoadDeviceMetaAsynchronous orders
                        // it.
                        seatConfig.InitializeDataModel(MetaStore, TextContainer);
                        SeatConfig = seatConfig;
                    }
                    catch (Exception e)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error, "Can not Deserialize Seat Configuration!\r\n" + e.Message);
                        seatConfig = new SeatConfig();
                        seatConfig.InitializeDataModel(MetaStore, TextContainer);
                        SeatConfig = seatConfig;
                    }
                }
                else
                {
                    seatConfig = new SeatConfig();
                    seatConfig.InitializeDataModel(MetaStore, TextContainer);
                    SeatConfig = seatConfig;
                }
            });
        }

        /// <summary>
        /// Unlike the seat config, missing or undecodable MIO data leaves MioConfig at its previous
        /// value and creates no default.
        /// </summary>
        private Task StartLoadMioConfigAsynchronous(BthProxy proxy)
        {
            return proxy.Gobex.ReadByteArrayFromSystemAsync(0x80CD0046).ContinueWith(task =>
            {
                var bytes = task.Result;
                if (bytes != null)
                {
                    try
                    {
                        MioConfig = ProtoBuf.Serializer.Deserialize<MappedIoConfig>(new MemoryStream(bytes));
                    }
                    catch (Exception e)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error, "Can not Deserialize MIO Configuration!\r\n" + e.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Same pattern for battery statistics: null bytes leave BatteryStatisticData unchanged,
        /// and a decode failure is shown as an error message.
        /// </summary>
        private Task StartLoadBatteryStatistics(BthProxy proxy)
        {
            return proxy.Gobex.ReadByteArrayFromSystemAsync(0x80CD0047).ContinueWith(task =>
             {
                 var bytes = task.Result;
                 if (bytes != null)
                 {
                     try
                     {
                         BatteryStatisticData = ProtoBuf.Serializer.Deserialize<BatteryStatisticData>(new MemoryStream(bytes));
                     }
                     catch (Exception e)
                     {
                         EconEnvironment.EconMessage(NotificationType.Error, "Can not Deserialize battery statistic data!\r\n" + e.Message);
                     }
                 }
             });
        }



        #endregion X1 Config

        #region Load Meta Files

        protected override void LoadDeviceMetaAsynchronous()
        {
            // A connector already closed by BthDisconnected does not start a load.
            if (_isDisconnected)
            {
                EconEnvironment.EconMessage(NotificationType.Trace, "Bth can not load meta files cause is not connected");
                return;
            }

            // Creating the cancellation token
            CancelConnection = new CancellationTokenSource();

            // Meta info, meta files and dictionary loading run in order; CancelConnection is
            // passed to each step as its state object.
            Task mainTask = MetaInfosFromSystem().ContinueWith(StartLoadMetaFiles, CancelConnection).ContinueWith(LoadFilesToDictionary, CancelConnection);
            // No continuation options are given, so this runs after the chain finishes, whether it
            // succeeded or failed.
            mainTask.ContinueWith(task =>
            {
                if (!_isDisconnected)
                {
                    // A cancellation during the meta chain is reported as a firmware problem; the
                    // Gobex channel is closed and disposed, and loading stops before any parameter
                    // reads.
                    if (CancelConnection.IsCancellationRequested)
                    {
                        InvokeFirmwareErrorEvent(AppResources.Txt_ErrorConnectionTryUpdateFirmware);
                        SetConnectedState(ConnectState.Disconnected);
                        DeviceAccess.Gobex.CleanupConnection();
                        DeviceAccess.Gobex.Dispose();
                        EconLogger.Log.Error(AppResources.Txt_ErrorConnectio);
                        InvokeErrorEvent();
                        CleanUp();
                        return;
                    }

                    SetConnectedState(ConnectState.LoadParameterValues);
                    // Each step blocks this continuation's thread with Wait, so the steps run
                    // strictly one after another; the flag check after each step stops the
                    // sequence once a disconnect is seen.
                    StartLoadGobexAsync(_btAccess).Wait();
                    if (_isDisconnected)
                    {
                        return;
                    }
                    GetAllStringsAsync(_btAccess).Wait();
                    if (_isDisconnected)
                    {
                        return;
                    }
                    SetConnectedState(ConnectState.LoadSeatConfig);
                    StartLoadSeatConfigAsynchronous(_btAccess).Wait();
                    if (_isDisconnected)
                    {
                        return;
                    }
                    SetConnectedState(ConnectState.LoadMios);
                    StartLoadMioConfigAsynchronous(_btAccess).Wait();
                }

          

                // This check also handles the case where the block above was skipped because the
                // connector was already disconnected.
                if (_isDisconnected)
                {
                    return;
                }

                SetConnectedState(ConnectState.LoadBatteryStatistics);
                StartLoadBatteryStatistics(_btAccess).Wait();
                if (_isDisconnected)
                {
                    return;
                }

                SetConnectedState(ConnectState.LoadErrorList);
                DoReadErrorHistory().Wait();
                if (_isDisconnected)
                {
                    return;
                }

                // The collected data is handed over and the state set to Ready only after every
                // step has completed.
                FirmwareDataLoaded(DataModel, MonitorModel, SeatConfig, LoadedMenuLevels, LoadedMonitorLevels, SystemFunctionData, MioConfig, BatteryStatisticData, MetaStore);
                SetConnectedState(ConnectState.Ready);
            }).ContinueWith(task =>
            {
                // An exception from any Wait above faults the continuation, arriving wrapped in an
                // AggregateException; this handler logs it and reports the connector as
                // disconnected.
                EconLogger.Log.Error(task.Exception);
                SetConnectedState(ConnectState.Disconnected);
                InvokeErrorEvent();
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        #endregion
    }
}
