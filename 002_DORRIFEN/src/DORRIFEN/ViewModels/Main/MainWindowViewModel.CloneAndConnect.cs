/*
 * Binds a loaded XPA container into the main window's shared state, clones parameter data from the
 * active XPA file onto a connected system, and handles connecting and disconnecting.
 * XpaDataBinding copies the container's model, monitor, menu and device data into view model
 * fields and builds the file info text. DoClone, when connected, binds the active file with it,
 * then matches the active file's menu tree against the container named OnlineSystem.XPA and hands
 * the matching parameters to a ParameterCloneHandler. XpaClone and XPAFullClone wrap DoClone and
 * call DoDisconnect after a successful clone. DoDisconnect, serialized by DisconnectLock, ends any
 * remote session, tears down handlers and windows and resets command flags. DoConnect starts a
 * CAN, Bluetooth or remote connection and publishes ConnectedEvent on success.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Core.Logic.ProgrammerAccess;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using jalvetia.x1menutree.v00;
using DORRIFEN.Models.ParameterSettings;
using Prism.Events;
using Prism.Services.Dialogs;
using DORRIFEN.Extensions;
using DORRIFEN.Extensions.Events;
using DORRIFEN.Views.Main;
using DORRIFEN.ViewModels.Main;
using Jalvetia.Econ.Core.Utilities;
using DORRIFEN.Logic;
using DORRIFEN.Models;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using DORRIFEN.Data;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.DataTypes.Enums.Dialogs;

#endregion

namespace DORRIFEN.ViewModels.Main
{
    /// <summary>The main window view model class</summary>
    public partial class MainWindowViewModel : DisposableBaseViewModel
    {
        /// <summary>
        /// Order matters here: the string parameters are snapshotted first and written back into
        /// the new _modelRoot near the end, after all handlers and fields have been switched to
        /// this container.
        /// </summary>
        private void XpaDataBinding(XpaContainerItem xpaContainerItem, string identifier)
        {
            // Patch mode applies only when no online system is active and the container carries
            // patch parameter values; an offline file without patch data yields false.
            _isPatchMode = !_isOnlineSystem && xpaContainerItem.PatchParameterValueData != null;
            xpaContainerItem.FilePreloadContentContainer.SetToPreloadContentProvider();

            // The snapshot holds copies of the string values as they are before the parameter
            // handlers are initialized below.
            List<StringParameter> clonedStringParameter = CloneStringParameter(xpaContainerItem);

            CommandParam.ApplicationFunctionParams.BrandingInfo = FillBrandingInfo();

            // Load xpa parameter values
            ParameterValueHandler.InitParameterValues(xpaContainerItem.Modelroot,
                xpaContainerItem.ParameterValueData);
            // The value data is also stored on the handler after the initialization from the model
            // root.
            ParameterValueHandler.ParameterValueData = xpaContainerItem.ParameterValueData;

            ParameterValueHandler.InitPatchParameters(
                xpaContainerItem.Modelroot, xpaContainerItem.PatchParameterValueData);

            MonitorValueHandler.InitMonitorValues(xpaContainerItem.Monitorroot, xpaContainerItem.MonitorValueData);
            _modelRoot = xpaContainerItem.Modelroot;
            MonitorRoot = xpaContainerItem.Monitorroot;
            _menuTreeData = xpaContainerItem.MenuTree;
            MonitorTree = xpaContainerItem.MonitorTree;
            _exceptionData = xpaContainerItem.ExceptionData;

            // TopologyDeviceInfo handling

            _netTopoDevs.Clear();

            // The topology list is rebuilt from scratch so devices of a previously bound container
            // do not remain; each X1TopoDevice is wrapped in an X1NetTopoDevice.
            foreach (X1TopoDevice x1TopoDevice in xpaContainerItem.DeviceList)
            {
                X1NetTopoDevice item = new(x1TopoDevice);
                _netTopoDevs.Add(item);
            }

            // Minimum versions are read from the second wrapped device (index 1), so the device
            // list needs at least two entries or indexing throws; the ?. below only covers a null
            // MainApplicationToolSupportMinVersion, in which case the version numbers render as
            // empty text.
            X1MinVersionInfo minVersionInfo = _netTopoDevs[1].MainApplicationToolSupportMinVersion;
            // The visibility handler gets a new list with each wrapper cast back to X1TopoDevice.
            ParameterVisibilityHandler.DeviceData = _netTopoDevs.Select(x1NetTopodevice => (X1TopoDevice)x1NetTopodevice).ToList();

            // Brand ids 0 and 9 get an additional HHP minimum version line; every other brand gets
            // the same text without it.
            if (_brandAccessLevelService.CurrentBrand.Id == 0u 
                || _brandAccessLevelService.CurrentBrand.Id == 9u)
            {
                // Lines are file name, one minimum version per tool as major.minor, and the
                // programmer type name with major.minor.release; Enum.GetName returns null for a
                // value outside ProgrammerType, which leaves the name blank.
                CommandParam.ApplicationFunctionParams.XPAFileInfo = AppResources.Txt_File + ": " + identifier + Environment.NewLine +
                                                                                "ECON-W " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.DorriFen_Major + "." + minVersionInfo?.DorriFen_Minor + Environment.NewLine +
                                                                                "ECON-i " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.Econi_Major + "." + minVersionInfo?.Econi_Minor + Environment.NewLine +
                                                                                "ECON-A " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.EconA_Major + "." + minVersionInfo?.EconA_Minor + Environment.NewLine +
                                                                                "HHP " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.Hhp1313_Major + "." + minVersionInfo?.Hhp1313_Minor + Environment.NewLine +
                                                                                $"{AppResources.Txt_ProgrammerDevice}: {Enum.GetName(typeof(ProgrammerType), xpaContainerItem.XpaHeaderData.Programmertype)} " +
                                                                                $"{xpaContainerItem.XpaHeaderData.Major}.{xpaContainerItem.XpaHeaderData.Minor}.{xpaContainerItem.XpaHeaderData.Release}";
            }
            else
            {
                CommandParam.ApplicationFunctionParams.XPAFileInfo = AppResources.Txt_File + ": " + identifier + Environment.NewLine +
                                                                                "ECON-W " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.DorriFen_Major + "." + minVersionInfo?.DorriFen_Minor + Environment.NewLine +
                                                                                "ECON-i " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.Econi_Major + "." + minVersionInfo?.Econi_Minor + Environment.NewLine +
                                                                                "ECON-A " + AppResources.Txt_Minimum_Version + ": " + minVersionInfo?.EconA_Major + "." + minVersionInfo?.EconA_Minor + Environment.NewLine +
                                                                                $"{AppResources.Txt_ProgrammerDevice}: {Enum.GetName(typeof(ProgrammerType), xpaContainerItem.XpaHeaderData.Programmertype)} " +
                                                                                $"{xpaContainerItem.XpaHeaderData.Major}.{xpaContainerItem.XpaHeaderData.Minor}.{xpaContainerItem.XpaHeaderData.Release}";
            }

            _mioConfig = xpaContainerItem.MioConfig;
            BatteryStatistics = xpaContainerItem.BatteryStatistics;
            // The seat configuration data model is built from the same container's meta store and
            // text container.
            xpaContainerItem.SeatConfiguration.InitializeDataModel(xpaContainerItem.MetaStore, xpaContainerItem.TextContainer);
            // XPAFileLoaded is set only after all container data has been bound, just before the
            // string snapshot is restored and application functions are enabled.
            CommandParam.ApplicationFunctionParams.XPAFileLoaded = true;
            ParameterValueHandler.WriteStringParameterValue(_modelRoot, clonedStringParameter);

            EnableApplicationFunctions();
        }

        /// <summary>
        /// Builds new StringParameter objects copying Guid and the actual, connect and pending
        /// write values; StringTypeRef is copied only when not null. Output order follows
        /// StrParameter, and an empty input gives an empty list.
        /// </summary>
        private static List<StringParameter> CloneStringParameter(XpaContainerItem xpaContainerItem)
        {
            List<StringParameter> clonedStringParameter = new();
            foreach (StringParameter stringParam in xpaContainerItem.StrParameter)
            {
                var clonedParam = new StringParameter()
                {
                    Guid = stringParam.Guid,
                    ActualValue = stringParam.ActualValue,
                    ConnectValue = stringParam.ConnectValue,
                    PendingWriteValue = stringParam.PendingWriteValue
                };

                if (stringParam.StringTypeRef is not null)
                {
                    clonedParam.StringTypeRef = stringParam.StringTypeRef;
                }

                clonedStringParameter.Add(clonedParam);
            }

            return clonedStringParameter;
        }

        /// <summary>
        /// Clones at factory access level with accessLevelClone false, which selects the
        /// above-access-level override text. Pending factory defaults are cloned instead and the
        /// flag is cleared, skipping DoClone; a successful clone disconnects, a failed one
        /// re-enables the clone command.
        /// </summary>
        private async Task XPAFullClone()
        {
            AuthenticationProvider.Silent = true;

            if (_factoryDefaultsAvailable)
            {
                CloneFactoryDefaults();
                _factoryDefaultsAvailable = false;
                return;
            }

            if (await DoClone(EAccessLevel.EE_AL_FACTORY, false, false))
            {
                DoDisconnect(false);
            }
            else
            {
                CommandParam.ApplicationFunctionParams.SetCloneEnabled = true;
            }
        }

        /// <summary>Performs the XPA clone</summary>
        private async Task XpaClone()
        {
            // Same flow as XPAFullClone, but with the brand service's current access level and
            // accessLevelClone true.
            AuthenticationProvider.Silent = true;

            if (_factoryDefaultsAvailable)
            {
                CloneFactoryDefaults();
                _factoryDefaultsAvailable = false;
                return;
            }

            if (await DoClone(_brandAccessLevelService.CurrentAccessLevel, true, false))
            {
                DoDisconnect(false);
            }
            else
            {
                CommandParam.ApplicationFunctionParams.SetCloneEnabled = true;
            }
        }

        /// <summary>
        /// Returns true after a patch write finishes or when WriteMetaDataToDevice returns true;
        /// returns false when no file is active, the file fails LoadAndCheckXpaFile or throws, the
        /// system is not connected, the OnlineSystem.XPA or active container is missing, or no menu
        /// tree matches the access level.
        /// </summary>
        private async Task<bool> DoClone(
            EAccessLevel accessLevel,
            bool accessLevelClone,
            bool patchClone,
            bool includeNonClonable = false,
            bool cloneSeat = true,
            bool cloneMio = true)
        {
            var userName = EconEnvironment.GetUserName();

            // An empty ActiveContainerName means no file is active; this is logged and the clone
            // stops before anything else.
            if (XpaDataContainerBase.ActiveContainerName == string.Empty)
            {
                EconLogger.Log.Error(AppResources.Msg_NoOrWrongXpaFileLoaded);
                return false;
            }

            // With unsaved changes the user is asked whether to store them; the callback writes
            // _modelRoot's values into the file only on Yes, and the method goes on in either
            // case.
            if (XpaDataContainerBase.Current().HasChanged)
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_Cloning_Save_Xpa_Parameter,
                    NotificationDialogButton.YesNo, dialogResult =>
                    {
                        if (dialogResult.Result == ButtonResult.Yes)
                        {
                            //store parameter data in xpa file
                            XpaDataContainerBase.Current().SetParameterValues(_modelRoot);
                        }
                    });
            }

            // A handler is created per clone with the current user name, and its errors are routed
            // to XpaError.
            ParameterHandler parameterHandler = new(userName);
            parameterHandler.OnParameterHandlerError += XpaError;

            try
            {
                // Any exception while loading or checking the file is logged and counted as
                // failure rather than propagated.
                bool xpaFileOk = LoadAndCheckXpaFile(XpaDataContainerBase.ActiveContainerName, parameterHandler);
                if (!xpaFileOk)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                return false;
            }

            if (_connected)
            {
                // A fresh container is built from the handler's loaded data and bound, so
                // _modelRoot and the other fields now come from the active file; the identifier is
                // just the file name of the active path.
                XpaContainerItem sourceContainer = DORRIFEN.Logic.XpaDataContainer.CreateDataContainerItem(parameterHandler, EconEnvironment.GetVersionsInfo);
                string activeFile = Path.GetFileName(XpaDataContainerBase.ActiveContainerName);

                XpaDataBinding(sourceContainer, activeFile);

                // The connected system's data is looked up as the container named
                // OnlineSystem.XPA; without it the clone fails.
                XpaContainerItem? onlineSystemContainerItem = _xpaDataContainer.Search("OnlineSystem.XPA");
                var destTextContainer = onlineSystemContainerItem?.TextContainer;

                if (onlineSystemContainerItem == null)
                {
                    return false;
                }

                ParameterValueTree.CreateParamDict(onlineSystemContainerItem.Modelroot);
                // Bit n of the access-level mask selects menu-tree key n; only the first matching
                // tree is taken, so if no key matches the result is null and the clone returns
                // false below.
                var destinationMenuModelNodes = onlineSystemContainerItem.MenuTree.Where(x => (CloneStringTable.AccessLevelMap[(int)accessLevel]
                    & (1 << (int)x.Key)) > 0).Select(x => ParameterValueTree.BuildSubNodesList(x.Value, onlineSystemContainerItem.TextContainer)).FirstOrDefault();
                // The active file is looked up again by its full path to reach its own menu tree
                // and text container.
                XpaContainerItem? activeFileContainerItem = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
                if (activeFileContainerItem == null)
                {
                    return false;
                }

                ParameterValueTree.CreateParamDict(activeFileContainerItem.Modelroot);
                // Same selection for the active file: with a map value of 0b101, trees with keys 0
                // and 2 qualify (1 << 1 = 2 and 0b101 & 2 = 0 skips key 1), and the first one in
                // enumeration order is used.
                var sourceMenuModelNodes = activeFileContainerItem.MenuTree.Where(x => (CloneStringTable.AccessLevelMap[(int)accessLevel]
                    & (1 << (int)x.Key)) > 0).Select(x => ParameterValueTree.BuildSubNodesList(x.Value, activeFileContainerItem.TextContainer)).FirstOrDefault();
                var sourceTextContainer = activeFileContainerItem.TextContainer;
                ParameterValueTree.CreateParamDict(_modelRoot);

                // The clone handler gets the programmer state machine, both model roots, the
                // topology devices and the dialog service; seat and MIO writes are delegated back
                // to this view model through the two callbacks set next.
                ParameterCloneHandler parameterCloneHandler =
                    new(_programmerStateMachineHandler.ProgrammersStateMachine, _modelRoot, onlineSystemContainerItem.Modelroot, _netTopoDevs,
                        _notificationDialogService);

                parameterCloneHandler.WriteSeatParam = WriteClonedSeatParam;
                parameterCloneHandler.WriteMioConfiguration = WriteMioConfig;

                // A patch clone writes only the parameters the source model lists as patch
                // parameters, looked up by Guid, and returns true once the write finishes without
                // looking at the menu trees.
                if (patchClone)
                {
                    var guidList = sourceContainer.Modelroot.GetAllPatchParamsGuids();
                    List<BaseParameter> baseParameterList = new();
                    foreach(var guid in guidList)
                    {
                        baseParameterList.Add(sourceContainer.Modelroot.GetParameterRef(guid) as BaseParameter);
                    }


                    await parameterCloneHandler.DoWritePatchParameters(baseParameterList,
                                                                        includeNonClonable,
                                                                        cloneSeat,
                                                                        cloneMio,
                                                                        _mainWindowDialog as Window);

                    return true;
                }

                // XpaClone passes true and XPAFullClone false, choosing which override text the
                // device write shows.
                string accessLevelInfo = accessLevelClone ? AppResources.Txt_AllowToOverride
                    : AppResources.Txt_AllowToOverride_AboveAccessLevel;

                // Checked only here because the patch path above does not use the menu nodes.
                if (destinationMenuModelNodes == null || sourceMenuModelNodes == null)
                {
                    return false;
                }

                // All parameters under each selected destination node are flattened into one list;
                // the same is done for the source nodes below.
                List<BaseParameter> destinationWriteableParams = new();

                foreach (MenuModelNode modelNode in destinationMenuModelNodes)
                {
                    destinationWriteableParams.AddRange(modelNode.GetAllParameters());
                }

                List<BaseParameter> sourceWriteableParams = new();

                foreach (var menuModelNode in sourceMenuModelNodes)
                {
                    sourceWriteableParams.AddRange(menuModelNode.GetAllParameters());
                }

                var notMatchingParams = new List<BaseParameter>();
                // A destination parameter is kept only if the source has a parameter with the same Guid.
                foreach (var param in destinationWriteableParams)
                {
                    // Example: destination Guids A, B, C against source Guids A, C leaves only B
                    // in notMatchingParams.
                    if (sourceWriteableParams.Any(sParam => sParam.Guid == param.Guid))
                    {
                        continue;
                    }

                    notMatchingParams.Add(param);
                }

                // Each missing parameter is logged to the cloning log and taken out of every
                // destination node, so only parameters present in both files reach the device.
                foreach (var param in notMatchingParams)
                {
                    CloningLogger.AddLogEntry(param, "Not cloned! Missing in Source Xpa file");
                    foreach (var menuModelNode in destinationMenuModelNodes)
                    {
                        menuModelNode.RemoveParameterByGuid(param.Guid); // Removing the not matching param from destination params
                    }
                }

                // The result of the device write becomes the result of the clone.
                return await parameterCloneHandler.WriteMetaDataToDevice(destinationMenuModelNodes, _mainWindowDialog as Window,
                    accessLevelInfo);
            }

            // Reached only when not connected; the active file has been loaded and checked, but
            // nothing is written.
            EconLogger.Log.Error(AppResources.Msg_SystemNotConnectd);
            return false;
        }

        /// <summary>Gets the current menu tree meta</summary>
        /// <returns>Returns a list of MenuModelNodes</returns>
        public List<MenuModelNode> CurrentMenuTreeMeta()
        {
            // Uses the menu tree stored by the last XpaDataBinding together with the current
            // access level.
            return ParameterSettingsModel.GetMetaData(_brandAccessLevelService.CurrentAccessLevel, _menuTreeData);
        }

        /// <summary>Switches to normal mode</summary>
        internal void SwitchToNormalMode()
        {
            EconLogger.Log.Trace("Switch to normal mode");

            if (_programmerStateMachineHandler != null)
            {
                // Only the three host states ask the user; any other state, or a null state
                // machine handler, leaves the programmer as it is.
                var programmerState = _programmerStateMachineHandler.GetActualProgrammerState();
                switch (programmerState)
                {
                    case State.HostModeActive:
                    case State.HostConfigTransActive:
                    case State.HostFunctionModeActive:
                        // btnResult starts at No and is set by the dialog callback; the blocking
                        // normal-mode trigger runs only when that callback has reported Yes by the
                        // time ShowNotificationDialog returns.
                        ButtonResult btnResult = ButtonResult.No;
                        _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_ChangeToNormal, NotificationDialogButton.YesNo,
                            new Action<IDialogResult>(r => { btnResult = r.Result; }));
                        if (btnResult == ButtonResult.Yes)
                        {
                            _programmerStateMachineHandler.CallTriggerNormalModeBlocking();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #region Match handling

        /// <summary>
        /// Runs entirely under DisconnectLock, so concurrent disconnects run one after another.
        /// turnedOff true skips the normal-mode prompt and session end; errors in the session part
        /// and in the teardown block are logged and do not stop the resets that follow.
        /// </summary>
        private void DoDisconnect(bool turnedOff = false)
        {
            lock (DisconnectLock)
            {
                try
                {
                    if (RemoteConnected && !turnedOff)
                    {
                        SwitchToNormalMode();
                    }

                    // The session end entry carries the current remote session id and is sent
                    // synchronously by waiting on Task.Run; the id is cleared afterwards even when
                    // no cloud service exists.
                    if (RemoteConnected && !turnedOff)
                    {
                        // Trigger End of the session here
                        var entry = new ConnectionLogSessionEnd();
                        entry.SessionID = _remoteProxy.Interface.SessionId;
                        entry.ConnectionTermination = "Disconnected by ECON-W user";


                        if (_cloudServiceProvider != null)
                        {
                            Task.Run(async () => await _cloudServiceProvider.EndConnectionLogSessionAsync(entry)).Wait();
                        }

                        _remoteProxy.Interface.SessionId = null;
                    }
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                }

                // These resets run outside the try blocks, so they happen even if ending the
                // session failed.
                _isOnlineSystem = false;
                CommandParam.ApplicationFunctionParams.DisplayOnline = false;
                _programmerStateMachineHandler?.Dispose();
                _programmerStateMachineHandler = null;

                try
                {
                    // Connection cleanup happens before DisconnectedEvent is published, and the
                    // Gobex instance itself is disposed only at the end of this block.
                    GobexHandler.GetInstance()?.CleanupConnection();
                    CurrentEventAggregator?.GetEvent<DisconnectedEvent>().Publish(new DisconnectedEventArgs { ApplicationLevel = true });

                    CommandParam.ApplicationFunctionParams.DeleteCacheEnabled = false;
                    CommandParam.ApplicationFunctionParams.ProgrammerStateInfo = new global::Core.Logic.ProgrammerAccess.StateInfo();
                    SetStateToDisconnected();
                    _modelRoot = null;
                    _systemFunctionData = null;
                    MonitorRoot = null;
                    // Clear runs only when a main window dialog exists.
                    if (_mainWindowDialog != null)
                    {
                        Clear();
                    }

                    AuthenticationProvider?.Dispose();
                    AuthenticationProvider = null;
                    _chatDialog?.Close();
                    _chatDialog = null;

                    CloseRemoteDisplay();
                    CloseMonitoredParameterListWindow();

                    GobexHandler.GetInstance()?.Dispose();
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                }

                _systemClockSettingsViewModel?.StopAutomationTimer(null);

                // Bitrate and ping texts are emptied so no stale link figures stay visible.
                CommandParam.ApplicationFunctionParams.BitrateText = string.Empty;
                CommandParam.ApplicationFunctionParams.RemotePingText = string.Empty;
                CommandParam.ApplicationFunctionParams.RemoteSendBitrateText = string.Empty;
                CommandParam.ApplicationFunctionParams.RemoteReceiveBitrateText = string.Empty;

                // Passes true, the same value DoConnect passes to RefreshConnectFeatures after a
                // failed CAN connect.
                RefreshConnectFeatures(true);

                CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
                CommandParam.ApplicationFunctionParams.IsCanConnected = false;
                CommandParam.ApplicationFunctionParams.IsBthConnected = false;
                CommandParam.ApplicationFunctionParams.IsRemoteConnected = false;
                CommandParam.ApplicationFunctionParams.ConnectBthTooltip = AppResources.Msg_Connect_with_bluetooth;
                CommandParam.ApplicationFunctionParams.ConnectCanTooltip = AppResources.Msg_Connect_with_can;

                SearchTrigger.Reset();

                CommandParam.ApplicationFunctionParams.ProcessLoadInfo = string.Empty;
                CommandParam.ApplicationFunctionParams.ProgrammerAccessStateColor =
                    SetProgrammerAccessStateColor(new global::Core.Logic.ProgrammerAccess.StateInfo { TriggeredState = State.Disconnected });
                CommandParam.ApplicationFunctionParams.SetCloneEnabled = false;

                // Removes the OnlineSystem.XPA tab that DoClone reads the connected system from.
                DeleteXPATab("OnlineSystem.XPA");

                EconLogger.Log.Trace("Disconnected from system");

                // The connection-lost popup only follows a turned-off disconnect and shows once,
                // since the flag is cleared first; DoConnect sets the flag for CAN and Bluetooth
                // but not for remote.
                if (turnedOff && _showDisconnectPopup)
                {
                    _showDisconnectPopup = false;
                    NotificationDialogService.ShowNotificationDialog(NotificationType.Error, AppResources.Msg_ConnectionLost,
                        NotificationDialogButton.Ok);
                }
            }
        }

        /// <summary>
        /// Disables the main menu and clone command and clears undo history, then runs the chosen
        /// connect path as a task. On success each path publishes ConnectedEvent; reading
        /// task.Result in the continuations rethrows if the connect task faulted.
        /// </summary>
        private Task<bool> DoConnect(ConnectingType connectingType, bool resetConnector = true)
        {
            CurrentEventAggregator.PublishCloseFullscreen();

            ParameterUndoHandler.DictionaryClear();
            RefreshConnectFeatures(false);
            CommandParam.ApplicationFunctionParams.MainMenuEnabled = false;
            CommandParam.ApplicationFunctionParams.SetCloneEnabled = false;

            switch (connectingType)
            {
                // Unknown connecting types fall through to the CAN path, which opens the session
                // on a worker thread.
                case ConnectingType.Can:
                default:
                    return Task.Run(() =>
                    {
                        // result true means connected; menu and connect features are re-enabled
                        // only when it is false.
                        var result = OpenCanSession(resetConnector);
                        RefreshConnectFeatures(!result);
                        CommandParam.ApplicationFunctionParams.MainMenuEnabled = !result;
                        return result;
                    })
                        .ContinueWith(task =>
                        {
                            if (!task.Result)
                            {
                                // On CAN failure the Bluetooth connect button follows Bluetooth
                                // availability.
                                _toolBarViewModel.IsBluetoothConnectEnabled = IsBluetoothAvailable;
                            }
                            else
                            {
                                _showDisconnectPopup = true;
                                CurrentEventAggregator.GetEvent<ConnectedEvent>().Publish(new ConnectedEventArgs());
                            }

                            return task.Result;
                        });

                case ConnectingType.Bluetooth:
                    return DislayBluetoothSelector(null, resetConnector).ContinueWith((task) =>
                    {
                        if (task.Result)
                        {
                            _showDisconnectPopup = true;
                            CurrentEventAggregator.GetEvent<ConnectedEvent>().Publish(new ConnectedEventArgs());
                        }

                        return task.Result;
                    });

                case ConnectingType.Remote:
                    return ConnectRemote().ContinueWith((task) =>
                    {
                        if (task.Result)
                        {
                            // Remote connections clear the connection-lost popup flag instead of
                            // setting it.
                            _showDisconnectPopup = false;
                            CurrentEventAggregator.GetEvent<ConnectedEvent>().Publish(new ConnectedEventArgs());
                        }

                        return task.Result;
                    });
            }
        }

        #endregion
    }
}
