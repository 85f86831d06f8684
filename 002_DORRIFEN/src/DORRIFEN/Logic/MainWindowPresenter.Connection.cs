/*
 * Connects the presenter to a target system over CAN, Bluetooth or a remote relay, and disconnects
 * it again, keeping the UI flags in ApplicationFunctionParams in step. DoConnect first disables
 * every connect entry point, then hands off to OpenCanSession, DisplayBluetoothSelector or
 * ConnectRemote; each path returns a Task<bool>, and a true result posts the connected message.
 * While a connection is being made, the connectors raise events handled here: GetSessionData
 * stores whichever proxy opened the session and builds the programmer state machine handler on the
 * UI dispatcher, and GetErrorList stores exception data. DoDisconnect runs under DisconnectLock
 * and reverses this work: it ends any remote log session, disposes per-session objects, removes
 * the online-system tab and re-enables the connect buttons. Remote failures are reported through
 * ShowRemoteError, which shows at most one message per attempt, and through
 * RemoteCommunicationError.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Core.Logic.ProgrammerAccess;
using Core.Logic.ProgrammerAuthentication;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.Comm.Can;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Jalvetia.Econ.Core.Logic.MQTTProvider;
using Jalvetia.Econ.Core.ModelsAndServices.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using jalvetia.x1menutree.v00;
using DORRIFEN.Communication;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Communication.RemoteAccess;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Data;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Logic.Connector;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using InTheHand.Windows.Forms;
using MessageHandler;
using MessageHandler.Interface;

namespace DORRIFEN.Logic
{
    public partial class MainWindowPresenter : IDisposable, IReceiveMessage
    {
        /// <summary>
        /// turnedOff is true when the link has already gone, as OnBthCloseSession reports it, and
        /// false for a user or error-driven disconnect (RemoteCommunicationError, GetSessionData).
        /// The remote steps, switching back to normal mode and ending the cloud log session, run
        /// only when _remoteConnected is set and turnedOff is false. Every other step runs in all
        /// cases.
        /// </summary>
        private void DoDisconnect(bool turnedOff)
        {
            // Concurrent disconnect calls run one after another. A second caller waits for the
            // first to finish and then runs the whole reset again on state that is already
            // cleared, which is why the disposals below use null checks.
            lock (DisconnectLock)
            {
                // This first try block covers only the remote session shutdown. If it throws, the
                // exception is logged and reported, and the local reset below still runs.
                try
                {
                    if (_remoteConnected && !turnedOff)
                    {
                        SwitchToNormalMode();
                    }

                    if (_remoteConnected && !turnedOff)
                    {
                        var entry = new ConnectionLogSessionEnd {SessionID = _remoteProxy.Interface.SessionId, ConnectionTermination = "Disconnected by ECON-W user"};

                        if (_cloudProvider != null)
                        {
                            // Blocks the calling thread, while DisconnectLock is still held, until
                            // the cloud call finishes. Task.Run executes the async lambda on the
                            // thread pool, so its continuation does not need the caller's context.
                            // Wait wraps any failure in an AggregateException, which the catch
                            // below handles.
                            Task.Run(async () => { await _cloudProvider.EndConnectionLogSessionAsync(entry); }).Wait();
                        }

                        // Runs only after the end entry has been sent. If the cloud call throws,
                        // this line is skipped and the session id stays set.
                        _remoteProxy.Interface.SessionId = null;
                    }
                }
                catch (System.Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    EconEnvironment.EconMessage(MessageType.Critical, string.Format("MainWindowPresenter.DoDisconnect {0}", ex));
                }

                // The online flags are cleared whatever the outcome of the remote shutdown above.
                _isOnlineSystem = false;
                GetDataContext.ApplicationFunctionParams.DisplayOnline = false;

                // Dispose and then null, so that a repeated DoDisconnect finds null and the ?.
                // skips the second dispose.
                _programmerStateMachineHandler?.Dispose();

                _programmerStateMachineHandler = null;

                // Tears down the per-session objects. If one step throws, the rest of this block
                // is skipped, but all the UI flag resets after the catch still run.
                try
                {
                    EconEnvironment.EconMessage(MessageType.Success, StandardisedMessages.DISCONNECTED);
                    GetDataContext.ApplicationFunctionParams.DeleteCacheEnabled = false;

                    // A fresh StateInfo replaces the last programmer state that was shown.
                    GetDataContext.ApplicationFunctionParams.ProgrammerStateInfo = new StateInfo();
                    SetStateToDisconnected();
                    // The model, system function data and monitor data of the disconnected system
                    // are dropped here.
                    _modelRoot = null;
                    _systemFunctionData = null;
                    _monitorRoot = null;
                    // Clear is called only while the main window dialog exists.
                    if (_mainWindowDialog != null)
                    {
                        Clear();
                    }

                    _authenticationProvider?.Dispose();
                    _authenticationProvider = null;

                    _monitorItemPresenter?.Dispose();
                    _monitorItemPresenter = null;

                    // Closes the chat window, if open, and forgets it, so that a later session
                    // creates a new one.
                    _chatDialog?.Close();
                    _chatDialog = null;

                    // Closes the remote display window on the UI thread, if one is open.
                    DisconnectRemoteDisplay();
                    // Disposes the shared GobexHandler instance if one exists. ConnectRemote
                    // repeats this pattern whenever it discards a remote proxy.
                    if (GobexHandler.GetInstance() != null)
                    {
                        GobexHandler.GetInstance().Dispose();
                    }
                }
                catch (System.Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    EconEnvironment.EconMessage(MessageType.Critical, string.Format("MainWindowPresenter.DoDisconnect {0}", ex));
                }

                // Clears the bitrate and ping status texts that UpdateConnectionQuality and the
                // CAN path fill in.
                GetDataContext.ApplicationFunctionParams.BitrateText = String.Empty;
                GetDataContext.ApplicationFunctionParams.RemotePingText = String.Empty;
                GetDataContext.ApplicationFunctionParams.RemoteSendBitrateText = String.Empty;
                GetDataContext.ApplicationFunctionParams.RemoteReceiveBitrateText = String.Empty;

                GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = true;
                GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable();
                GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;

                // None of the three transports counts as connected after this point.
                GetDataContext.ApplicationFunctionParams.IsCanConnected = false;
                GetDataContext.ApplicationFunctionParams.IsBthConnected = false;
                GetDataContext.ApplicationFunctionParams.IsRemoteConnected = false;

                GetDataContext.ApplicationFunctionParams.ConnectBthTooltip = AppResources.Msg_Connect_with_bluetooth;
                GetDataContext.ApplicationFunctionParams.ConnectCanTooltip = AppResources.Msg_Connect_with_can;

                GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = CheckRemoteAccessValidity();

                SearchTrigger.Reset();

                GetDataContext.ApplicationFunctionParams.ProcessLoadInfo = string.Empty;
                // The colour is computed from a synthetic DisconnectFromSystem state, using the
                // same method that maps real programmer states.
                GetDataContext.ApplicationFunctionParams.ProgrammerAccessStateColor =
                    SetProgrammerAccessStateColor(
                        new StateInfo {TriggeredState = State.DisconnectFromSystem});
                // Removes the online system's data container and its tab. LoadedXPAFiles is then
                // rebuilt as a new collection holding only the tabs that remain.
                _xpaDataContainer.Remove(EconEnvironment.ONLINESYSTEMFILE);
                _xpaInfoProvider.RemoveXpaTab(EconEnvironment.ONLINESYSTEMFILE);
                GetDataContext.ApplicationFunctionParams.LoadedXPAFiles = new ObservableCollection<XpaTabItem>(_xpaInfoProvider.GetXpaTabs);
                GetDataContext.ApplicationFunctionParams.SetCloneEnabled = false;

                // Other files may still be loaded. For example, with two offline files open and
                // the online tab just removed, the count is 2, so the first remaining tab is
                // selected and the application functions stay enabled. With no tabs left, the
                // active container name and metadata are cleared and the top buttons are disabled.
                if (_xpaInfoProvider.GetXpaTabs.Count > 0)
                {
                    _dataLoaded = true;
                    // ReSharper disable once RedundantNameQualifier
                    _mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(new System.Action(() =>
                                                                                           {
                                                                                               // Dispatcher.Invoke runs this on the window's UI
                                                                                               // thread and waits for it. If the window or its
                                                                                               // dispatcher is null, the ?. chain skips the
                                                                                               // selection entirely.
                                                                                               SelectNewXPATab(_xpaInfoProvider.GetXpaTabs.First().FileName, true);
                                                                                           }));
                    EnableApplicationFunctions();
                }
                else
                {
                    XpaDataContainerBase.ActiveContainerName = string.Empty;
                    ClearMetaData();
                    DisableAllTopButtons();
                }

                EconEnvironment.EconMessage(MessageType.Info, "Disconnected from system");
            }
        }

        /// <summary>
        /// Acts only when both a remote display window and the main window dialog exist. Close is
        /// marshalled to the UI thread. _remoteDisplay is set to null even when Close throws; that
        /// error is logged under the DoDisconnect label.
        /// </summary>
        private void DisconnectRemoteDisplay()
        {
            if (_remoteDisplay?.DisplayWin != null && _mainWindowDialog != null)
            {
                try
                {
                    // ReSharper disable once RedundantNameQualifier
                    _mainWindowDialog.CurrentWindow.Dispatcher?.Invoke(new System.Action(_remoteDisplay.DisplayWin.Close));
                }
                catch (System.Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    EconEnvironment.EconMessage(MessageType.Critical, string.Format("MainWindowPresenter.DoDisconnect {0}", ex));
                }

                _remoteDisplay = null;
            }
        }


        /// <summary>
        /// Disables every connect entry point, the main menu and cloning before any work starts, so
        /// that a second connection cannot begin while this one is running. Each branch then
        /// restores these flags itself on failure. On success they stay disabled until DoDisconnect
        /// re-enables them.
        /// </summary>
        private Task<bool> DoConnect(ConnectingType aConnectingType, bool resetConnector = true)
        {
            // The ParameterUndoHandler dictionary is cleared before each new connection attempt.
            ParameterUndoHandler.DictionaryClear();
            GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = false;
            GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = false;
            GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = false;
            GetDataContext.ApplicationFunctionParams.MainMenuEnabled = false;
            GetDataContext.ApplicationFunctionParams.SetCloneEnabled = false;

            switch (aConnectingType)
            {
                case ConnectingType.Bluetooth:
                    // The continuation reads task.Result. If DisplayBluetoothSelector faulted,
                    // this rethrows as an AggregateException and the returned task faults instead
                    // of yielding false.
                    return DisplayBluetoothSelector(null, resetConnector).ContinueWith((task) =>
                                                                                       {
                                                                                           if (task.Result)
                                                                                           {
                                                                                               EconEnvironment.EconMessage(MessageType.Success, StandardisedMessages.CONNECTED);
                                                                                           }

                                                                                           return task.Result;
                                                                                       }
                                                                                      );
                case ConnectingType.Remote:
                    // ConnectRemote restores the buttons itself on cancel or failure, so this
                    // continuation only posts the success message.
                    return ConnectRemote().ContinueWith((task) =>
                                                        {
                                                            if (task.Result)
                                                            {
                                                                EconEnvironment.EconMessage(MessageType.Success, StandardisedMessages.CONNECTED);
                                                            }

                                                            return task.Result;
                                                        }
                                                       );
                // CAN is also the fallback for any other ConnectingType value.
                case ConnectingType.Can:
                default:
                    return Task.Run(() =>
                                    {
                                        // OpenCanSession runs on a thread-pool thread, and the
                                        // flags below are written from that thread.
                                        var result = OpenCanSession(resetConnector);
                                        GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = !result;
                                        // For example, a failed session (result false) with valid
                                        // remote access re-enables the remote button. After a
                                        // success, result is true, so the button stays off.
                                        GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = !result && CheckRemoteAccessValidity();
                                        GetDataContext.ApplicationFunctionParams.MainMenuEnabled = !result;
                                        if (!result)
                                        {
                                            EconLogger.Log.Trace("Cannot open CAN session!");
                                        }
                                        return result;
                                    }).ContinueWith(
                                                    (task) =>
                                                    {
                                                        if (!task.Result)
                                                        {
                                                            // Bluetooth is re-enabled in the continuation, and
                                                            // only on failure. On success it keeps the false
                                                            // value set at the start of DoConnect.
                                                            GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable();
                                                        }
                                                        else
                                                        {
                                                            EconEnvironment.EconMessage(MessageType.Success, StandardisedMessages.CONNECTED);
                                                        }

                                                        return task.Result;
                                                    }
                                                   );
            }
        }

        /// <summary>
        /// The disclaimer and the channel/secret dialogs run modally on the calling thread before
        /// any background work starts. Opening the connection, retries, the quality test and the
        /// device connect then run inside Task.Run, marshalling back to the UI thread only for the
        /// retry prompt.
        /// </summary>
        private Task<bool> ConnectRemote()
        {
            // Each attempt gets a new token source and the previous one is disposed. The same
            // source is handed to the RemoteDeviceConnector and checked at several points below.
            _cancelRemoteConnect?.Dispose();
            _cancelRemoteConnect = new CancellationTokenSource();

            var disclaimerConfirmed = true;

            // The disclaimer is shown only until it has been accepted once, and acceptance is
            // stored in the settings. A refusal leaves the stored flag false, so the disclaimer
            // appears again on the next attempt.
            if (!ApplicationStettingsProvider.ApplicationSettings.DisclaimerConfirmed)
            {
                EconLogger.Log.Debug("Showing disclaimer for remote connection...");

                disclaimerConfirmed = ShowDisclaimerDialog();

                if (disclaimerConfirmed)
                {
                    ApplicationStettingsProvider.ApplicationSettings.DisclaimerConfirmed = true;
                    EconLogger.Log.Debug("...disclaimer confirmed");
                }
                else
                {
                    EconLogger.Log.Debug("...disclaimer refused");
                }
            }

            var channelName = "";
            var sharedSecret = "";

            // The && short-circuits, so the connection dialog is not shown at all when the
            // disclaimer was refused.
            var userChoice = disclaimerConfirmed && ShowRemoteConnectionDialog(out channelName, out sharedSecret);

            // On refusal or cancel, the buttons are restored at once on the calling thread. The
            // task below then returns false without doing any work.
            if (!userChoice)
            {
                GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = true;
                GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable();
                GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = CheckRemoteAccessValidity();
                GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;
            }

            return Task.Run(() =>
                            {
                                if (!userChoice)
                                {
                                    return false;
                                }

                                RemoteDeviceConnector deviceConnector;
                                // Each call builds a new RemoteProxy and a new connector, and
                                // stores the proxy in _remoteProxy.
                                var result = OpenRemoteConnection(out deviceConnector, channelName, sharedSecret);
                                while (result == ConnectError.InvalidChannelIdOrSecret)
                                {
                                    // Invoke blocks this worker until the dialog closes.
                                    // userChoice, channelName and sharedSecret are captured
                                    // variables that the UI thread updates, and the worker reads
                                    // them afterwards.
                                    _mainWindowDialog.CurrentWindow.Dispatcher.Invoke(
                                                                                      delegate
                                                                                      {
                                                                                          var dlg = new MessageDialog(AppResources.Btn_Retry, AppResources.Btn_Abort)
                                                                                                    {
                                                                                                        MessageText =
                                                                                                            AppResources.Msg_RemoteConnectError + Environment.NewLine +
                                                                                                            AppResources.Msg_WrongChannelOrKey,
                                                                                                        Owner = _mainWindowDialog.CurrentWindow
                                                                                                    };
                                                                                          dlg.ShowDialog();
                                                                                          if (dlg.DialogResult.HasValue
                                                                                              && (dlg.DialogResult.Value))
                                                                                          {
                                                                                              userChoice = ShowRemoteConnectionDialog(out channelName, out sharedSecret);
                                                                                          }
                                                                                          else
                                                                                          {
                                                                                              // Marks the error as already shown, so
                                                                                              // ShowRemoteError only logs after an Abort. A
                                                                                              // cancelled connection dialog after Retry leaves the
                                                                                              // flag false, so the generic remote error message is
                                                                                              // displayed.
                                                                                              _remoteErrorShown = true;
                                                                                              userChoice = false;
                                                                                          }
                                                                                      }
                                                                                     );
                                    if (userChoice && result != ConnectError.PinIncorrect)
                                    {
                                        if (_remoteProxy != null && _remoteProxy.Interface != null)
                                        {
                                            _remoteProxy.Interface.Dispose();
                                            _remoteProxy = null;
                                        }

                                        if (GobexHandler.GetInstance() != null)
                                        {
                                            GobexHandler.GetInstance().Dispose();
                                        }

                                        result = OpenRemoteConnection(out deviceConnector, channelName, sharedSecret);
                                    }
                                    else
                                    {
                                        result = ConnectError.PinIncorrect;
                                    }
                                }

                                // The quality test runs only after a successful open that has not
                                // been cancelled. TooSlow turns a success into a failure; Slow and
                                // VerySlow only post a hint.
                                if (result == ConnectError.Success && !_cancelRemoteConnect.IsCancellationRequested)
                                {
                                    ShowConnectState(ConnectState.TestConnection);
                                    // The measurement goes through the same
                                    // UpdateConnectionQuality handler that the proxy's
                                    // UpdateConnectionQuality event uses, so the status texts are
                                    // filled in straight away.
                                    var quality = _remoteProxy.Interface.CheckConnectionQuality();
                                    UpdateConnectionQuality(this, quality);
                                    EconEnvironment.EconMessage(MessageType.Info, "Remote connection quality: " + quality.Quality + ",  Ping: " + quality.Ping + " ms, Ping server: " + quality.PingServer
                                                                + " ms, Receive bitrate: " + quality.ReceiveBitrate.ToString("F1")
                                                                + " kByte/s, Send bitrate: " + quality.SendBitrate.ToString("F1") + " kByte/s");

                                    switch (quality.Quality)
                                    {
                                        case ConnectionQuality.Good:
                                            break;
                                        case ConnectionQuality.Slow:
                                        case ConnectionQuality.VerySlow:
                                            EconEnvironment.EconMessage(MessageType.Hint, AppResources.Msg_Connection_Slow);
                                            break;
                                        case ConnectionQuality.TooSlow:
                                            result = ConnectError.TooSlow;
                                            break;
                                    }
                                }

                                if (result == ConnectError.Success && !_cancelRemoteConnect.IsCancellationRequested)
                                {
                                    // GetResult blocks the worker thread until the device connect
                                    // finishes and yields its ConnectError.
                                    result = deviceConnector.Connect(GetDataContext.ApplicationFunctionParams).GetAwaiter().GetResult();
                                }

                                // Cancellation overrides any result, even Success from the device
                                // connect just above. A late cancel still leads to the full
                                // teardown below.
                                if (_cancelRemoteConnect.IsCancellationRequested)
                                {
                                    result = ConnectError.UserAbort;
                                }

                                // The failure path reports the error, disposes the proxy and the
                                // GobexHandler, shows the Disconnected state and re-enables every
                                // connect entry point.
                                if (result != ConnectError.Success)
                                {
                                    ShowRemoteError(result);
                                    if (_remoteProxy != null && _remoteProxy.Interface != null)
                                    {
                                        _remoteProxy.Interface.Dispose();
                                        _remoteProxy = null;
                                    }

                                    if (GobexHandler.GetInstance() != null)
                                    {
                                        GobexHandler.GetInstance().Dispose();
                                    }

                                    ShowConnectState(ConnectState.Disconnected);
                                    GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = true;
                                    GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable();
                                    GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = CheckRemoteAccessValidity();
                                    GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;
                                }

                                return result == ConnectError.Success;
                            }
                           );
        }

        /// <summary>
        /// Modal and owned by the main window. The dialog's result decides whether the remote
        /// connection may continue.
        /// </summary>
        private bool ShowDisclaimerDialog()
        {
            var dlgDisc = new DisclaimerRemote(true) {Owner = _mainWindowDialog.CurrentWindow};
            return dlgDisc.ShowDialog().Value;
        }

        /// <summary>
        /// The dialog opens prefilled with the last saved channel. On OK only the channel name is
        /// written back to the settings; the secret is returned but not stored. On cancel both
        /// outputs are empty strings.
        /// </summary>
        private bool ShowRemoteConnectionDialog(out string channelName, out string sharedSecret)
        {
            var dlg = new RemoteConnectionDialog(ApplicationStettingsProvider.ApplicationSettings.RemoteChannel) {Owner = _mainWindowDialog.CurrentWindow};
            if (dlg.ShowDialog() == true)
            {
                channelName = dlg.ChannelId;
                sharedSecret = dlg.SecretKey;
                ApplicationStettingsProvider.ApplicationSettings.RemoteChannel = channelName;
                return true;
            }
            else
            {
                channelName = string.Empty;
                sharedSecret = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Every error is logged. A message is displayed at most once until _remoteErrorShown is
        /// reset, which OpenRemoteConnection does at the start of each attempt. Errors without
        /// their own text, such as PinIncorrect or UserAbort, fall to the generic remote error
        /// message.
        /// </summary>
        private void ShowRemoteError(ConnectError error)
        {
            EconLogger.Log.Error(string.Format("Remote Error occurred: {0}", error));
            if (!_remoteErrorShown)
            {
                _remoteErrorShown = true;

                string errorMessage;
                switch (error)
                {
                    case ConnectError.TooSlow:
                        errorMessage = AppResources.Msg_Connection_Too_Slow;
                        break;
                    case ConnectError.UserDuplicate:
                        errorMessage = AppResources.Msg_Same_User_Not_Allowed;
                        break;
                    case ConnectError.InvalidChannelIdOrSecret:
                        errorMessage = AppResources.Msg_WrongChannelOrKey;
                        break;
                    case ConnectError.ConnectionRefused:
                        errorMessage = AppResources.Msg_Connection_Refused;
                        break;
                    case ConnectError.ServerCertificateError:
                        errorMessage = AppResources.Msg_Certificate_Error;
                        break;
                    default:
                        errorMessage = AppResources.Msg_RemoteConnectError;
                        break;
                }

                EconEnvironment.EconMessage(MessageType.Critical, errorMessage);
            }
        }

        /// <summary>
        /// Replaces _remoteProxy with a new proxy built from default RemoteClientSettings, wires
        /// its events to this presenter, and creates a RemoteDeviceConnector that also assigns
        /// _authenticationProvider through its out parameter. The call blocks until OpenConnection
        /// completes and returns its ConnectError.
        /// </summary>
        private ConnectError OpenRemoteConnection(out RemoteDeviceConnector deviceConnector, string channelName, string sharedSecret)
        {
            ShowConnectState(ConnectState.OpenConnection);
            // Cleared so that this attempt can display its own error through ShowRemoteError.
            _remoteErrorShown = false;
            _remoteProxy = new RemoteProxy();
            _remoteProxy.CreateInterface(new RemoteClientSettings());
            _remoteProxy.CloudService = _cloudProvider;
            _remoteProxy.Interface.ChatMessageReceived += ChatMessageReceived;
            _remoteProxy.Interface.MediaFileReceived += MediaFileReceived;
            _remoteProxy.Interface.Command += CommandReceived;
            _remoteProxy.Interface.CommunicationFatalError += RemoteCommunicationError;
            _remoteProxy.Interface.RemoteTimeoutCountdown += RemoteTimeoutCountdown;
            _remoteProxy.Interface.UpdateConnectionQuality += UpdateConnectionQuality;

            // _cancelRemoteConnect is passed in, so the connector and ConnectRemote's cancellation
            // checks share one token source.
            deviceConnector = new RemoteDeviceConnector(_mainWindowDialog.ApplicationDispatcher, _caching, _cancelRemoteConnect, out _authenticationProvider, _remoteProxy);
            deviceConnector.OnFirmwareData += GetFirmwareData;
            deviceConnector.OnConnectState += new ConnectStateEventHandler(ShowConnectState);
            deviceConnector.OnError += OnConnectingError;
            deviceConnector.OnGetExceptionHandlerData += new GetExceptionHandlerDataEvent(GetErrorList);
            deviceConnector.OnRemoteOpenSession += new GetRemoteOpenSession(GetSessionData);
            deviceConnector.OnUploadProgress += ShowUploadProgress;
            // The connector disposes itself once its connection process reports done. The as cast
            // ignores senders of any other type.
            deviceConnector.ConnectionProcessDone += (sender, data) =>
                                                     {
                                                         var rdc = sender as RemoteDeviceConnector;
                                                         if (rdc != null)
                                                         {
                                                             rdc.Dispose();
                                                         }
                                                     };
            // The relay address and the reference certificate name come from
            // CommunicationSettings. GetResult blocks the calling thread; in ConnectRemote that is
            // the Task.Run worker.
            return deviceConnector.OpenConnection(new Uri(CommunicationSettings.Uri_FunnyToad), channelName, sharedSecret, CommunicationSettings.ReferenceCertificateName).GetAwaiter()
                .GetResult();
        }

        /// <summary>
        /// Only the AuthLost command is acted on, with a blocking message box. Any other trigger is
        /// ignored.
        /// </summary>
        private void CommandReceived(object sender, string trigger)
        {
            if (trigger.Equals(CommandTypes.AuthLost))
            {
                System.Windows.MessageBox.Show(AppResources.Txt_ECON_R_LostAuthentication, AppResources.Txt_LostWriteAccess, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Handles both the proxy's periodic event and the one-off test in ConnectRemote. A bitrate
        /// equal to int.MaxValue leaves the previous text unchanged. For example, Ping 35 and
        /// PingServer 20 give "Ping: 35 ms (Server: 20 ms)", and a send rate of 12.34 is shown with
        /// one decimal as 12.3.
        /// </summary>
        private void UpdateConnectionQuality(object sender, ConnectionQualityEventArgs quality)
        {
            GetDataContext.ApplicationFunctionParams.RemotePingText = $"Ping: {quality.Ping} ms (Server: {quality.PingServer} ms)";

            if (quality.SendBitrate != int.MaxValue)
            {
                GetDataContext.ApplicationFunctionParams.RemoteSendBitrateText = $"Send rate: {quality.SendBitrate.ToString("F1")} kByte/s";
            }

            if (quality.ReceiveBitrate != int.MaxValue)
            {
                GetDataContext.ApplicationFunctionParams.RemoteReceiveBitrateText = $"Receive rate: {quality.ReceiveBitrate.ToString("F1")} kByte/s";
            }

            GetDataContext.ApplicationFunctionParams.RemoteConnectionQuality = quality.Quality;
            // Every quality other than Good is also logged as an info message.
            if (quality.Quality != ConnectionQuality.Good)
            {
                EconEnvironment.EconMessage(MessageType.Info, "Poor remote connection quality: " + quality.Quality + ", " + GetDataContext.ApplicationFunctionParams.RemotePingText + " ms");
            }
        }

        /// <summary>
        /// Waits 200 ms, then shows an OK/Cancel dialog with the given message on the UI thread,
        /// with button 1 as the default. OK switches back to normal mode and starts a new remote
        /// connect through the menu handler. Cancel disconnects only when the message equals
        /// Msg_Connection_Stopped; any other message is left without further action.
        /// </summary>
        private void RemoteCommunicationError(object sender, string message)
        {
            Task.Delay(200).ContinueWith(
                                         delegate
                                         {
                                             _mainWindowDialog.CurrentWindow.Dispatcher.Invoke(
                                             delegate
                                             {
                                             using (var dlg = new MessageDialog(AppResources.Btn_OK, AppResources.Btn_Cancel)
                                                              {
                                                                  MessageText = message,
                                                                  Owner = _mainWindowDialog.CurrentWindow,
                                                                  DefaultButton = 1
                                                              }
                                                   )
                                             {
                                                 dlg.ShowDialog();

                                                 if (dlg.DialogResult == true)
                                                 {
                                                     // This code is already on the UI thread, so
                                                     // Dispatcher.Invoke runs the delegate directly
                                                     // rather than queuing it.
                                                     _mainWindowDialog.CurrentWindow.Dispatcher.Invoke(
                                                                                                       delegate
                                                                                                       {
                                                                                                           SwitchToNormalMode();
                                                                                                           OnMenuRemoteConnect(null, null);
                                                                                                       }
                                                                                                      );
                                                 }
                                                 else if (message == AppResources.Msg_Connection_Stopped)
                                                 {
                                                     DoDisconnect(false);
                                                 }
                                             }
                                             }
                                             );
                                         }
                                        );
        }

        /// <summary>
        /// The connectors raise this when a session opens. The type check throws synchronously on
        /// the caller's thread. Everything else is queued to the UI thread with InvokeAsync and not
        /// awaited, so this method returns before the connected state is set.
        /// </summary>
        private void GetSessionData(ICommunicationProxy communicationProxy, List<X1NetTopoDevice> systemTopoDevices)
        {
            if (!(communicationProxy is BthProxy) && !(communicationProxy is CanProxy) && !(communicationProxy is RemoteProxy))
            {
                throw new ArgumentOutOfRangeException("communicationProxy", "Parameter communicationProxy is out of range [BthProxy, CanProxy, RemoteProxy]");
            }

            // ReSharper disable once RedundantNameQualifier
            _mainWindowDialog.CurrentWindow?.Dispatcher?.InvokeAsync(new System.Action(() =>
                                                                                       {
                                                                                           _connected = true;
                                                                                           _dataLoaded = true;

                                                                                           _bthProxy = communicationProxy as BthProxy;
                                                                                           _canProxy = communicationProxy as CanProxy;
                                                                                           // Exactly one of the three proxy fields ends up
                                                                                           // non-null and the other two are set to null, so the
                                                                                           // earlier remote proxy reference is dropped when
                                                                                           // connecting over CAN or Bluetooth.
                                                                                           _remoteProxy = communicationProxy as RemoteProxy;

                                                                                           _bthConnected = communicationProxy is BthProxy;
                                                                                           _canConnected = communicationProxy is CanProxy;
                                                                                           _remoteConnected = communicationProxy is RemoteProxy;

                                                                                           _netTopoDevs = systemTopoDevices;
                                                                                           // The as cast turns any device that is not an
                                                                                           // X1TopoDevice into a null entry in this list.
                                                                                           ParameterVisibilityHandler.DeviceData = systemTopoDevices.Select(netTopoDevice => netTopoDevice as X1TopoDevice).ToList();


                                                                                           if (communicationProxy is BthProxy)
                                                                                           {
                                                                                               _programmerStateMachineHandler = ProgrammerStateMachineHandler.CreateHandler(_bthProxy);
                                                                                           }
                                                                                           else if (communicationProxy is CanProxy)
                                                                                           {
                                                                                               // Only CAN sessions route the interface's status
                                                                                               // errors to CloseConnection.
                                                                                               _canProxy.Interface.OnStatusEror += CloseConnection;

                                                                                               _programmerStateMachineHandler = ProgrammerStateMachineHandler.CreateHandler(_canProxy);
                                                                                           }
                                                                                           else if (communicationProxy is RemoteProxy)
                                                                                           {
                                                                                               _programmerStateMachineHandler = ProgrammerStateMachineHandler.CreateHandler(_remoteProxy.Interface);
                                                                                           }

                                                                                           // The new handler's state changes drive
                                                                                           // ShowProgrammerState for the rest of the session.
                                                                                           _programmerStateMachineHandler.OnStateChanged += ShowProgrammerState;
                                                                                           Clear();

                                                                                           // An unsupported programmer version disconnects
                                                                                           // straight away, which also disposes the handler
                                                                                           // created above.
                                                                                           if (!ProgrammerVersionIsValid())
                                                                                           {
                                                                                               DoDisconnect(false);
                                                                                           }
                                                                                       }));
        }

        /// <summary>
        /// Creates a BthConnector, which also assigns _authenticationProvider, and wires its
        /// events; OnBthOpenSession and OnBthCloseSession reach GetSessionData and
        /// OnBthCloseSession. resetConnector true clears the static PatchingDisabled flag; false
        /// leaves it as it was. The device picker forces authentication, and on OK the connector
        /// connects through the serial-port service.
        /// </summary>
        private async Task<bool> DisplayBluetoothSelector(object o, bool resetConnector)
        {
            var deviceConnector = new BthConnector(_mainWindowDialog.ApplicationDispatcher, _caching, out _authenticationProvider);
            if (resetConnector)
            {
                DeviceConnectorBase.PatchingDisabled = false;
            }

            deviceConnector.OnFirmwareData += GetFirmwareData;
            deviceConnector.OnConnectState += ShowConnectState;
            deviceConnector.OnError += OnConnectingError;
            deviceConnector.OnFirmwareError += OnConnectFirmwareError;
            deviceConnector.OnGetExceptionHandlerData += GetErrorList;
            deviceConnector.OnBthOpenSession += GetSessionData;
            deviceConnector.OnBthCloseSession += OnBthCloseSession;
            deviceConnector.OnUploadProgress += ShowUploadProgress;
            deviceConnector.ConnectionProcessDone += (sender, data) =>
                                                     {
                                                         var bc = sender as BthConnector;
                                                         if (bc != null)
                                                         {
                                                             bc.Dispose();
                                                         }
                                                     };
            var dlg = new SelectBluetoothDeviceDialog {ForceAuthentication = true};
            var result = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                var deviceInfo = dlg.SelectedDevice;
                // ConfigureAwait(false) lets the rest of this method, including the flag updates,
                // continue on a thread-pool thread.
                result = await deviceConnector.Connect(BluetoothService.SerialPort, deviceInfo).ConfigureAwait(false);
            }
            else
            {
                EconLogger.Log.Warn(AppResources.Msg_SelDeviceCanceled);
                EconEnvironment.EconMessage(MessageType.Warning, AppResources.Msg_SelDeviceCanceled);
            }

            // A result of true turns off CAN, the main menu, Bluetooth and remote. A result of
            // false turns CAN and the menu back on, Bluetooth only if the adapter is available,
            // and remote only if access is valid.
            GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = !result;
            GetDataContext.ApplicationFunctionParams.MainMenuEnabled = !result;
            GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable() && !result;
            GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = CheckRemoteAccessValidity() && !result;

            // Ends every running process named "SystemSettings". A failure, for example when the
            // process cannot be killed, is only logged and does not change the result.
            try
            {
                Process[] myProcesses;
                myProcesses = Process.GetProcessesByName("SystemSettings");
                foreach (var myProcess in myProcesses)
                {
                    myProcess.Kill();
                }
            }
            catch (System.Exception ex)
            {
                EconLogger.Log.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// Keeps the list in _exceptionData and also attaches it to the online system's container
        /// when one exists. Without that container the list is held only in the field.
        /// </summary>
        private void GetErrorList(List<jalvetia.ex1.logicalMaster.errorHandling.Exception> exceptionData)
        {
            _exceptionData = exceptionData;
            var activeContainer = _xpaDataContainer.Search(EconEnvironment.ONLINESYSTEMFILE);
            if (activeContainer != null)
            {
                activeContainer.ExceptionData = exceptionData;
            }
        }

        /// <summary>
        /// Reacts only while Bluetooth is the active connection, and passes turnedOff true so that
        /// the remote shutdown steps in DoDisconnect are skipped.
        /// </summary>
        private void OnBthCloseSession(object sender, EventArgs eventArgs)
        {
            if (_bthConnected)
            {
                DoDisconnect(true);
            }
        }
    }
}
