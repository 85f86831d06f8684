/*
 * Runs the main window's connection lifecycle and keeps the shared UI flags in
 * CommandParam.ApplicationFunctionParams in step with it. OpenCanSession builds a connector,
 * attaches its handlers and connects. The connector's events then drive GetFirmwareData on
 * success, OnConnectingError or OnConnectFirmwareError on failure, and ShowConnectState or
 * ShowUploadProgress for progress. GetFirmwareData registers the "OnlineSystem.XPA" container,
 * loads the trees on the UI thread and may start an update check. The fields _connected,
 * _dataLoaded, _canConnected, _bthConnected and RemoteConnected are shared state, and
 * EnableApplicationFunctions derives the menu and toolbar enable flags from them, so it runs after
 * they change. The rest handles the remote chat window, XPA file dialogs, the photo album and
 * battery statistics views, and the programmer access state colour.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Core.Logic.ProgrammerAccess;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.DataTypes.Enums;
using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Extensions.Composite;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.Connector;
using DORRIFEN.ViewModels.PhotoAlbum;
using DORRIFEN.Views;
using DORRIFEN.Data;
using DORRIFEN.Models;
using DORRIFEN.Utilities;
using Jalvetia.Econ.Branding;
using System.Windows.Documents;
using Prism.Commands;



namespace DORRIFEN.ViewModels.Main
{
    public partial class MainWindowViewModel : DisposableBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Displays or hides the chat window.
        /// </summary>
        /// <param name="newChat">If true new a tab item will be displayed and selected.</param>
        private void DisplayChatWindow(bool newChat = false)
        {
            // The dialog is created once and then kept, so its handlers are attached only on the
            // first call. Later calls only toggle visibility: a visible dialog is hidden and a
            // hidden one is shown.
            if (_chatDialog == null)
            {
                // Media file support is read from the remote proxy at creation time only, so it
                // reflects the remote side as it was when the chat window was first opened.
                _chatDialog = new ChatDialog
                {
                    Owner = _mainWindowDialog.CurrentWindow,
                    SupportMediaFiles = _remoteProxy.Interface.IsMediaFileSupported(),
                };
                _chatDialog.ChatMessageSend += ChatMessageSend;
                _chatDialog.MediaFileSend += MediaFileSend;
                // Progress reported through _chatDialogProgress is routed back to the dialog's
                // Progress property. MediaFileSend passes this same delegate to the remote proxy.
                _chatDialogProgress += ChatDialogProgress;
            }
            if (_chatDialog.IsVisible)
            {
                _chatDialog.Hide();
            }
            else
            {
                _chatDialog.Show();
                // Only when newChat is true is the chat tab brought to the front. A plain toggle
                // keeps whichever tab was selected last.
                if (newChat)
                {
                    _chatDialog.TabControl.SelectedItem = _chatDialog.TabItemChat;
                }
            }
        }

        /// <summary>
        /// Forwards an upload progress value, as reported by the remote send, to the chat dialog.
        /// </summary>
        private void ChatDialogProgress(object sender, int e)
        {
            _chatDialog.Progress = e;
        }

        private void ChatMessageSend(object sender, string e)
        {
            // The null-conditional leaves a message unsent, without error, when there is no remote
            // proxy.
            _remoteProxy?.Interface.SendChatMessage(e);
        }

        private void MediaFileSend(object sender, Jalvetia.Econ.Core.Comm.RemoteAccess.FileData e)
        {
            // Sends the file name and bytes together, and passes the progress delegate so the
            // dialog's progress display follows the transfer.
            _remoteProxy?.Interface.SendMediaFile(e.fileName, e.data, _chatDialogProgress);
        }

        private void ChatMessageReceived(object sender, string e)
        {
            // The dialog is shown when it doesn't exist yet or is hidden. Because
            // DisplayChatWindow toggles, calling it on a visible dialog would hide it, which the
            // else branch avoids.
            if (_chatDialog == null || (_chatDialog != null && _chatDialog.IsVisible == false))
            {
                // Dispatcher.Invoke runs the window work synchronously on the UI thread, so the
                // dialog exists by the time the message is handed over below.
                Application.Current.Dispatcher?.Invoke(new Action(() =>
                {
                    DisplayChatWindow(true);
                }));
            }
            else if (_chatDialog.IsVisible == true)
            {
                // For an already visible dialog, only the chat tab is selected, so an incoming
                // message is not hidden behind another tab.
                Application.Current.Dispatcher?.Invoke(() => _chatDialog.TabControl.SelectedItem = _chatDialog.TabItemChat);
            }

            // The null-conditional covers the case where no dispatcher was available and the
            // dialog was therefore never created.
            _chatDialog?.ChatMessageReceived(e);
        }

        private void MediaFileReceived(object sender, Jalvetia.Econ.Core.Comm.RemoteAccess.FileData data)
        {
            // Same show-or-select logic as ChatMessageReceived, applied to an incoming media file
            // before it is passed to the dialog.
            if (_chatDialog == null || (_chatDialog != null && _chatDialog.IsVisible == false))
            {
                Application.Current.Dispatcher?.Invoke(new Action(() =>
                {
                    DisplayChatWindow(true);
                }));
            }
            else if (_chatDialog.IsVisible == true)
            {
                Application.Current.Dispatcher?.Invoke(() => _chatDialog.TabControl.SelectedItem = _chatDialog.TabItemChat);
            }

            _chatDialog?.MediaFileReceived(data);
        }

        /// <summary>
        /// Each call creates a new connector. Its AuthenticationProvider is published right away,
        /// before connecting, so it is available while the session is being opened.
        /// </summary>
        private bool OpenCanSession(bool resetConnector = true)
        {
            CanConnector connector = new(_mainWindowDialog.ApplicationDispatcher, CurrentEventAggregator, _cloudServiceProvider, _caching, _notificationDialogService);
            AuthenticationProvider = connector.AuthenticationProvider;

            // PatchingDisabled is static on DeviceConnectorBase, so clearing it affects every
            // connector. With resetConnector false, a value set earlier is kept.
            if (resetConnector)
            {
                DeviceConnectorBase.PatchingDisabled = false;
            }

            connector.OnFirmwareData += (object sender, FirmwareData data) =>
            {
                GetFirmwareData(sender, data);
            };
            // The connector disposes itself once its connection process reports done. The instance
            // created here is not disposed by this method.
            connector.ConnectionProcessDone += (object sender, EventArgs data) =>
            {
                (sender as CanConnector)?.Dispose();
            };
            connector.OnConnectState += ShowConnectState;
            connector.OnUploadProgress += ShowUploadProgress;
            connector.OnError += OnConnectingError;
            connector.OnFirmwareError += OnConnectFirmwareError;
            connector.OnGetExceptionHandlerData += GetErrorList;
            connector.OnCanOpenSession += GetSessionData;

            // The handlers are attached before Connect so no early event is lost. The session is
            // opened to the logical master, node 2.
            return connector.Connect(2);
        }

        /// <summary>
        /// Stores the exception list and copies it onto the active container only when that
        /// container is the online system.
        /// </summary>
        private void DisplayErrorList(List<jalvetia.ex1.logicalMaster.errorHandling.Exception> exceptionData)
        {
            _exceptionData = exceptionData;
            XpaContainerItem foundXpaContainerItem = XpaDataContainerBase.Current();
            if (foundXpaContainerItem != null && foundXpaContainerItem.Identifier.Equals("OnlineSystem.XPA"))
            {
                foundXpaContainerItem.ExceptionData = exceptionData.ToList();
            }

            // Wait for pending data updated finished
            _mainWindowDialog.ApplicationDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(DisplayErrorList));

            // Re-enables general functions and the main menu, the same as the end of an image
            // transfer.
            OnStopTransfer(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checks if the firmware is unknown. Shows the firmware updater if necessary.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        private void OnConnectFirmwareError(string errorMessage)
        {
            // All steps run on the UI thread and in this order: message, recovery flag, container
            // registration, updater, then disconnect.
            Application.Current.Dispatcher?.Invoke(new Action(() =>
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Txt_ErrorConnectionTryUpdateFirmware);
                // The recovery mode flag is set before the updater is shown, so the updater can
                // see that a firmware recovery is in progress.
                AppFunctionParams.Instance.FirmwareRecoveryMode = FirmwareRecoveryStateEnum.FirmwareRecoveryInProgress;

                // Add 'OnlineSystem.XPA' to be able to update the application firmware.
                XpaContainerItem foundXpaContainerItem = new()
                {
                    Identifier = "OnlineSystem.XPA",
                    DeviceList = new List<Jalvetia.Econ.Core.DataModel.X1TopoDevice>(_netTopoDevs.Count),
                };

                // The container's device list is a new list holding the current _netTopoDevs
                // entries. It is sized to their count, so clearing the list afterwards leaves the
                // container's copy intact.
                foreach (var item in _netTopoDevs)
                {
                    foundXpaContainerItem.DeviceList.Add(item);
                }

                _xpaDataContainer.Add(foundXpaContainerItem);

                // Display firmware updater and tries to update the firmware again.
                DisplayFirmwareUpdater();
                // Passes false to DoDisconnect, the same argument used when a programmer version
                // check fails during an online session.
                DoDisconnect(false);
            }));
        }

        /// <summary>
        /// Checks and logs connection errors.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        private void OnConnectingError(string errorMessage)
        {
            // The reset waits for ApplicationIdle, so it runs after other queued UI work. The
            // Bluetooth flag is recomputed from the live proxy rather than simply cleared, so a
            // Bluetooth link that is still up stays reported.
            _mainWindowDialog?.ApplicationDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                _connected = false;
                CommandParam.ApplicationFunctionParams.IsCanConnected = false;
                CommandParam.ApplicationFunctionParams.IsBthConnected = _bthProxy != null && _bthProxy.Interface.IsConnectedTo();
                CommandParam.ApplicationFunctionParams.IsRemoteConnected = false;
                RefreshConnectFeatures(true);
                CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
                // Runs after _connected is cleared, so the enable flags are derived from the
                // disconnected state.
                EnableApplicationFunctions();
            }));
        }

        /// <summary>
        /// Clears every connection flag and data flag before Clear and EnableApplicationFunctions,
        /// because EnableApplicationFunctions reads these flags to decide what to enable.
        /// </summary>
        private void SetStateToDisconnected()
        {
            _connected = false;
            _dataLoaded = false;
            _canConnected = false;
            _bthConnected = false;
            RemoteConnected = false;
            Clear();
            EnableApplicationFunctions();
        }

        /// <summary>
        /// Shows the state of the connection.
        /// </summary>
        /// <param name="aConnectState">State of a connect.</param>
        private void ShowConnectState(ConnectState aConnectState)
        {
            // The enum's ordinal is mapped linearly onto 0 to 100 with integer division. For
            // example, with 5 enum members, a state of value 2 gives 100 * 2 / 4 = 50.
            var numOfStates = Enum.GetValues(typeof(ConnectState)).Length;
            // The cast to byte assumes the state's numeric value fits in 0 to 255.
            byte val = (byte)aConnectState;
            var percentComplete = 100 * val / (numOfStates - 1);
            CommandParam.ApplicationFunctionParams.ProgressState = percentComplete;
            CommandParam.ApplicationFunctionParams.ProcessLoadInfo = Enum.GetName(typeof(ConnectState), aConnectState);
            // A finished connect sequence or a disconnect resets the bar to 0 so a completed run does not
            // leave it full.
            if ((percentComplete == 100) || (aConnectState == ConnectState.Disconnected))
            {
                CommandParam.ApplicationFunctionParams.ProgressState = 0;
            }
        }

        /// <summary>
        /// Connector upload progress passes its text and percentage straight through to the status
        /// bar without scaling.
        /// </summary>
        private void ShowUploadProgress(string text, int percent)
        {
            CommandParam.ApplicationFunctionParams.ProcessLoadInfo = text;
            CommandParam.ApplicationFunctionParams.ProgressState = percent;
        }

        /// <summary>
        /// Starts the process for the firmware data and loads / uploads the modeltree and monitortree as desired.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="data">The data.</param>
        private async void GetFirmwareData(object sender, FirmwareData data)
        {
            // Every path through this method treats the session as online: the online container
            // name becomes the active one before the container is built.
            _isOnlineSystem = true;
            XpaDataContainerBase.ActiveContainerName = "OnlineSystem.XPA";

            _version = EconEnvironment.GetVersionsInfo;
            // Whatever container CurrentXpaContainerItemData returns is renamed to the online
            // identifier before it is added, so it is found under that name afterwards.
            XpaContainerItem foundXpaContainerItem = CurrentXpaContainerItemData(data);
            foundXpaContainerItem.Identifier = "OnlineSystem.XPA";
            _xpaDataContainer.Add(foundXpaContainerItem);
            CommandParam.ApplicationFunctionParams.BrandingInfo = FillBrandingInfo();

            if (_mainWindowDialog != null)
            {
                if (_mainWindowDialog.CurrentWindow != null)
                {
                    if (_mainWindowDialog.CurrentWindow.Dispatcher != null)
                    {
                        // The tree and settings data is assigned on the window's dispatcher at
                        // DataBind priority. Awaiting the operation means the flag updates below
                        // run only after this block has finished. If the window or its dispatcher
                        // is missing, this block is skipped entirely and the trees are not loaded.
                        await _mainWindowDialog.CurrentWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _modelRoot = data.Modelroot;
                            MonitorRoot = data.Monitorroot;
                            _menuTreeData = data.LoadedMenuLevels;
                            MonitorTree = data.LoadedMonitorLevels;
                            _systemFunctionData = data.SystemFunctions;
                            _mioConfig = data.MioConfig;
                            BatteryStatistics = data.BatteryStatistics;
                            _defaultParamFilePath = data.DefaultParamsPath;
                            _photoAlbumPath = data.PhotoAlbumPath;

                            if (CommandParam?.ApplicationFunctionParams != null)
                            {
                                CommandParam.ApplicationFunctionParams.XPAFileInfo = string.Empty;
                                // A baud rate of zero or less is shown as "-". For example, 500
                                // gives "500 kbit/s" after the localized bitrate label.
                                string bitrate = data.BaudRate > 0 ? data.BaudRate.ToString() : "-";
                                CommandParam.ApplicationFunctionParams.BitrateText = $"{AppResources.Txt_Bitrate}: {bitrate} kbit/s";
                            }

                            if (data.LoadedMenuLevels != null)
                            {
                                // The menu provider receives a new dictionary copied from the
                                // loaded levels, so later changes to the provider's dictionary do
                                // not alter data.LoadedMenuLevels.
                                MenuDataProvider.SetMenuData =
                                    new Dictionary<uint, List<X1MenuNode>>(data
                                        .LoadedMenuLevels);
                            }

                            // Clears patch mode before the parameter settings view is shown, so
                            // the settings open in normal mode for the new session.
                            _isPatchMode = false;
                            DisplayParameterSettings();
                        }), DispatcherPriority.DataBind);
                    }
                }
            }

            CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
            // The three connection flags and the three toolbar connect buttons are set from the
            // same fields. After connecting, only the button of the active link stays enabled, so
            // it can be used to disconnect.
            CommandParam.ApplicationFunctionParams.IsCanConnected = _canConnected;
            CommandParam.ApplicationFunctionParams.IsBthConnected = _bthConnected;
            CommandParam.ApplicationFunctionParams.IsRemoteConnected = RemoteConnected;
            _toolBarViewModel.IsCanConnectEnabled = _canConnected;
            _toolBarViewModel.IsBluetoothConnectEnabled = _bthConnected;
            _toolBarViewModel.IsRemoteConnectEnabled = RemoteConnected;
            CommandParam.ApplicationFunctionParams.XPAFileLoaded = false;
            CommandParam.ApplicationFunctionParams.ConnectBthTooltip = AppResources.Msg_DisConnect_info;
            CommandParam.ApplicationFunctionParams.ConnectCanTooltip = AppResources.Msg_DisConnect_info;
            // The online tab is added before EnableApplicationFunctions, because
            // SystemConfigEnabled depends on IsOnlineSystemTab for the active container.
            AddXpaTabSheet("OnlineSystem.XPA", false, true);
            CommandParam.ApplicationFunctionParams.DisplayOnline = true;
            EnableApplicationFunctions();

            // The update check runs only when enabled in settings, at access level service or higher,
            // and never over a remote session.
            if (ApplicationStettingsProvider.ApplicationSettings.EnableTargetUpdateCheck &&
                _brandAccessLevelService.CurrentAccessLevel >= EAccessLevel.EE_AL_SERVICE && !RemoteConnected)
            {
                CheckForUpdates();
            }

            string connType = string.Empty;
            if (_canConnected)
            {
                connType = "CAN";
            }
            else if (_bthConnected)
            {
                connType = "Bluetooth";
            }
            else if (RemoteConnected)
            {
                connType = "Remote";
                string patchDirectory = string.Empty;
                // Keeps the last path segment together with its leading backslash. For example,
                // "C:\data\Album" gives "\Album". With no backslash at all, patchDirectory stays
                // empty.
                int patchDirIndex = _photoAlbumPath.LastIndexOf("\\", StringComparison.Ordinal);
                if (patchDirIndex != -1)
                {
                    patchDirectory = _photoAlbumPath.Remove(0, patchDirIndex);
                }

                // The second special file name is a fixed numeric constant formatted as uppercase
                // hexadecimal, with ".bin" appended.
                _remoteProxy.Interface.SetSpecialFileNames(patchDirectory, 2409627649.ToString("X") + ".bin");
            }

            // Serial number and software version are read from the second entry of _netTopoDevs,
            // which this code expects to be present once firmware data has arrived.
            EconLogger.Log.Trace("Connected with " + string.Format("{0} to logical master Serial No.: {1} ", connType, _netTopoDevs[1].HwVersion.SerialNumber) + "MainApplicationSwVersion: " + _netTopoDevs[1].MainApplicationSwVersion.GetShortVersionString());
            if (_modelRoot != null)
            {
                // A consistency check on the model tree only writes trace lines: each reported
                // deviation is logged, and the connection continues either way.
                bool result = _modelRoot.IsConsistent(out var deviations);

                if (!result)
                {
                    EconLogger.Log.Trace("Configuration of connected X1 system is NOT consistent! Deviations: ");

                    if (deviations != null)
                    {
                        foreach (string offset in deviations)
                        {
                            EconLogger.Log.Trace(offset);
                        }
                    }
                }
            }

            // The clock sync check is the last step, after the UI has been enabled and the
            // connection has been logged.
            CheckSystemClockSync();
        }

        /// <summary>
        /// Builds three lines: brand id, date as day/month/year, and dongle serial. A missing brand
        /// leaves the values blank, and a service that can't be resolved gives an empty string.
        /// </summary>
        private static string FillBrandingInfo()
        {
            IBrandAccessLevelService brandAccessLevelService = App.ResolveInstance<IBrandAccessLevelService>();
            if (brandAccessLevelService is not null)
            {
                return
                    $"{AppResources.BrandingInfoBrandId}: {brandAccessLevelService.CurrentBrand?.Id}" + System.Environment.NewLine +
                    $"{AppResources.BrandingInfoDatum}: {brandAccessLevelService.CurrentBrand?.Day}/{brandAccessLevelService.CurrentBrand?.Month}/{brandAccessLevelService.CurrentBrand?.Year}" + System.Environment.NewLine +
                    $"{AppResources.BrandingInfoDongleId}: {brandAccessLevelService.CurrentBrand?.BrandingSerial}";
            }

            return string.Empty;
        }

        private void CheckForUpdates()
        {
            // Looks up the active container, which GetFirmwareData has just set to the online
            // system. The log lines below read its fields directly.
            XpaContainerItem systemContainer = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

            // Check if seat preset download is available
            uint seatPresetFileVersion = MetaFileReader.ReadLocalSeatPresetsVersion().Major;
            EconLogger.Log.Trace($"Seat Presets Local Version: {seatPresetFileVersion}, Seat Presets System Version: {systemContainer.SeatPresetUpdateNr}");

            // Check if menu XFW download is available
            var xfpFileVersion = MetaFileReader.ReadLocalXfpVersion();
            // Without a system XFW list, a default Version is compared instead. Whether that
            // counts as newer is decided by IsVersionNewer.
            DORRIFEN.Utilities.Version systemVersion = systemContainer.SystemXfwList is not null ? new DORRIFEN.Utilities.Version()
            {
                Major = systemContainer.SystemXfwList.xfpVersion.major,
                Minor = systemContainer.SystemXfwList.xfpVersion.minor,
                Release = systemContainer.SystemXfwList.xfpVersion.release,
            } : new DORRIFEN.Utilities.Version() { };
            EconLogger.Log.Trace($"XfwList Local Version: {xfpFileVersion}, XfwList System Version: {systemVersion}");

            // Because && binds tighter than ||, the dialog appears when the system XFW version is
            // newer than the local one, or when the local seat preset major version exceeds the
            // system's update number and the current process allows seat preset updates. For
            // example, local 4 against system 3 qualifies only with that permission.
            if (DORRIFEN.Utilities.Version.IsVersionNewer(systemVersion, xfpFileVersion) ||
                seatPresetFileVersion > systemContainer.SeatPresetUpdateNr && App.ResolveInstance<IBrandAccessLevelService>().CurrentProcess.IsSeatPresetUpdateEnabled())
            {
                // The dialog is shown synchronously on the main window's dispatcher, so this
                // method waits until it is closed.
                _mainWindowDialog.CurrentWindow.Dispatcher.Invoke(_notificationDialogService.ShowWebUpdateDialog);
            }
        }

        /// <summary>
        /// Returns false when there is no active container or when it has no device list. Otherwise
        /// it asks the active container's device list.
        /// </summary>
        private bool HasDevice(Jalvetia.Drarodex.Output.Guids guid)
        {
            bool retval = false;
            if (_xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName)?.DeviceList != null)
            {
                retval = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName).DeviceList
                    .HasDevice(guid);
            }

            return retval;
        }

        private void EnableApplicationFunctions()
        {
            // Menu tree, access level, undo and search are available with either a live connection
            // or loaded file data. The clock and disconnect are available only with a live
            // connection.
            this._toolBarViewModel.IsMenuTreeEnabled = (_connected || _dataLoaded);
            // Deleting the cache is allowed only while offline, and application settings only
            // while no data is loaded.
            CommandParam.ApplicationFunctionParams.DeleteCacheEnabled = !_connected;
            CommandParam.ApplicationFunctionParams.ApplicationSettingEnabled = !_dataLoaded;
            CommandParam.ApplicationFunctionParams.SetAccessLevelEnabled = _connected || _dataLoaded;
            CommandParam.ApplicationFunctionParams.SetClockEnabled = _connected;
            CommandParam.ApplicationFunctionParams.DataLoaded = _dataLoaded;

            if (_netTopoDevs != null)
            {
                Jalvetia.Econ.Core.DataModel.X1NetTopoDevice logMaster = _netTopoDevs.GetLogicalMaster();
                // Over Bluetooth, system configuration needs logical master software newer than
                // 1.73. For example, 1.74 and 2.0 pass, while 1.73 and 0.99 fail. A missing
                // logical master or version fails the check.
                bool xpaVersionCheck =
                    logMaster?.MainApplicationSwVersion != null && (logMaster != null && logMaster.MainApplicationSwVersion.Major == 1 && logMaster != null &&
                                                                    logMaster.MainApplicationSwVersion.Minor > 73 ||
                                                                    logMaster != null && logMaster.MainApplicationSwVersion.Major > 1);

                if (CommandParam.ApplicationFunctionParams.IsBthConnected)
                {
                    CommandParam.ApplicationFunctionParams.SystemConfigEnabled = xpaVersionCheck && _connected && IsOnlineSystemTab(XpaDataContainerBase.ActiveContainerName);
                }
                else
                {
                    // Over CAN or remote, no version check applies. When _netTopoDevs is null,
                    // SystemConfigEnabled keeps its previous value.
                    CommandParam.ApplicationFunctionParams.SystemConfigEnabled = _connected && IsOnlineSystemTab(XpaDataContainerBase.ActiveContainerName);
                }
            }

            this._searchPanelViewModel.IsEnabled = (_connected || _dataLoaded);

            CommandParam.ApplicationFunctionParams.IsConnected = _connected;
            CommandParam.ApplicationFunctionParams.SetDisconnectEnabled = _connected;

            CommandParam.ApplicationFunctionParams.SetLoadEnabled = _dataLoaded;
            CommandParam.ApplicationFunctionParams.SetSaveEnabled = _dataLoaded;
            // Default parameters can be set only on a live connection that is not a remote
            // session.
            CommandParam.ApplicationFunctionParams.SetDefaultParam = _connected && !RemoteConnected;
            CommandParam.ApplicationFunctionParams.UndoEnable = _connected || _dataLoaded;
            CommandParam.ApplicationFunctionParams.LocalAccessLevel = _brandAccessLevelService.CurrentAccessLevel;
            CommandParam.ApplicationFunctionParams.Title = _connected ? AppResources.Txt_Online : AppResources.Txt_Offline;
            // Remote connect availability comes from its own validity check rather than from the
            // connection flags.
            this._toolBarViewModel.IsRemoteConnectEnabled = CheckRemoteAccessValidity();
        }

        /// <summary>
        /// Programmers the version is valid.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        /// <returns></returns>
        public virtual bool ProgrammerVersionIsValid(IEnumerable<Jalvetia.Econ.Core.DataModel.X1TopoDevice> devices, bool isOnline)
        {
            // Any device list with fewer than two entries is reported as invalid without any
            // message.
            if (devices != null && devices.Count() > 1)
            {
                Jalvetia.Econ.Core.DataModel.X1TopoDevice logMaster = devices.ToList().GetLogicalMaster();
                // A minimum version of 0.0 or 257.257 is treated as not set: a warning is shown
                // and the version is accepted.
                if (logMaster?.MainApplicationToolSupportMinVersion != null &&
                    (logMaster.MainApplicationToolSupportMinVersion.DorriFen_Major == 0 &&
                     logMaster.MainApplicationToolSupportMinVersion.DorriFen_Minor == 0 ||
                     logMaster.MainApplicationToolSupportMinVersion.DorriFen_Major == 257 &&
                     logMaster.MainApplicationToolSupportMinVersion.DorriFen_Minor == 257))
                {
                    EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Msg_Missing_minimum);
                    return true;
                }

                // The programmer is valid when its major version exceeds the required major, or
                // the majors match and its minor is at least the required minor. For example,
                // requirement 3.5 with programmer 3.6 passes, while with programmer 3.4 it fails.
                if (logMaster?.MainApplicationToolSupportMinVersion != null && (logMaster.MainApplicationToolSupportMinVersion.DorriFen_Major <
                    EconEnvironment.GetProgrammerMajorVersion ||
                    (logMaster.MainApplicationToolSupportMinVersion.DorriFen_Major ==
                     EconEnvironment.GetProgrammerMajorVersion) &&
                    (logMaster.MainApplicationToolSupportMinVersion.DorriFen_Minor <=
                     EconEnvironment.GetProgrammerMinorVersion)))
                {
                    return true;
                }

                // A logical master without a minimum version, or no logical master at all, also
                // gives a warning and is accepted.
                if (logMaster?.MainApplicationToolSupportMinVersion == null)
                {
                    EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Msg_Missing_minimum);
                    return true;
                }

                // A failed check during an online session disconnects before the error is shown.
                // For offline data, only the error appears.
                if (isOnline)
                {
                    DoDisconnect(false);
                }

                ShowProgrammerVersionError(AppResources.Invalid_ProgrammerVersion, logMaster.MainApplicationToolSupportMinVersion.DorriFen_Major,
                    logMaster.MainApplicationToolSupportMinVersion.DorriFen_Minor, EconEnvironment.GetProgrammerMajorVersion,
                    EconEnvironment.GetProgrammerMinorVersion);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Shows the programmer version error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version.</param>
        /// <param name="actualMajorVersion">Major version.</param>
        /// <param name="actualMinorVersion">Minor version.</param>
        public void ShowProgrammerVersionError(string message, int majorVersion, int minorVersion, int actualMajorVersion,
            int actualMinorVersion)
        {
            // The message is a format string: the first placeholder receives the required version
            // and the second the programmer's own version, both as "major.minor".
            string localMessage = string.Format(message, $"{majorVersion}.{minorVersion}", $"{actualMajorVersion}.{actualMinorVersion}");
            EconEnvironment.EconMessage(NotificationType.Error, localMessage);
        }

        private void CloseConnection(string message)
        {
            // The disconnect is queued at ApplicationIdle and waited for. _bluetoothIsHere is
            // cleared afterwards, once the disconnect has run.
            _mainWindowDialog.ApplicationDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                DoDisconnect();
            }));

            _bluetoothIsHere = null;
        }

        private void ShowProgrammerState(StateInfo stateInfo)
        {
            // With neither a live connection nor Bluetooth, any state other than Unknown or
            // DisconnectRequest forces a disconnect, and the state is not displayed.
            if (!_connected && !_bthConnected && !new[] { State.Unknown, State.DisconnectRequest }.Contains(stateInfo.TriggeredState))
            {
                DoDisconnect();
                return;
            }

            foreach (Jalvetia.Econ.Core.DataModel.X1NetTopoDevice item in _netTopoDevs)
            {
                // DisconnectRequest returns every node to Operational. Every other state marks the
                // nodes PreOperational.
                item.NodeState = (stateInfo.TriggeredState == State.DisconnectRequest ? NodeState.Operational : NodeState.PreOperational);
            }

            CommandParam.ApplicationFunctionParams.ProgrammerStateInfo = stateInfo;
            CommandParam.ApplicationFunctionParams.ProgrammerAccessStateColor = SetProgrammerAccessStateColor(stateInfo);

            // A lost connection disconnects automatically only for CAN sessions. For Bluetooth,
            // the state is shown but the session is kept.
            if (stateInfo.TriggeredState == State.ConnectionLost && _canConnected)
            {
                DoDisconnect();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Functions the activated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="isRunning"></param>
        public void FunctionActivated(object sender, bool isRunning)
        {
            CommandParam.ApplicationFunctionParams.FunctionIsRunning = isRunning;
        }

        /// <summary>
        /// Parameters the has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void ParameterHasChanged(object sender, EventArgs e)
        {
            if (_xpaDataContainer != null)
            {
                XpaContainerItem foundXpaContainerItem = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
                if (foundXpaContainerItem != null)
                {
                    // The sender carries the changed flag as a boxed bool. Any other sender type
                    // throws InvalidCastException. The same flag drives the tab's status
                    // indicator.
                    foundXpaContainerItem.HasChanged = (bool)sender;

                    UpdateXpaTabItemStatusIndicator(foundXpaContainerItem.Identifier, (bool)sender);
                }
            }
        }

        private FileData GetFileName()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = AppResources.Xpa_Load,
                DefaultExt = ".xpa",
                Filter = AppResources.Xpa_FileFilter,
            };
            // A cancelled dialog returns false, and the null case is treated the same way. Either
            // way the result is marked Aborted, and the file name is still copied.
            bool? result = dlg.ShowDialog();

            FileData fileData = new()
            {
                Aborted = !result.HasValue || !result.Value,
                FileName = dlg.FileName,
            };

            return fileData;
        }

        /// <summary>
        /// The supplied name pre-fills the save dialog. The outcome is reported the same way as in
        /// GetFileName.
        /// </summary>
        private FileData SetFileName(string filename)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog
            {
                Title = AppResources.Xpa_Export,
                FileName = filename,
                DefaultExt = ".xpa",
                Filter = AppResources.Xpa_FileFilter,
            };

            bool? result = dlg.ShowDialog();
            FileData fileData = new()
            {
                Aborted = !result.HasValue || !result.Value,
                FileName = dlg.FileName,
            };

            return fileData;
        }

        private void DoClockSetting()
        {
            _notificationDialogService.ShowSystemClockDialog();
        }

        private void DoXpaLanguages()
        {
            // The enum names are shown without their "EE_LANGUAGE_" prefix.
            var languages = Enum.GetNames(typeof(ELanguage)).Select(name => name.Replace("EE_LANGUAGE_", string.Empty));
            XpaLanguageSettingsDialog dialog = new XpaLanguageSettingsDialog(languages);
            dialog.Owner = _mainWindowDialog.CurrentWindow;
            dialog.ShowDialog();
        }

        private SolidColorBrush SetProgrammerAccessStateColor(StateInfo aStateInfo)
        {
            // Maps each programmer state to a status colour. DisconnectRequest and all unlisted
            // states share DarkGray.
            switch (aStateInfo.TriggeredState)
            {
                case State.WaitingForReportingResult:
                    return Brushes.Chocolate;
                case State.Error:
                    return Brushes.Crimson;
                case State.DisconnectRequest:
                    return Brushes.DarkGray;
                case State.Connected:
                    return Brushes.Green;
                case State.DataReady:
                    return Brushes.Goldenrod;
                case State.ErrorWhileUploadSetting:
                    return Brushes.LightCoral;
                default:
                    return Brushes.DarkGray;
            }
        }

        /// <summary>
        /// Checks the application parameter.
        /// </summary>
        private async void CheckApplicationParameter()
        {
            // Index 0 is skipped because GetCommandLineArgs puts the executable path first. Each
            // remaining argument containing ".XPA" in any letter case is opened in turn, one after
            // another, because each open is awaited.
            string[] cmdl = Environment.GetCommandLineArgs();
            if (cmdl.Length > 1)
            {
                int i = 1;
                while (i < cmdl.Length)
                {
                    if (cmdl[i].ToUpper().Contains(".XPA"))
                    {
                        await OpenXpaFile(cmdl[i]);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Returns true whenever the request and the read of the response finish without throwing,
        /// because ReadToEnd returns a string. Any exception is logged and gives false.
        /// </summary>
        protected virtual bool CheckWebIsAvailable()
        {
            WebRequest request = WebRequest.Create("http://www.google.com");

            try
            {
                string response;
                using (StreamReader sr = new (((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                {
                    response = sr.ReadToEnd();
                }

                return response != null;
            }
            catch (System.Exception ex)
            {
                EconLogger.Log.Error(ex);
            }

            return false;
        }

        private void DisplayWebUpdater()
        {
            _lastMenuScreen = MainWindowCommandType.WebUpdate;
            CompositeService.ShowAsFullscreen<WebUpdateView>("FullscreenRegion");
        }

        private void DisplayPhotoAlbumManager()
        {
            // A second call while the manager is active does nothing, so the view is not cleared
            // and rebuilt.
            if (CommandParam.ApplicationFunctionParams.PhotoAlbumManagerActivated)
            {
                return;
            }

            _lastMenuScreen = MainWindowCommandType.PhotoAlbumManager;
            Clear();
            DisableAllTopButtons();
            CommandParam.ApplicationFunctionParams.PhotoAlbumManagerActivated = true;

            // The view is created once and cached in _componentContainerList. The transfer and
            // progress handlers are attached only on that first creation, so they are never
            // attached twice.
            ComponentContainer container = _componentContainerList.Find(container => container.Control is PhotoAlbumManagerView);
            if (container == null)
            {
                DisplayInMainDetailSector(App.ResolveInstance<PhotoAlbumManagerView>());
                // Only a view that actually became the displayed detail element is cached and
                // wired.
                if (_displayedDetailViewElement is PhotoAlbumManagerView)
                {
                    container = new ComponentContainer { Control = _displayedDetailViewElement };
                    _componentContainerList.Add(container);
                    ((_displayedDetailViewElement as PhotoAlbumManagerView).DataContext as PhotoAlbumManagerViewModel).Model.OnTransferProgress += OnTransferProgress;
                    ((_displayedDetailViewElement as PhotoAlbumManagerView).DataContext as PhotoAlbumManagerViewModel).Model.OnStartImageTransfer += OnStartTransfer;
                    ((_displayedDetailViewElement as PhotoAlbumManagerView).DataContext as PhotoAlbumManagerViewModel).Model.OnStopImageTransfer += OnStopTransfer;
                    ((_displayedDetailViewElement as PhotoAlbumManagerView).DataContext as PhotoAlbumManagerViewModel).Model.OnProgressInfo += DisplayProgressInfo;
                }
            }
            else
            {
                DisplayInMainDetailSector(container.Control);
            }
        }

        private void DisplayProgressInfo(string progressInfo)
        {
            CommandParam.ApplicationFunctionParams.ProcessLoadInfo = progressInfo;
        }

        /// <summary>
        /// During an image transfer, general functions and the main menu are locked. OnStopTransfer
        /// unlocks them again.
        /// </summary>
        private void OnStartTransfer(object sender, EventArgs e)
        {
            CommandParam.ApplicationFunctionParams.GeneralFunctionsAvailable = false;
            CommandParam.ApplicationFunctionParams.MainMenuEnabled = false;
        }

        private void OnStopTransfer(object sender, EventArgs e)
        {
            CommandParam.ApplicationFunctionParams.GeneralFunctionsAvailable = true;
            CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
        }

        private void OnTransferProgress(int progress)
        {
            // InvokeAsync queues the progress update without blocking the reporting thread.
            _mainWindowDialog.ApplicationDispatcher.InvokeAsync(() =>
            {
                CommandParam.ApplicationFunctionParams.ProgressState = progress;
            });
        }

        /// <summary>
        /// Unlike the photo album manager, this view is resolved and shown on every call, without a
        /// re-entry guard.
        /// </summary>
        private void DisplayBatteryStatistics()
        {
            _lastMenuScreen = MainWindowCommandType.BatteryStatistics;
            Clear();
            DisableAllTopButtons();
            CommandParam.ApplicationFunctionParams.BatteryStatisticsActivated = true;
            DisplayInMainDetailSector(App.ResolveInstance<BatteryStatisticsView>());
        }

        #endregion Methods
    }
}
