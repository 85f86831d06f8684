/*
 * Runs the diagnostics side of the main window presenter. It refreshes the error history through
 * whichever CAN, Bluetooth or remote proxy is set. It opens the access-log, default-settings and
 * chat views. It also handles connector events for firmware data, errors and progress.
 * GetFirmwareData copies a connected system's data into presenter fields and the XPA container,
 * builds the menus, runs update checks and logs a consistency check. The flags _connected,
 * _dataLoaded, _isOnlineSystem, _remoteConnected and _isPatchMode are shared state that
 * EnableApplicationFunctions turns into the data context's enabled flags, so it runs after those
 * flags change.
 */
namespace DORRIFEN.Logic
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Input;
using System.Timers;
using System.Windows.Threading;

using Core.Logic.ProgrammerAccess;


using MessageHandler;
using MessageHandler.Interface;


using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;

using Jalvetia.Drarodex.Output;

using DORRIFEN.Communication;
using DORRIFEN.Data;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.Connector;
using DORRIFEN.Logic.RightToRepairService;
using DORRIFEN.Utilities;

using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree.v00;

using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;
using Version = DORRIFEN.Utilities.Version;

public partial class MainWindowPresenter
{
    /// <summary>
    /// Refresh the error history
    /// </summary>
    private void RefreshErrorHistory()
    {
        // Offline, the list already held in _exceptionData is shown again without contacting a
        // device. Online, each proxy that is set starts its own refresh, so with more than one
        // proxy several refreshes run and each overwrites _authenticationProvider through its out
        // parameter.
        if (_isOnlineSystem)
        {
            // The wait cursor is cleared only by the handlers attached below, which run when a
            // connector delivers its error data.
            Mouse.OverrideCursor = Cursors.Wait;

            // The CAN proxy is handled first, then Bluetooth, then remote; the three blocks follow
            // the same pattern and differ only in the connector type.
            if (null != _canProxy)
            {
                // OnStartTransfer is paired with the OnStopTransfer call in DisplayErrorList,
                // which runs when the connector raises its data event.
                OnStartTransfer(this, EventArgs.Empty);
                var canConnector = new CanConnector(
                    _mainWindowDialog.ApplicationDispatcher,
                    _caching,
                    out _authenticationProvider,
                    _canProxy);

                // DisplayErrorList is subscribed before the cursor reset, so it is invoked first
                // when the event fires.
                canConnector.OnDisplayExceptionHandlerData += DisplayErrorList;
                canConnector.OnDisplayExceptionHandlerData += delegate
                {
                    // The connector may raise its event off the UI thread, so the cursor reset is
                    // posted asynchronously to the application dispatcher.
                    _mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => { Mouse.OverrideCursor = null; });
                };
                // Subscriptions must be in place before this call, or the result event could fire
                // with no handler attached.
                canConnector.DoRefreshErrorHistory();
            }

            if (null != _bthProxy)
            {
                OnStartTransfer(this, EventArgs.Empty);
                var bthConnector =
                    new BthConnector(
                    _mainWindowDialog.ApplicationDispatcher,
                    _caching,
                    out _authenticationProvider,
                    _bthProxy);

                bthConnector.OnDisplayExceptionHandlerData += DisplayErrorList;
                bthConnector.OnDisplayExceptionHandlerData += delegate
                {
                    _mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => { Mouse.OverrideCursor = null; });
                };
                bthConnector.DoRefreshErrorHistory();
            }

            if (null != _remoteProxy)
            {
                OnStartTransfer(this, EventArgs.Empty);
                // Unlike the CAN and Bluetooth connectors, the remote connector also takes the
                // cancellation object used for remote connects.
                var remoteConnector = new RemoteDeviceConnector(
                    _mainWindowDialog.ApplicationDispatcher,
                    _caching,
                    _cancelRemoteConnect,
                    out _authenticationProvider,
                    _remoteProxy);
                remoteConnector.OnDisplayExceptionHandlerData += DisplayErrorList;
                remoteConnector.OnDisplayExceptionHandlerData += delegate
                {
                    _mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => { Mouse.OverrideCursor = null; });
                };
                remoteConnector.DoRefreshErrorHistory();
            }
        }
        else
        {
            // Display Offline Collection
            DisplayErrorList(_exceptionData);
        }
    }

    /// <summary>
    /// This method configure and initializes the access and change log application function. After the initialization the access log view will be displayed
    /// </summary>
    private async void DisplayAccessAndChangeLog()
    {
        // Access log and change log require the programmer to be in programming or error state;
        // any other state first asks the user to switch.
        EconLogger.Log.Debug("Display access and change log");

        // The state is read twice, so both comparisons see the handler's current value at the time
        // of the check.
        if (_programmerStateMachineHandler.GetActualProgrammerState() != State.STATE_PROGRAMING &&
            _programmerStateMachineHandler.GetActualProgrammerState() != State.STATE_ERROR)
        {
            var dialog = new MessageDialog(AppResources.Btn_OK, AppResources.Btn_Abort)
            {
                MessageText = AppResources.Msg_ChangeToState + " " + AppResources.Txt_PrgState_Programming,
                HeaderText = AppResources.Msg_StateConfirmation,
            };

            // Display confirmation dialog for data overwrite
            dialog.ShowDialog();

            // DialogResult stays null when the dialog is closed without a choice; that, like a
            // negative answer, leaves the state unchanged.
            if (dialog.DialogResult.HasValue)
            {
                if (dialog.DialogResult.Value)
                {
                    // Awaiting the change lets the check below see the new state; if the switch
                    // did not succeed, the view is not opened.
                    await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.Programming);
                }
            }
        }

        // Re-checked after the dialog: a refused or failed state change skips the whole view
        // setup.
        if (_programmerStateMachineHandler.GetActualProgrammerState() == State.STATE_PROGRAMING ||
            _programmerStateMachineHandler.GetActualProgrammerState() == State.STATE_ERROR)
        {
            // Clearing and disabling the top buttons happen before the access-log flag is set, so
            // the detail screen shows only the new view.
            Clear();
            DisableAllTopButtons();
            GetDataContext.ApplicationFunctionParams.AccessLogActivated = true;

            // The presenter receives the metadata for the locally configured access level, so the
            // log view works on the parameters visible at that level.
            var accessAndChangeLogPresenter = new AccessAndChangeLogPresenter
                    {
                        ProgrammersAccess = _programmerStateMachineHandler,
                        ModelRoot = _modelRoot,
                        MenuItemPresenter = _menuItemPresenter,
                        DataModel = GetMetaData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel),
                        X1Access = GobexHandler.GetInstance(),
                    };
            _mainWindowDialog.DisplayInDetailScreen(accessAndChangeLogPresenter.ShowAccessLog());
        }
    }

    /// <summary>
    /// This method configure and initializes the default config manager application function. After the initialization the default config manager view will be displayed
    /// </summary>
    private async void DisplayDefaultSettings()
    {
        // Only programming state counts here; unlike the access log, error state also triggers the
        // confirmation dialog.
        if (_programmerStateMachineHandler.GetActualProgrammerState() != State.STATE_PROGRAMING)
        {
            var dialog = new MessageDialog(AppResources.Btn_Positive, AppResources.Btn_Negative)
            {
                MessageText = AppResources.Msg_ChangeToState + " " + AppResources.Txt_PrgState_Programming,
                HeaderText = AppResources.Msg_StateConfirmation,
            };

            // Display confirmation dialog for data overwrite
            dialog.ShowDialog();

            if (dialog.DialogResult.HasValue)
            {
                if (dialog.DialogResult.Value)
                {
                    await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.Programming);
                }
            }
        }

        // The view is opened in any case; this flag tells the presenter whether the programmer
        // actually reached programming state. For example, a user who declines the switch gets the
        // view with hasNoChanges false.
        bool hasNoChanges = _programmerStateMachineHandler.GetActualProgrammerState() == State.STATE_PROGRAMING;

        Clear();
        DisableAllTopButtons();

        GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = true;
        // The presenter gets this main presenter and the state handler, so it can call back into
        // both.
        var defaultConfigPresenter = new DefaultConfigPresenter(this, _programmerStateMachineHandler);
        _mainWindowDialog.DisplayInDetailScreen(defaultConfigPresenter.ShowDefaultConfigManagerControl(hasNoChanges));
        // The remote-connected flag is passed after the control has been created and displayed.
        defaultConfigPresenter.IAConnected = _remoteConnected;
    }

    /// <summary>
    /// Displays the chat view window
    /// </summary>
    private void DisplayChatWindow(bool newChat = false)
    {
        // The dialog is created once and reused, so the three event subscriptions below are never
        // duplicated.
        if (_chatDialog == null)
        {
            // Media-file support is read from the remote proxy when the dialog is first built and
            // not refreshed afterwards.
            _chatDialog = new ChatDialog { Owner = _mainWindowDialog.CurrentWindow, SupportMediaFiles = _remoteProxy.Interface.IsMediaFileSupported() };

            _chatDialog.ChatMessageSend += ChatMessageSend;
            _chatDialog.MediaFileSend += MediaFileSend;

            // _chatDialogProgress is the callback later handed to SendMediaFile, so transfer
            // progress reaches the dialog through ChatDialogProgress.
            _chatDialogProgress += ChatDialogProgress;
        }

        // Each call toggles visibility: a visible dialog is hidden, a hidden one is shown.
        if (_chatDialog.IsVisible)
        {
            _chatDialog.Hide();
        }
        else
        {
            _chatDialog.Show();
            // The chat tab is selected only when the window is being shown, not when it is hidden.
            if (newChat)
            {
                _chatDialog.TabControl.SelectedItem = _chatDialog.TabItemChat;
            }
        }
    }

    /// <summary>
    /// Displays the Progress for the currently sent/received file in the Chatview window
    /// </summary>
    private void ChatDialogProgress(object sender, int e)
    {
        // The integer from the progress callback is written to the dialog unchanged.
        _chatDialog.Progress = e;
    }

    /// <summary>
    /// Sends the given ChatMessage to the System via IA
    /// </summary>
    /// <param name="sender">Sender of this event</param>
    /// <param name="e">Chatmessage</param>
    private void ChatMessageSend(object sender, string e)
    {
        // Messages typed while no remote proxy exists are dropped silently.
        if (_remoteProxy != null)
        {
            _remoteProxy.Interface.SendChatMessage(e);
        }
    }

    /// <summary>
    /// Sends the specified Media File to the System via IA
    /// </summary>
    /// <param name="sender">Sender of this event</param>
    /// <param name="e">File to transfer</param>
    private void MediaFileSend(object sender, FileData e)
    {
        if (_remoteProxy != null)
        {
            // The file name and byte data from FileData go to the proxy together with the shared
            // progress callback.
            _remoteProxy.Interface.SendMediaFile(e.fileName, e.data, _chatDialogProgress);
        }
    }

    /// <summary>
    /// Event handler that is called when a chat message was received through the remote access connection
    /// </summary>
    /// <param name="sender">Sender of this event</param>
    /// <param name="e">Message received through remote access connection</param>
    private void ChatMessageReceived(object sender, string e)
    {
        // The whole handler runs on the application dispatcher, because the remote connection can
        // raise it from another thread.
        Application.Current.Dispatcher?.Invoke(new Action(() =>
        {
            // A missing or hidden dialog is opened with the chat tab selected; an already visible
            // one only gets its chat tab selected.
            if (_chatDialog == null || (_chatDialog != null && !_chatDialog.IsVisible))
            {
                // This already runs on the dispatcher, so the nested Invoke executes
                // DisplayChatWindow at once and the dialog exists before the message is passed on.
                Application.Current.Dispatcher?.Invoke(new Action(() => DisplayChatWindow(true)));
            }
            else if (_chatDialog.IsVisible)
            {
               Application.Current.Dispatcher?.Invoke(() => _chatDialog.TabControl.SelectedItem = _chatDialog.TabItemChat);
            }

            // The null-conditional covers the case where no dispatcher is available and the dialog
            // was never created.
            _chatDialog?.ChatMessageReceived(e);
        }));
    }

    /// <summary>
    /// Event handler that is called when data of a media file was received from the receiver port of the remote proxy
    /// </summary>
    /// <param name="sender">Sender of this event</param>
    /// <param name="data">FileData dictionary, where the key is the filename and the value the data in a byte array</param>
    private void MediaFileReceived(object sender, FileData data)
    {
        // The same show-or-select logic as for chat messages, but only the window handling is sent
        // to the dispatcher.
        if (_chatDialog == null || (_chatDialog != null && !_chatDialog.IsVisible))
        {
            Application.Current.Dispatcher?.Invoke(new Action(() => DisplayChatWindow(true)));
        }
        else if (_chatDialog.IsVisible)
        {
            Application.Current.Dispatcher?.Invoke(() => _chatDialog.TabControl.SelectedItem = _chatDialog.TabItemChat);
        }

        // The received file is handed to the dialog after the window handling has run.
        _chatDialog?.MediaFileReceived(data);
    }

    /// <summary>
    /// Open a session to get basic data
    /// </summary>
    /// <param name="resetConnector"></param>
    /// <returns></returns>
    private bool OpenCanSession(bool resetConnector = true)
    {
        // The constructor also returns the authentication provider through the out parameter,
        // replacing the previous one.
        CanConnector canConnector = new CanConnector(_mainWindowDialog.ApplicationDispatcher, _caching, out _authenticationProvider);

        // By default a new session re-enables patching on the shared connector base; callers pass
        // false to keep the current setting.
        if (resetConnector)
        {
            DeviceConnectorBase.PatchingDisabled = false;
        }

        // Definitionen wie mit den Daten umgegangen wird.
        canConnector.OnFirmwareData += ((object sender, FirmwareData data) => GetFirmwareData(sender, data));
        // The connector disposes itself when its connection process finishes, so this method does
        // not keep or dispose it.
        canConnector.ConnectionProcessDone += (sender, data) =>
                                                {
                                                    (sender as CanConnector)?.Dispose();
                                                    EconLogger.Log.Trace("Dispose CAN connector.");
                                                };

        // Progress, error and data events are all routed into this presenter, which updates the
        // data context from them.
        canConnector.OnConnectState += ShowConnectState;
        canConnector.OnUploadProgress += ShowUploadProgress;
        canConnector.OnError += OnConnectingError;
        canConnector.OnFirmwareError += OnConnectFirmwareError;
        canConnector.OnGetExceptionHandlerData += GetErrorList;
        canConnector.OnCanOpenSession += GetSessionData;
        // The result of Connect is returned directly; the value 2 is passed through as given.
        return canConnector.Connect(2);
    }

    /// <summary>
    /// The list is stored first, because the parameterless overload displays _exceptionData.
    /// </summary>
    private void DisplayErrorList(List<Exception> exceptionData)
    {
        _exceptionData = exceptionData;
        // ApplicationIdle lets pending data updates finish before the error list is shown.
        this._mainWindowDialog.ApplicationDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(DisplayErrorList));
        // Invoke blocks until the display has run, so the transfer is reported as stopped only
        // after the list is shown.
        OnStopTransfer(this, EventArgs.Empty);
    }

    /// <summary>
    /// Event handler for CanConnector.OnFirmwareError
    /// </summary>
    /// <param name="errorMessage">Firmware error message</param>
    private void OnConnectFirmwareError(string errorMessage)
    {
        // Without an application dispatcher the firmware error is dropped without any message.
        if (Application.Current.Dispatcher != null)
        {
            Application.Current.Dispatcher.Invoke(() =>
                                                      {
                                                          // The warning comes first; after that the firmware
                                                          // updater is offered.
                                                          EconEnvironment.EconMessage(MessageType.WARNING, errorMessage);
                                                          // Reboot needed (we try to update the actual application part)
                                                          if (DisplayFirmwareUpdater())
                                                          {
                                                              // This notice is shown only when
                                                              // DisplayFirmwareUpdater returns true.
                                                              EconEnvironment.EconMessage(
                                                                  MessageType.INFO,
                                                                  "The connection to the device is terminated. Please restart the device!");
                                                          }
                                                      });
        }
    }

    /// <summary>
    /// Event handler for CanConnector.OnError
    /// </summary>
    /// <param name="aerrormessage">Error message</param>
    private void OnConnectingError(string aerrormessage)
    {
        // All connection flags are reset on the UI dispatcher at idle priority, so bindings update
        // after pending work has finished.
        this._mainWindowDialog.ApplicationDispatcher.Invoke(
            DispatcherPriority.ApplicationIdle,
            new Action(
                () =>
                    {
                        _connected = false;

                        GetDataContext.ApplicationFunctionParams.IsCanConnected = false;
                        // A CAN error leaves Bluetooth marked as connected if the Bluetooth proxy
                        // still reports an active connection.
                        GetDataContext.ApplicationFunctionParams.IsBthConnected = _bthProxy?.Interface.IsConnectedTo() == true;
                        GetDataContext.ApplicationFunctionParams.IsRemoteConnected = false;
                        GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = true;
                        // Connect buttons are enabled again: CAN always, Bluetooth only when a
                        // radio is present, remote only when the remote access check passes.
                        GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = BluetoothAvailable();
                        GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = CheckRemoteAccessValidity();
                        GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;

                        // The application functions are recalculated from the cleared _connected
                        // flag.
                        EnableApplicationFunctions();
                    }));
    }

    /// <summary>
    /// Cleared alle Present-Pfade und setzt die Applikation in den Ursprungszustand zurück.
    /// </summary>
    private void SetStateToDisconnected()
    {
        // Every connection and data flag is cleared before the function states are recalculated.
        _connected = false;
        _dataLoaded = false;
        _canConnected = false;
        _bthConnected = false;
        _remoteConnected = false;

        Clear();

        // With all flags false, this disables every connection- or data-dependent function and
        // sets the title to offline.
        EnableApplicationFunctions();
    }

    /// <summary>
    /// Show connect state
    /// </summary>
    /// <param name="aConnectState">CAN connect state</param>
    private void ShowConnectState(ConnectState aConnectState)
    {
        // The progress is the position of the state in the enum. For example, with six states,
        // value 3 gives 100*3/5 = 60 percent. The cast to byte assumes values numbered from zero.
        int arrayLen = Enum.GetValues(typeof(ConnectState)).Length;
        byte currentValue = (byte)aConnectState;
        int percentage = (100 * currentValue) / (arrayLen - 1);
        GetDataContext.ApplicationFunctionParams.ProgressState = percentage;
        // The state's enum name is shown as the progress text.
        GetDataContext.ApplicationFunctionParams.ProcessLoadInfo = Enum.GetName(typeof(ConnectState), aConnectState);

        // The last state gives 100 and resets the bar to zero, as does None; the text stays set.
        if (percentage == 100 || aConnectState == ConnectState.None)
        {
            GetDataContext.ApplicationFunctionParams.ProgressState = 0;
        }
    }

    /// <summary>
    /// Display Upload Progress
    /// </summary>
    /// <param name="text"></param>
    /// <param name="percent"></param>
    private void ShowUploadProgress(string text, int percent)
    {
        GetDataContext.ApplicationFunctionParams.ProcessLoadInfo = text;
        GetDataContext.ApplicationFunctionParams.ProgressState = percent;
    }

    /// <summary>
    /// Eventhandler zum Zugriff auf die DeviceConnector.OnFirmwareData Events.
    /// </summary>
    /// <param name="sender">Absender des Events.</param>
    /// <param name="data">Firmwaredaten.</param>
    private async void GetFirmwareData(object sender, FirmwareData data)
    {
        // Data arriving after every connection has been dropped is ignored.
        if (!_canConnected && !_remoteConnected && !_bthConnected)
        {
            return; // already disconnected
        }

        // The container name must be set before CurrentXpaContainerItemData runs, so the new item
        // belongs to the online-system file.
        _isOnlineSystem = true;

        // hole daten aus container system
        XpaDataContainerBase.ActiveContainerName = EconEnvironment.ONLINESYSTEMFILE;
        _headerInfo = CreateXpaHeader();
        _version = EconEnvironment.GetVersionsInfo;
        var containerItem = CurrentXpaContainerItemData(data);
        containerItem.Identifier = EconEnvironment.ONLINESYSTEMFILE;
        // The item is added to the shared container, which ExecuteFirmwareUpdate,
        // ExecutePresetsUpdate and HasDevice search by the active name.
        _xpaDataContainer.Add(containerItem);

        if (_mainWindowDialog != null && _mainWindowDialog.CurrentWindow != null && _mainWindowDialog.CurrentWindow.Dispatcher != null)
        {
            // The UI fields are assigned at DataBind priority. Awaiting the operation means the
            // flags below are set only after the menus have been created.
            await _mainWindowDialog.CurrentWindow.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                        {
                            _modelRoot = data.Modelroot;
                            _monitorRoot = data.Monitorroot;
                            _menuTreeData = data.LoadedMenuLevels;
                            _monitorTreeData = data.LoadedMonitorLevels;
                            _systemFunctionData = data.SystemFunctions;
                            _mioConfig = data.MioConfig;
                            _batteryStatistics = data.BatteryStatistics;
                            _availableLanguages = data.AvailableLanguages;
                            _defaultParamFilePath = data.DefaultParamsPath;
                            _photoAlbumPath = data.PhotoAlbumPath;

                            if(GetDataContext != null && GetDataContext.ApplicationFunctionParams != null)
                            {
                                GetDataContext.ApplicationFunctionParams.XPAFileInfo = string.Empty;
                                // A baud rate of zero or less is shown as "-" instead of a number.
                                string bitrate = data.BaudRate > 0 ? data.BaudRate.ToString() : "-";
                                GetDataContext.ApplicationFunctionParams.BitrateText = AppResources.Txt_Bitrate + ": " + bitrate + " kbit/s";
                            }

                            if (data.LoadedMenuLevels != null) // Can be the case when logged in to test bench
                            {
                                // A copy of the level dictionary is handed to the menu provider,
                                // so later changes to the firmware data's dictionary do not alter
                                // it.
                                MenuDataProvider.SetMenuData = new Dictionary<uint, List<X1MenuNode>>(data.LoadedMenuLevels);
                            }

                            _isPatchMode = false;

                            // Patch mode is cleared before the menus are built for the online
                            // file.
                            MenuItemsCreate();
                        }),
                DispatcherPriority.DataBind);
        }

        // Choose display of file on connection (online file)
        GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;
        // Each connect button stays enabled only for the transport that is in use, so that button
        // now acts as disconnect, matching the tooltips set below.
        GetDataContext.ApplicationFunctionParams.IsCanConnected = _canConnected;
        GetDataContext.ApplicationFunctionParams.IsBthConnected = _bthConnected;
        GetDataContext.ApplicationFunctionParams.IsRemoteConnected = _remoteConnected;
        GetDataContext.ApplicationFunctionParams.SetCANConnectEnabled = _canConnected;
        GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled = _bthConnected;
        GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = _remoteConnected;
        if (_menuItemPresenter != null)
        {
            // System functions are disabled exactly when the Bluetooth connect button is enabled,
            // which means a Bluetooth connection.
            _menuItemPresenter.DisableSystemFunction = GetDataContext.ApplicationFunctionParams.SetBthConnectEnabled;
        }

        GetDataContext.ApplicationFunctionParams.XPAFileLoaded = false;
        GetDataContext.ApplicationFunctionParams.ConnectBthTooltip = AppResources.Msg_DisConnect_info;
        GetDataContext.ApplicationFunctionParams.ConnectCanTooltip = AppResources.Msg_DisConnect_info;

        // The online file is added as a tab before the application functions are recalculated.
        AddXpaTabSheet(EconEnvironment.ONLINESYSTEMFILE, false, true);

        GetDataContext.ApplicationFunctionParams.DisplayOnline = true;

        EnableApplicationFunctions();

        // Check for updates
        if (!_remoteConnected && ApplicationStettingsProvider.ApplicationSettings.EnableTargetUpdateCheck && FeatureEnabledService.Instance[FeatureType.EcnwTargetUpdate])
        {
            // Update checks are skipped on remote connections and run only when both the setting
            // and the feature flag allow them.
            CheckForUpdates();
        }


        string connectorName = string.Empty;
        // When several flags are set, CAN takes precedence over Bluetooth, and Bluetooth over
        // remote.
        if (_canConnected)
        {
            connectorName = "CAN";
        }
        else if(_bthConnected)
        {
            connectorName = "Bluetooth";
        }
        else if (_remoteConnected)
        {
            connectorName = "Remote";

            string dirName = string.Empty;
            // For example, a photo album path C:\x\Album gives "\Album", because Remove keeps the
            // text from the last backslash onward, including the backslash. A path without a
            // backslash gives an empty name.
            var index = _photoAlbumPath.LastIndexOf(@"\", StringComparison.Ordinal);
            if (index != -1)
            {
                dirName = _photoAlbumPath.Remove(0, index);
            }

            // The hex formatting yields the eight-digit uppercase text 8FA00001, so the second
            // name is "8FA00001.bin".
            _remoteProxy.Interface.SetSpecialFileNames(dirName, 0x8FA00001u.ToString("X") + ".bin");
        }

        // Displays the online file as the File to be loaded in Connect-Log.
        EconEnvironment.EconMessage(MessageType.TRACE, "Connected with " + connectorName + " to logical master Serial No.: " + _netTopoDevs[1].HwVersion.SerialNumber + " MainApplicationSwVersion: " + _netTopoDevs[1].MainApplicationSwVersion.GetShortVersionString());

        // The consistency check uses OEM-level metadata whatever the local access level is, so it
        // covers the widest set of parameters collected here.
        var model = GetMetaData(EAccessLevel.OEM);

        // The GUIDs of every parameter in every menu node are gathered and de-duplicated before
        // the model check.
        List<uint> parameterIds = new List<uint>();

        if (model != null)
        {
            foreach (var menuModelNode in model)
            {
                parameterIds.AddRange(menuModelNode.GetAllParameters().Select(parameter => parameter.Guid));
            }
        }

        List<string> errors;
        // Inconsistencies are only written to the trace log; the connection continues either way.
        if ((null != _modelRoot) && (false == _modelRoot.IsConsistent(out errors, parameterIds.Distinct().ToList())))
        {
            EconEnvironment.EconMessage(MessageType.TRACE, "Configuration of connected X1 system is NOT consistent! Deviations: ");
            if (errors != null)
            {
                foreach (string error in errors)
                {
                    EconEnvironment.EconMessage(MessageType.TRACE, error);
                }
            }
        }
    }

    /// <summary>
    /// Handles checks for updated ist data when connected
    /// </summary>
    private void CheckForUpdates()
    {
        // The presets check runs before the firmware check, and both may open their updater
        // dialogs.
        ExecutePresetsUpdate();
        ExecuteFirmwareUpdate();
    }

    /// <summary>
    /// Displays the Firmware Updater on systems that are too old
    /// </summary>
    private void ExecuteFirmwareUpdate()
    {
        // When the container is null or has no active item, nothing happens, but the local version
        // is still read.
        var containerItem = _xpaDataContainer?.Search(XpaDataContainerBase.ActiveContainerName);
        Version localXfpVersion = MetaFileReader.ReadLocalXfpVersion();
        if (containerItem != null)
        {
            var systemXfwList = containerItem.SystemXfwList;
            // A system without an XFW list is treated as having a default Version for the
            // comparison.
            Version systemXfpVersion = systemXfwList != null
                                           ? new Version {
                                               Major = systemXfwList.xfpVersion.major,
                                               Minor = systemXfwList.xfpVersion.minor,
                                               Release = systemXfwList.xfpVersion.release
                                           } : new Version();

            EconLogger.Log.Info($"XfwList local cached version: {localXfpVersion} - XfwList version on system: {systemXfpVersion}");
            // Both versions are logged before the comparison, so a decision not to update can
            // still be traced.
            if (Version.IsVersionNewer(systemXfpVersion, localXfpVersion))
            {
                // The updater is invoked synchronously on the window's dispatcher; if there is no
                // window or dispatcher, nothing is shown.
                this._mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(DisplayFirmwareUpdater);
            }
        }
    }

    /// <summary>
    /// Displays the Seat Presets Updater on systems that do not have the latest seat presets
    /// </summary>
    private void ExecutePresetsUpdate()
    {
        var containerItem = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
        // Only the major part of the locally cached presets version is compared with the system's
        // update number.
        var localRelease = MetaFileReader.ReadLocalSeatPresetsVersion().Major;
        EconLogger.Log.Info($"Seat presets local cached version: {localRelease} - Seat presets version on system: {containerItem.SeatPresetUpdateNr}");

        // The second device list entry supplies the minimum tool version. Without it, no preset
        // update is offered.
        var supportedVersion = containerItem.DeviceList[1].MainApplicationToolSupportMinVersion;
        if (supportedVersion != null)
        {
            if (supportedVersion.DorriFen_Major < 1 || supportedVersion.DorriFen_Major == 1 && supportedVersion.DorriFen_Minor < 92 && localRelease >= 30)
            {
                EconLogger.Log.Info($"Seat presets local cached version {localRelease} is too new and not compatible with this system");
                return;
            }

            // For example, a local release of 31 against a system number of 29 opens the updater,
            // while equal numbers do not.
            if (localRelease > containerItem.SeatPresetUpdateNr)
            {
                this._mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(DisplaySeatPresetsUpdater);
            }
        }
    }

    /// <summary>
    /// Check if device is on system
    /// </summary>
    /// <param name="guid">GUID of device</param>
    /// <returns>True if device is on system, otherwise false</returns>
    private bool HasDevice(Guids guid)
    {
        var hasDevice = false;
        // Returns false when there is no active container item or it has no device list.
        if (_xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName)?.DeviceList != null)
        {
            hasDevice = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName).DeviceList.HasDevice(guid);
        }

        return hasDevice;
    }

    /// <summary>
    /// Manage Enable or Disenable of Application Function
    /// </summary>
    private void EnableApplicationFunctions()
    {
        // function - show/ hide for menu element's
        GetDataContext.ApplicationFunctionParams.DeleteCacheEnabled = !_connected;
        GetDataContext.ApplicationFunctionParams.ApplicationSettingEnabled = !_dataLoaded;
        // The access level can be changed only with a device connection or loaded data, and only
        // when the cloud access-level visibility is not zero.
        GetDataContext.ApplicationFunctionParams.SetAccessLevelEnabled = (_connected || _dataLoaded) && GetDataContext.ApplicationFunctionParams.EE_AL_CLOUD_Visibility != 0;
        GetDataContext.ApplicationFunctionParams.SetParameterEnabled = _connected || _dataLoaded;
        GetDataContext.ApplicationFunctionParams.SetClockEnabled = _connected;
        GetDataContext.ApplicationFunctionParams.DataLoaded = _dataLoaded;

        bool connectToLogicSupported;
        // Without network topology data, SystemConfigEnabled keeps whatever value it had before.
        if (_netTopoDevs != null)
        {
            var logicalMaster = _netTopoDevs.GetLogicalMaster();
            // The logical master supports this when its main application version is 1.73 or higher
            // within major 1, or any version with a higher major. For example, 1.72 fails and 2.0
            // passes. A missing master or version yields false.
            if ((logicalMaster?.MainApplicationSwVersion?.Major == 1 && logicalMaster.MainApplicationSwVersion.Minor >= 73 && logicalMaster != null) || (logicalMaster?.MainApplicationSwVersion?.Major > 1 && logicalMaster != null))
            {
                connectToLogicSupported = true;
            }
            else
            {
                connectToLogicSupported = false;
            }

            // The version gate applies only to Bluetooth connections; other connections enable
            // system configuration whenever connected.
            if (GetDataContext.ApplicationFunctionParams.IsBthConnected)
            {
                GetDataContext.ApplicationFunctionParams.SystemConfigEnabled = connectToLogicSupported && _connected;
            }
            else
            {
                GetDataContext.ApplicationFunctionParams.SystemConfigEnabled = _connected;
            }
        }

        GetDataContext.SearchDataContext.IsEnabled = _connected || _dataLoaded;
        GetDataContext.ApplicationFunctionParams.IsConnected = _connected;
        GetDataContext.ApplicationFunctionParams.SetDisconnectEnabled = _connected;
        GetDataContext.ApplicationFunctionParams.SetBatteryStatisticsEnabled = _connected || _dataLoaded;
        // Monitoring needs loaded data, and then either a live online connection or monitor tree
        // data from a file.
        GetDataContext.ApplicationFunctionParams.SetMonitoringEnabled = _dataLoaded && ((_connected && _isOnlineSystem) || _monitorTreeData != null);
        GetDataContext.ApplicationFunctionParams.SetMioSupportEnabled = _dataLoaded;
        GetDataContext.ApplicationFunctionParams.SetDeviceListEnabled = _connected || _dataLoaded;
        GetDataContext.ApplicationFunctionParams.SetLoadEnabled = _dataLoaded;
        GetDataContext.ApplicationFunctionParams.SetSaveEnabled = _dataLoaded;
        // The patch button is hidden while already in patch mode or when the setting disables
        // patch mode.
        GetDataContext.ApplicationFunctionParams.SetPatchEnabled = _dataLoaded && !_isPatchMode && ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode;
        // Default parameters are available only for a local connection, not a remote one.
        GetDataContext.ApplicationFunctionParams.SetDefaultParam = _connected && !_remoteConnected;
        // The photo album manager and infrared settings are disabled if any of the five listed
        // device types is present in the active container.
        GetDataContext.ApplicationFunctionParams.PhotoAlbumManagerEnabled = _connected && _isOnlineSystem && !HasDevice(Guids.GUID_FATIGUE_CAM_TARGET) &&
                                                                            !HasDevice(Guids.GUID_FATIGUE_CAM_IR_SENSOR) && !HasDevice(Guids.GUID_INSTRUMENT_CLUSTER) &&
                                                                            !HasDevice(Guids.GUID_INSTRUMENT_CLUSTER_DISPLAY) && !HasDevice(Guids.GUID_CAN2FMS_GATEWAY_RECEIVER);

        GetDataContext.ApplicationFunctionParams.SetInfraredEnabled = _dataLoaded && _isOnlineSystem && !HasDevice(Guids.GUID_FATIGUE_CAM_TARGET) &&
                                                                            !HasDevice(Guids.GUID_FATIGUE_CAM_IR_SENSOR) && !HasDevice(Guids.GUID_INSTRUMENT_CLUSTER) &&
                                                                            !HasDevice(Guids.GUID_INSTRUMENT_CLUSTER_DISPLAY) && !HasDevice(Guids.GUID_CAN2FMS_GATEWAY_RECEIVER);
        // Firmware update requires a live online connection and is blocked over remote access.
        GetDataContext.ApplicationFunctionParams.SetFirmwareUpdateEnabled = _connected && _isOnlineSystem && !_remoteConnected;
        GetDataContext.ApplicationFunctionParams.UndoEnable = _connected || _dataLoaded;
        GetDataContext.ApplicationFunctionParams.LocalAccessLevel = ApplicationStettingsProvider.ApplicationSettings.AccessLevel;
        GetDataContext.ApplicationFunctionParams.RemoteConnectEnabled = CheckRemoteAccessValidity();

        bool remoteDisplaySupported = false;
        // The check reads the second topology entry, so fewer than two entries means no remote
        // display.
        if (_netTopoDevs != null && _netTopoDevs.Count >= 2)
        {
            // Within major version 1, minor 50 or higher is enough. A higher major version also
            // requires that none of the three listed device types is present.
            if ((_netTopoDevs[1].MainApplicationSwVersion.Major == 1 && _netTopoDevs[1].MainApplicationSwVersion.Minor >= 50)
                || (_netTopoDevs[1].MainApplicationSwVersion.Major > 1 && !HasDevice(Guids.GUID_INSTRUMENT_CLUSTER) && !HasDevice(Guids.GUID_INSTRUMENT_CLUSTER_DISPLAY) && !HasDevice(Guids.GUID_CAN2FMS_GATEWAY_RECEIVER)))
            {
                remoteDisplaySupported = true;
            }
        }

        // Both operands are bool, so the non-short-circuit & gives the same result as &&.
        GetDataContext.ApplicationFunctionParams.SetRemoteDisplayEnabled = _isOnlineSystem & remoteDisplaySupported;
        // Chat depends on the remote flag in the data context, not on the _remoteConnected field.
        GetDataContext.ApplicationFunctionParams.SetChatViewEnabled = _connected && GetDataContext.ApplicationFunctionParams.IsRemoteConnected;
        GetDataContext.ApplicationFunctionParams.SetAccessLogEnabled = _connected && _isOnlineSystem;
        GetDataContext.ApplicationFunctionParams.Title = _connected ? AppResources.Txt_Online : AppResources.Txt_Offline;
    }

    /// <summary>
    /// Checks if bluetooth is available on this system
    /// </summary>
    /// <returns>True if bluetooth is available, otherwise false</returns>
    private bool BluetoothAvailable()
    {
        try
        {
            // The radio lookup runs once; its result, true or false, is cached in _bluetoothIsHere
            // for later calls.
            if (_bluetoothIsHere == null)
            {
                _bluetoothIsHere = InTheHand.Net.Bluetooth.BluetoothRadio.PrimaryRadio != null;
            }
        }
        catch (System.Exception e)
        {
            EconLogger.Log.Error(e);
            _bluetoothIsHere = false;
        }

        // Comparing with true turns the nullable cache into a plain bool.
        return _bluetoothIsHere == true;
    }
} // end of MainWindowPresenter
} // end of namespace DORRIFEN.Logic
