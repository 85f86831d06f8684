/*
 * Writes seat configurations to the connected device or into XPA files, saves, saves as and
 * patches XPA files, opens them, and switches the main window between its views. A seat
 * configuration goes either through the programmer state machine to the device
 * (SendSeatConfigToTargetAsync) or into a container item that SaveToXpa writes to disk. Every save
 * path finds its item in _xpaDataContainer by name, mostly the active container name, and ends in
 * SaveToXpa or a direct _xpaDataContainer.Save. The view methods share the
 * ApplicationFunctionParams flags: DisableAllTopButtons clears them, one Display method sets its
 * own flag, and DisplaySelectedControl later reads them to rebuild the current view.
 */
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Extensions.Parameter;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using Jalvetia.Utilities;
using DORRIFEN.Controls;
using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic.CloudService;
using MessageHandler;
using MessageHandler.Interface;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Linq;

#pragma warning disable 660,661

namespace DORRIFEN.Logic
{
    public partial class MainWindowPresenter : IDisposable, IReceiveMessage
    {
        /// <summary>
        /// Sends the given seatconfig to the target currently connected.
        /// </summary>
        /// <param name="seatConfig">The seat configuration.</param>
        /// <param name="aShowMessage">Defines whether a message has to be displayed.</param>
        /// <param name="forceNewFormat">Defines whether the internal conversion to Legacy style shall be omitted.</param>
        /// <returns>
        /// <see>
        ///     <cref>SystemWritingResponse.NoResponse</cref>
        /// </see>
        /// if the backside reports no response;
        /// <see>
        ///     <cref>SystemWritingResponse.OK</cref>
        /// </see>
        /// if the communication was OK;
        /// or <see>
        ///     <cref>SystemWritingResponse.Failed</cref>
        /// </see>
        /// if the communication failed.
        /// </returns>
        private async Task<SystemWritingResponse> SendSeatConfigToTargetAsync(
            prineNia.SeatConfig seatConfig, bool aShowMessage, bool forceNewFormat)
        {
            // These two flags stay set only while the write runs and are reset just before the
            // method returns, on each path that returns normally.
            GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = true;
            GetDataContext.ApplicationFunctionParams.ToolBarEnabled = false;

            // configurable access for DM, HCB or a main application from version 1.74.17 on
            bool configurableRequired = LoMaIsDm() || LoMaIsHcb() ||
                                        IsVersionAtLeast(_netTopoDevs[1].MainApplicationSwVersion, 1, 74, 17);

            SystemWritingResponse result;
            // The device must first enter an access mode that allows writing: configurable mode
            // when the condition above holds, factory mode otherwise. If that state change is
            // refused, nothing is written, no message is shown and the result is Failed.
            if (configurableRequired ? await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.EE_ACCESSMODE_CONFIGURABLE) 
                : await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.EE_ACCESSMODE_FACTORY))
            {
                // Unless forceNewFormat is set, a legacy-style copy is written. Either way the
                // caller's seatConfig object is not the one that is sent.
                var convertedConfig = forceNewFormat ? seatConfig.Clone() : seatConfig.CloneToLegacy();
                var ret = await GobexHandler.GetInstance().DoWriteSeatConfigValueAsync(convertedConfig);

                // Only OK updates the container. NoResponse and Failed both take the error branch
                // below.
                if (ret == SystemWritingResponse.OK)
                {
                    // Update the seat configuration of the active container.
                    var containerItem = _xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName);
                    // The stored configuration is refreshed only after a successful write. If no
                    // active container exists, the write still counts as OK.
                    if (containerItem != null)
                    {
                        containerItem.SeatConfiguration = seatConfig;
                        // The original is kept as a separate clone, so later edits to
                        // SeatConfiguration can be compared against what the device now holds.
                        containerItem.SeatConfigurationOriginal = seatConfig.Clone();
                    }

                    if (aShowMessage)
                    {
                        EconEnvironment.EconMessage(MessageType.Ok, AppResources.Msg_SeatDataWritten);
                    }
                }
                else
                {
                    // The error message is shown even when aShowMessage is false. That flag only
                    // suppresses the success message.
                    EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_SeatDataWriteError);
                }

                result = ret;
            }
            else
            {
                result = SystemWritingResponse.Failed;
            }

            GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = false;
            GetDataContext.ApplicationFunctionParams.ToolBarEnabled = true;
            return result;
        }

        /// <summary>
        /// Compares major, then minor, then build, and stops at the first part that differs.
        /// Example against 1.74.17: 1.75.0 gives true from minor 75 &gt; 74, 1.74.16 gives false
        /// from build 16 &lt; 17, and 2.0.0 gives true from major alone.
        /// </summary>
        private static bool IsVersionAtLeast(X1SwVersionInfo version, uint major, uint minor, uint build)
        {
            if (version.Major != major)
            {
                return version.Major > major;
            }
            if (version.Minor != minor)
            {
                return version.Minor > minor;
            }
            return version.Build >= build;
        }

        /// <summary>
        /// Sends the given seatconfig to the currently connected target or to the XPA normally.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="onlineSystem">Defines whether it is an online system or an offline XPA file.</param>
        /// <param name="forceNewFormat">Defines whether the internal conversion to Legacy style shall be omitted.</param>
        /// <param name="xpaFileName">Name of the XPA file.</param>
        private async Task<bool> SendSeatConfigToTarget(prineNia.SeatConfig config,
            bool onlineSystem, bool forceNewFormat, string xpaFileName)
        {
            // This is null when no open container carries this name, that is, when the file is not
            // loaded in the application.
            var xpaFileData = _xpaDataContainer.Search(xpaFileName);
            // Offline: a file that is not open is loaded, given the new config, saved and removed
            // from the container again, so the file is not left open. An open file is saved under
            // its own name without asking for a new one.
            if (!onlineSystem)
            {
                if (xpaFileData == null)
                {
                    //file was not opened yet. Read data from xpa to store it to registry.
                    var paramHandler = new ParameterHandler(EconEnvironment.GetUserName());
                    // Load errors reported by the handler are routed to XpaError for display.
                    paramHandler.OnParameterHandlerError += XpaError;
                    try
                    {
                        // A file that fails loading or checking aborts the method before any
                        // container item is created.
                        if (!LoadAndCheckXpaFile(xpaFileName, paramHandler))
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex);
                        EconEnvironment.EconMessage(MessageType.Error, ex.ToString());
                        return false;
                    }
                    // A temporary container item is built from the freshly loaded parameters and
                    // receives the new seat configuration. It is added so the save can find it,
                    // then removed again.
                    var containerItem = XpaDataContainer.CreateDataContainerItem(paramHandler, EconEnvironment.GetVersionsInfo);
                    containerItem.SeatConfiguration = config;
                    containerItem.Identifier = xpaFileName;
                    _xpaDataContainer.Add(containerItem);
                    // A failed save is reported inside SaveToXpa by a message only, so the method
                    // still returns true after it.
                    await SaveToXpa(containerItem, xpaFileName);
                    _xpaDataContainer.Remove(xpaFileName);
                }
                else
                {
                    // An already open file is updated in place and saved under the same name,
                    // without asking for a new one.
                    xpaFileData.SeatConfiguration = config;
                    await SaveToXpa(xpaFileData, xpaFileName);
                }
            }
            else
            {
                // The configuration is stored in the container before the connection check, so it
                // stays there even when false is returned because no device is connected.
                xpaFileData.SeatConfiguration = config;
                if (!_connected)
                {
                    return false;
                }
                // The wait dialog is shown non-modally, so it does not block the awaited write. It
                // is hidden once the write returns.
                var dialog = new DORRIFEN.Dialogs.WaitTillBeingSavedDialog
                {
                    Owner = System.Windows.Application.Current.MainWindow
                };
                dialog.Show();
                // aShowMessage is false, so success gives no popup. Errors are still shown by the
                // called method.
                var response = await SendSeatConfigToTargetAsync(config, false, forceNewFormat);
                dialog.Hide();
                return response == SystemWritingResponse.OK;
            }
            return true;
        }

        /// <summary>
        /// Resets every view flag, so the Display method that runs next can set exactly its own
        /// flag. RefreshChangeToNormalEnabled then updates the dependent state.
        /// </summary>
        private void DisableAllTopButtons()
        {
            GetDataContext.ApplicationFunctionParams.ParameterActivated = false;
            GetDataContext.ApplicationFunctionParams.SeatConfigActivated = false;
            GetDataContext.ApplicationFunctionParams.MioEsmActivated = false;
            GetDataContext.ApplicationFunctionParams.PhotoAlbumManagerActivated = false;
            GetDataContext.ApplicationFunctionParams.DeviceListActivated = false;
            GetDataContext.ApplicationFunctionParams.ErrorListActivated = false;
            GetDataContext.ApplicationFunctionParams.FirmwareUpdateActivated = false;
            GetDataContext.ApplicationFunctionParams.CloudOnlineActivated = false;
            GetDataContext.ApplicationFunctionParams.BatteryStatisticsActivated = false;
            GetDataContext.ApplicationFunctionParams.MonitoringActivated = false;
            GetDataContext.ApplicationFunctionParams.InfraredActivated = false;
            GetDataContext.ApplicationFunctionParams.AccessLogActivated = false;
            GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = false;
            GetDataContext.ApplicationFunctionParams.RefreshChangeToNormalEnabled();
        }
        /// <summary>
        /// Re-displays the view whose flag is set, checking the flags in this order. The first flag
        /// that is true wins, and no view is shown when none is set.
        /// </summary>
        private void DisplaySelectedControl()
        {
            if (GetDataContext.ApplicationFunctionParams.ParameterActivated)
            {
                DisplayParameter();
            }
            else if (GetDataContext.ApplicationFunctionParams.SeatConfigActivated)
            {
                DisplaySeatConfig();
            }
            else if (GetDataContext.ApplicationFunctionParams.MioEsmActivated)
            {
                DisplayEsmConfig();
            }
            else if (GetDataContext.ApplicationFunctionParams.PhotoAlbumManagerActivated)
            {
                DisplayPhotoAlbumManager();
            }
            else if (GetDataContext.ApplicationFunctionParams.DeviceListActivated)
            {
                DisplayDeviceList();
            }
            else if (GetDataContext.ApplicationFunctionParams.ErrorListActivated)
            {
                DisplayErrorList();
            }
            else if (GetDataContext.ApplicationFunctionParams.FirmwareUpdateActivated)
            {
                DisplayFirmwareUpdater();
            }
            else if (GetDataContext.ApplicationFunctionParams.CloudOnlineActivated)
            {
                // The cloud online flag leads to the parameter view, not to a view of its own.
                DisplayParameter();
            }
            else if (GetDataContext.ApplicationFunctionParams.BatteryStatisticsActivated)
            {
                DisplayBatteryStatistics();
            }
            else if (GetDataContext.ApplicationFunctionParams.MonitoringActivated)
            {
                // The infrared, access log and default settings flags are only checked inside the
                // monitoring branch, and only when SetMonitoringEnabled is false. When none of
                // them is set, the parameter view is shown.
                if (GetDataContext.ApplicationFunctionParams.SetMonitoringEnabled)
                {
                    DisplayMonitoring();
                }
                else if (GetDataContext.ApplicationFunctionParams.InfraredActivated)
                {
                    DisplayInfrared();
                }
                else if (GetDataContext.ApplicationFunctionParams.AccessLogActivated)
                {
                    DisplayAccessAndChangeLog();
                }
                else if (GetDataContext.ApplicationFunctionParams.DefaultSetsActivated)
                {
                    DisplayDefaultSettings();
                }
                else
                {
                    DisplayParameter();
                }
            }
        }

        private void DisplayMonitoring()
        {
            // Remembers the monitoring view as the last menu screen before the detail area is
            // cleared.
            _lastMenuScreen = MainWindowCommandTyps.Monitor;

            Clear();

            EconLogger.Log.Debug("Display Monitoring");

            //Button States
            DisableAllTopButtons();
            GetDataContext.ApplicationFunctionParams.MonitoringActivated = true;
            GetDataContext.ApplicationFunctionParams.MinMenuPanelWidth = 350;
            SearchTrigger.Reset();
            GetDataContext.SearchDataContext.IsEnabled = true;

            // Monitoring views are cached per container. An existing view for the active container
            // is reused together with its presenter instead of being rebuilt.
            var container =
                _componentContainerList.Find(
                    delegate(ComponentContainer componentContainer)
                    {
                        return componentContainer.Control is MonitorValueOverviewControl &&
                               componentContainer.Identifier == jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName;
                    });
            if (container == null)
            {
                var containerItem = _xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName);
                // The presenter is created and stored even when no monitor data is found below.
                // Its timer is then still started, although nothing is displayed.
                _monitorItemPresenter = new MonitorItemPresenter(_mainWindowDialog.MenuIconViewerHolder,
                    containerItem.Monitorroot, _cloudProvider, _isOnlineSystem);

                // Monitor data is taken for the access level currently set in the application
                // settings.
                var monitorData = GetMonitorData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel);
                // If no monitor data is returned, no container is created and nothing is shown
                // below.
                if (monitorData != null)
                {
                    container = new ComponentContainer
                    {
                        Control = _monitorItemPresenter.GenerateMenuStructure(monitorData),
                        Identifier = jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName,
                        Presenter = _monitorItemPresenter
                    };
                    _componentContainerList.Add(container);
                }
            }
            else
            {
                _monitorItemPresenter = (MonitorItemPresenter) container.Presenter;
            }

            if (_monitorItemPresenter != null)
            {
                // The presenter's dispatcher timer is started each time the view is displayed, for
                // a new presenter and for a cached one.
                _monitorItemPresenter.StartDispatcherTimer();
            }
            if (container != null)
            {
                _mainWindowDialog.DisplayInDetailScreen(container.Control);
            }
        }
        private void DisplayParameter()
        {
            Clear();

            MenuItemsCreate();

            // Cloning is offered only when a device is connected locally, not remotely, and the
            // selected XPA file index is above zero.
            GetDataContext.ApplicationFunctionParams.SetCloneEnabled = _connected && !_remoteConnected &&
                                                                       GetDataContext.ApplicationFunctionParams.
                                                                           SelectedXPAFileIndex > 0;
        }

        /// <summary>
        /// Maps the chosen menu command to an access level. The provider command leaves the current
        /// level unchanged, and any command not listed falls back to end user.
        /// </summary>
        private void SetAccessLevel(MainWindowCommandTyps aCommandType)
        {
            switch (aCommandType)
            {
                case MainWindowCommandTyps.Accesslevel_EE_AL_DEALER:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_LOCAL_SERVICE;
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_DEVELOPER:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_DEVELOPER;
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_FACTORY:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_FACTORY;
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_SUBSIDIARY:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_SUBSIDIARY;
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_OEM:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_OEM;
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_SERVICE:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_SERVICE;
                    break;
                case MainWindowCommandTyps.Accesslevel_EE_AL_PROVIDER:
                    break;
                default:
                    ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_ACCESSLEVEL_END_USER;
                    break;
            }
            EnableApplicationFunctions();
            // MenuTreeData has to be set new
            MenuDataProvider.GetMenuNodes(ApplicationStettingsProvider.ApplicationSettings.AccessLevel);
            // The menu items are rebuilt only when tree data exists and is not empty.
            if (_menuTreeData != null && _menuTreeData.Count > 0)
            {
                MenuItemsCreate();
            }
            if (_menuItemPresenter != null)
            {
                // Both presenters are disposed and the container cache is cleared, so that
                // DisplaySelectedControl below rebuilds the current view for the new level instead
                // of reusing a cached one.
                _menuItemPresenter.Dispose();
                _menuItemPresenter = null;
            }
            if (_monitorItemPresenter != null)
            {
                _monitorItemPresenter.Dispose();
                _monitorItemPresenter = null;
            }
            _componentContainerList.Clear();
            DisplaySelectedControl();
        }

        private async Task AssignToSaveXpaFile()
        {
            // The online system has no file of its own to overwrite, so a plain save of it goes
            // through Save As and asks for a file name.
            if (jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName == EconEnvironment.ONLINESYSTEMFILE)
            {
                await AssignToSaveXpaFileAs();
            }
            else
            {
                // Before saving, each data block is refreshed from the live model tree, with the
                // parameter looked up by the block's Guid. This carries edits made in the user
                // interface into the data that is written.
                var packHandler = _xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName);
                //set values that have changed
                foreach (var blockEnum in packHandler.ParameterValueData.DataBlockEnumContainer)
                {
                    blockEnum.ActualValue =
                        ((EnumParameter)packHandler.Modelroot.GetParameterRef(blockEnum.Guid)).ActualValue;
                }
                foreach (var blockFloat in packHandler.ParameterValueData.DataBlockFloatContainer)
                {
                    blockFloat.ActualValue =
                        ((Float32Parameter)packHandler.Modelroot.GetParameterRef(blockFloat.Guid)).ActualValue;
                }
                foreach (var blockInt32 in packHandler.ParameterValueData.DataBlockInt32Container)
                {
                    blockInt32.ActualValue =
                        ((Int32Parameter)packHandler.Modelroot.GetParameterRef(blockInt32.Guid)).ActualValue;
                }
                foreach (var blockString in packHandler.ParameterValueData.DataBlockStringContainer)
                {
                    // String values are stored as UTF-8 bytes. First throws if no string parameter
                    // carries the block's Guid.
                    blockString.ActualValue = System.Text.Encoding.UTF8.GetBytes(
                        packHandler.Modelroot.GetAllStringParams()
                            .First(parameter => parameter.Guid == blockString.Guid)
                            .ActualValue);
                }
                await SaveToXpa(packHandler, jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName);
            }
        }

        /// <summary>
        /// With checkNewName false, the file is saved under the active container name without a
        /// dialog.
        /// </summary>
        private async Task AssignToSaveXpaFileAs(bool checkNewName = true)
        {
            var packHandler = _xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName);
            var xpaFileName = jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName;
            if (jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName == EconEnvironment.ONLINESYSTEMFILE)
            {
                // When saving the online system, the current exception data is attached to the
                // item so that it ends up in the file.
                packHandler.ExceptionData = _exceptionData;
            }
            if (checkNewName)
            {
                bool aborted;
                xpaFileName = SetXPAFileName(out aborted);
                // If the user cancels the name dialog, the method returns without saving.
                if (aborted)
                {
                    return;
                }
            }
            await SaveToXpa(packHandler, xpaFileName);
        }

        /// <summary>
        /// Opens the file name dialog with the default XPA file name as its suggestion. aAborted
        /// tells the caller whether the user cancelled.
        /// </summary>
        private string SetXPAFileName(out bool aAborted)
        {
            var filename = XpaProvider.GetDefaultFileXPAFileName;
            var dialogInfo = SetFileName(filename);
            aAborted = dialogInfo.Aborted;
            return dialogInfo.FileName;
        }

        public async Task<string> SaveToXpaAs(string path, string filename)
        {
            string fileSaved;
            // A null or empty filename gives a name made of "DefaultConfig_", the current local
            // time as yyyyMMddHHmmss and ".xpa", placed inside path.
            if (string.IsNullOrEmpty(filename))
            {
                fileSaved = Path.Combine(path, string.Format("{0}_{1:yyyyMMddHHmmss}.xpa", "DefaultConfig", DateTime.Now));
            }
            else
            {
                fileSaved = Path.Combine(path, filename);
            }
            // verbose is false, so no language summary is shown, though SaveToXpa still reports
            // the outcome. The returned path is the intended target, even if saving failed.
            await SaveToXpa(_xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName), fileSaved, false);
            return fileSaved;
        }

        /// <summary>
        /// Saves the active container as a patch that holds only the parameters marked for
        /// patching. The dialog's choices are checked before the user is asked for a file name.
        /// </summary>
        private void SaveAsPatch()
        {
            var packHandler = _xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName);
            var xpaFileName = jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName;
            if (jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName == EconEnvironment.ONLINESYSTEMFILE)
            {
                packHandler.ExceptionData = _exceptionData;
            }
            // The patch list is built from the patch parameter Guids of the model tree. The dialog
            // shows it along with metadata for the current access level.
            List<EntityBase> patchList = new List<EntityBase>();
            foreach (var guid in packHandler.Modelroot.GetAllPatchParamsGuids())
            {
                patchList.Add(packHandler.Modelroot.GetParameterRef(guid));
            }
            var dialog = new XpaCreatePatchDialog(patchList, GetMetaData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel))
            {
                Owner = _mainWindowDialog.CurrentWindow
            };
            // When the item already carries patch data, the dialog starts with its values. Patch
            // mode 1 stands for "limit to system".
            if (packHandler.PatchParameterValueData != null)
            {
                dialog.Description = packHandler.PatchParameterValueData.Description;
                dialog.PatchSeat = packHandler.PatchParameterValueData.PatchSeat;
                dialog.PatchMio = packHandler.PatchParameterValueData.PatchMio;
                if (packHandler.PatchParameterValueData.PatchMode == 1)
                    dialog.LimitToSystem = true;
            }
            var response = dialog.ShowDialog();
            // ShowDialog returns null or false when the dialog is closed without confirmation. In
            // both cases nothing happens.
            if (response == false || response == null)
            {
                return;
            }
            // A patch that is not bound to a system may not contain any non-clonable parameter.
            // The first one found stops the save with an error.
            if (!dialog.LimitToSystem)
            {
                foreach (var param in patchList)
                {
                    if (param.NonClonable)
                    {
                        EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_XPA_Patch_NonClonable);
                        return;
                    }
                }
            }
            else
            {
                // A patch limited to the system needs a serial number on each device. A serial
                // number of zero stops the save.
                var devList = _xpaDataContainer.Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName).DeviceList;
                foreach (var dev in devList)
                {
                    if (dev.HwVersion.SerialNumber == 0)
                    {
                        EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_XPA_Patch_No_Serial);
                        return;
                    }
                }
            }
            bool aborted;
            xpaFileName=SetXPAFileName(out aborted);
            if (aborted)
            {
                return;
            }
            try
            {
                // A new patch container built from the current model replaces any existing one. If
                // building it throws, the message is shown and no file is written.
                packHandler.PatchParameterValueData = ParameterValueHandler.CreatePatchParameterValueContainer(packHandler.Modelroot);
            }
            catch (Exception e)
            {
                EconEnvironment.EconMessage(MessageType.Error,e.Message);
                return;
            }
            // The dialog's choices are copied into the new container, with LimitToSystem mapped to
            // patch mode 1 and everything else to 0.
            packHandler.PatchParameterValueData.Description = dialog.Description;
            packHandler.PatchParameterValueData.PatchSeat = dialog.PatchSeat;
            packHandler.PatchParameterValueData.PatchMio = dialog.PatchMio;
            if (dialog.LimitToSystem)
                packHandler.PatchParameterValueData.PatchMode = 1;
            else
                packHandler.PatchParameterValueData.PatchMode = 0;

            CheckConsistency(xpaFileName);

            // This path saves through _xpaDataContainer directly and does not collect monitor
            // values, unlike SaveToXpa.
            bool saved = _xpaDataContainer.Save(packHandler, xpaFileName);
            if (saved)
            {
                EconEnvironment.EconMessage(MessageType.Info, "XPA File '" + xpaFileName+"' saved as Patch");
                SaveXpaSucessful(packHandler);
            }
            else
            {
                EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_ErrorWhileCreateXpaFile);
            }
        }

        /// <summary>
        /// Writes item to fileName after an optional snapshot of monitor values. It reports success
        /// or failure by message and returns nothing, so callers cannot tell the outcome. verbose
        /// only controls the language summary.
        /// </summary>
        private async Task SaveToXpa(XpaContainerItem item, string fileName, bool verbose = true)
        {
            int monitorBulk = 0; // default: No bulk monitoring
            // The setting defaults to 0 when it is absent, so monitor values are read only when it
            // is explicitly 1 and the system is online.
            ConfUtilities.LoadIntegerSetting("connDlg.MonitorBulkEnabled", out monitorBulk, 0);

            if (_isOnlineSystem && monitorBulk == 1)
            {
                // monitorBulk == 1 means: Monitor values will be read only once while saving! 
                MonitorValueProvider monitorValueProvider = new MonitorValueProvider(_monitorRoot, new MonitorCommunication());

                // Monitor nodes are taken at developer level, so that the widest set is considered
                // before visibility filtering.
                List<MonitorModelNode> monitorNodesList = GetMonitorData(EAccessLevel.EE_ACCESSLEVEL_DEVELOPER);

                List<uint> monitorIDList = new List<uint>();
                // The visibility option is switched off while nodes are filtered and afterwards
                // set back from the AllLevelsVisible setting.
                ParameterVisibilityHandler.SetVisibilityOptionInactive = false;

                // IDs are collected from the leaves of each visible top node and from the leaves
                // of its visible direct sub-nodes, two levels deep. The Contains checks keep each
                // ID only once.
                foreach (MonitorModelNode monitorNodeFirst in monitorNodesList)
                {
                    if (!ParameterVisibilityHandler.IsHidden(monitorNodeFirst, _monitorRoot))
                    {
                        if (monitorNodeFirst.SubEntries != null)
                        {
                            foreach (MonitorModelEntry monitorEntrySecond in monitorNodeFirst.SubEntries)
                            {
                                MonitorModelNode monitorNodeSecond = monitorEntrySecond as MonitorModelNode;
                                if (!ParameterVisibilityHandler.IsHidden(monitorNodeSecond, _monitorRoot))
                                {
                                    foreach (MonitorModelParam monitorParamThird in monitorNodeSecond.Leafs)
                                    {
                                        if (!monitorIDList.Contains(monitorParamThird.ChildGuid))
                                        {
                                            monitorIDList.Add(monitorParamThird.ChildGuid);
                                        }
                                    }
                                }
                            }
                        }
                        if (monitorNodeFirst.Leafs != null)
                        {
                            foreach (MonitorModelParam monitorParamSecond in monitorNodeFirst.Leafs)
                            {
                                if (!monitorIDList.Contains(monitorParamSecond.ChildGuid))
                                {
                                    monitorIDList.Add(monitorParamSecond.ChildGuid);
                                }
                            }
                        }
                    }
                }
                ParameterVisibilityHandler.SetVisibilityOptionInactive = ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible;

                List<BaseMonitorValue> monitorList = new List<BaseMonitorValue>();
                foreach (uint monitorID in monitorIDList)
                {
                    // Each ID is resolved in the monitor root. The values are then read in one
                    // call through the provider.
                    monitorList.Add(_monitorRoot.GetParameterRef(monitorID) as BaseMonitorValue);
                }
                try
                {
                    await monitorValueProvider.GetMonitorValues(monitorList);
                    // Check for "all zeros"
                    bool allZero = monitorList.Any(monitor => (monitor.DataType == ParameterDataType.INTEGER &&
                                                               monitor.AsType<Int32MonitorValue>().ActualValue != 0) ||
                                                              (monitor.DataType == ParameterDataType.FLOAT &&
                                                               monitor.AsType<Float32MonitorValue>().ActualValue !=
                                                               0) ||
                                                              (monitor.DataType == ParameterDataType.ENUM &&
                                                               monitor.AsType<EnumMonitorValue>().ActualValue !=
                                                               0));
                    if (!allZero)
                    {
                        EconEnvironment.EconMessage(MessageType.Error, AppResources.Xpa_Save_Fail);
                        return;
                    }
                    // The read values are stored in the item, so they are written with the file.
                    item.MonitorValueData = MonitorValueHandler.CreateMonitorDataContainer(monitorList);
                }
                
                catch (Exception ex)
                {
                    // A read failure does not stop the save. The file is written with whatever
                    // monitor data the item already holds.
                    EconLogger.Log.Error(ex);
                    EconEnvironment.EconMessage(MessageType.Info, "Unable to read monitor values! Save XPA file without it.");
                }
                
            }
            // The consistency check runs before every save made through this method, whether or
            // not monitor values were read.
            CheckConsistency(fileName);
            var saved = _xpaDataContainer.Save(item, fileName, false);
            if (saved)
            {
                // HasChanged is cleared only after a successful save, so a failed save leaves the
                // item marked as changed.
                item.HasChanged = false;
                if (verbose)
                    SaveXpaSucessful(item);
                EconEnvironment.EconMessage(MessageType.Info, "XPA File '" + fileName + "' saved");
            }
            else
            {
                EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_ErrorWhileCreateXpaFile);
            }
        }

        /// <summary>
        /// Lists the languages that were saved. English always comes first, then the item's current
        /// language when it is not English, then each additional language other than the current
        /// one. Example: current English and no additional languages give "ENGLISH".
        /// </summary>
        private void SaveXpaSucessful(XpaContainerItem aItem)
        {
            var langs = GetName(ELanguage.EE_LANGUAGE_ENGLISH);
            if (aItem.CurrentLanguage != ELanguage.EE_LANGUAGE_ENGLISH)
            {
                langs += ", " + GetName(aItem.CurrentLanguage);
            }
            foreach (var language in FilePreloadContentProvider.AdditionalLanguages)
            {
                if (language != aItem.CurrentLanguage)
                {
                    langs += ", " + GetName(language);
                }
            }
            EconEnvironment.EconMessage(MessageType.Ok,
                AppResources.Msg_XpaSaved_Langs + Environment.NewLine + langs
                + Environment.NewLine + AppResources.Msg_XpaSaved_Hint);
        }

        private static string GetName(ELanguage language)
        {
            // Strips the enum prefix, so EE_LANGUAGE_ENGLISH becomes "ENGLISH". A value without a
            // defined name gives null.
            string languageName = Enum.GetName(typeof (ELanguage), language);
            if (languageName != null)
            {
                languageName = languageName.Replace("EE_LANGUAGE_", string.Empty);
            }
            return languageName;
        }
        /// <summary>
        /// The handler's own text in aMessage is not shown. The user sees the generic error text
        /// with an "XPA Error: " prefix.
        /// </summary>
        private void XpaError(string aMessage)
        {
            string message = AppResources.Msg_ErrorWhileCreateXpaFile;
            EconEnvironment.EconMessage(MessageType.Error, string.Format("XPA Error: {0}", message));
        }

        private XpaHeaderDataBlock CreateXpaHeader()
        {
            var header = new XpaHeaderDataBlock
            {
                AccessLevel = (byte)ApplicationStettingsProvider.ApplicationSettings.AccessLevel,
                Programmertype = ProgrammerType.NORMAL_USER  // always 0 because no local creation of xpa file would be possible if this is != 0!!
            };
            return header;
        }

        public async Task OpenXpaFile(String fileName = null)
        {
            // Without a file name, the user is asked for one. A cancelled dialog or the file that
            // is already active ends the method without loading anything.
            if (fileName == null)
            {
                var fileData = GetFileName();
                if (fileData.Aborted)
                {
                    return;
                }
                if (jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName == fileData.FileName)
                {
                    // The file was just loaded. Do nothing here.
                    return;
                }
                fileName = fileData.FileName;
            }
            // The file goes into the info provider's recent list every time. The list shown in the
            // window only gets an entry when the name is not in it yet.
            _xpaInfoProvider.WriteToRecentFileList(fileName);

            if (HasToAddToRecentFileList(fileName))
            {
                ToRecentFileData(fileName);
            }
            // The window is brought to the front and kept topmost during loading, and reset to
            // normal afterwards.
            _mainWindowDialog.CurrentWindow.Activate();
            _mainWindowDialog.CurrentWindow.Topmost = true;
            // The tab sheet is added before the file is loaded.
            AddXpaTabSheet(fileName);
            await LoadXpaFile(fileName);
            // Clone availability is recomputed, because loading may change the selected XPA file
            // index.
            GetDataContext.ApplicationFunctionParams.SetCloneEnabled = _connected && !_remoteConnected &&
                                                          GetDataContext.ApplicationFunctionParams.
                                                              SelectedXPAFileIndex > 0;
            _mainWindowDialog.CurrentWindow.Topmost = false;
        }

        /// <summary>
        /// Returns false as soon as a recent entry has exactly the same file name, using a
        /// case-sensitive ordinal comparison. An empty recent list gives true.
        /// </summary>
        private bool HasToAddToRecentFileList(string fileName)
        {
            foreach (RecentFileData recentFile in GetDataContext.RecentFiles)
            {
                if (recentFile.FileName == fileName)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
