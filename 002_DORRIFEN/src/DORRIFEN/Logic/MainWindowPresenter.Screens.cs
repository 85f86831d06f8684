/*
 * Opens the main window's screens and dialogs and moves configuration data between opened
 * parameter files, the connected target and the cloud service. The search, error list, device
 * list, seat configuration and mapped I/O (ESM) screens first reset the shared window state
 * through Clear and DisableAllTopButtons, then set their own activation flag on GetDataContext.
 * The seat, ESM and device list screens are built once for each active container name and stored
 * in _componentContainerList, so later calls show the same control again. Cloud uploads either
 * load a file the user picks or use the connected devices, and take the power base serial from the
 * first power base found. Mapped I/O writes switch the programmer state first, and the required
 * access mode depends on the logical master and the software version of the device at index 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;

using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.Mio;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;

using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.ESM;
using DORRIFEN.Dialogs.FirmwareUpdate;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.SeatConfiguration.MainWindow;
using DORRIFEN.Utilities;

using jalvetia.x1menutree.v00;
using jalvetia.x1meta;

using prineNia;
using belviVel;

using MessageHandler;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Is responsible to display the content on the user interface.
    /// </summary>
    public partial class MainWindowPresenter
    {
        /// <summary>
        /// Shows the search result of a search request.
        /// </summary>
        /// <param name="aSearchItem"></param>
        private void SearchItem(string aSearchItem)
        {
            // An empty search term clears the stored search item and rebuilds the whole menu
            // instead of filtering it.
            if (aSearchItem == string.Empty)
            {
                SearchTrigger.SetSearchItem = string.Empty;
                MenuItemsCreate();
            }
            else
            {
                // The term is stored even when neither screen below matches _lastMenuScreen, so it
                // is kept without a search being run.
                SearchTrigger.SetSearchItem = aSearchItem;

                if (_menuItemPresenter != null && _lastMenuScreen == MainWindowCommandTyps.Parameter)
                {
                    // The metadata is refreshed for the current access level before the parameter
                    // tree is searched, so the results match what this user may see.
                    GetMetaData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel);
                    SearchTrigger.SearchParameter(_menuItemPresenter._MenuNodes, _menuItemPresenter, _modelRoot);
                }

                if (_monitorItemPresenter != null && _lastMenuScreen == MainWindowCommandTyps.Monitor)
                {
                    SearchTrigger.SearchMonitorValue(GetMonitorData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel), _monitorItemPresenter, _monitorRoot);
                }
            }
        }

        /// <summary>
        /// Returns the code of the currently selected language.
        /// </summary>
        private static string LanguageCode()
        {
            return Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(Jalvetia.Econ.Core.Logic.ProtoApplicationContext.CurrentLanguage);
        }

        /// <summary>
        /// Returns the code of the default language.
        /// </summary>
        private static string DefaultLanguageCode()
        {
            return Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(Jalvetia.Drarodex.Output.ELanguage.EEnglish);
        }

        #region CloudProvider

        private async void SendDiagnosticsToCloud()
        {
            // Stays 0 when no power base is found, and that value is then sent as the serial.
            uint power_base_serial = 0;
            Progress dialog = new Progress()
            {
                Owner = _mainWindowDialog.CurrentWindow,
                Title = "In Progress.."
            };
            // The progress dialog is modeless, so every exit path below has to close it; the abort
            // return closes it by hand.
            dialog.Show();

            try
            {
                List<X1TopoDevice> deviceList = new List<X1TopoDevice>();
                // Only the offline path can make this false, so a connected system always sends.
                bool readOk = true;

                string user = EconEnvironment.GetUserName();

                // Offline, the data comes from a parameter file that the user selects; online, it
                // comes from the devices already read from the network.
                if (!GetDataContext.ApplicationFunctionParams.IsConnected)
                {
                    FileData fileData = GetFileName();

                    if (fileData.Aborted)
                    {
                        dialog.Close();
                        return;
                    }

                    // The chosen file becomes the active container, so later code that looks up
                    // ActiveContainerName works on this file.
                    XpaDataContainerBase.ActiveContainerName = fileData.FileName;

                    ParameterHandler parameterHandler = new ParameterHandler(user);
                    parameterHandler.OnParameterHandlerError += XpaError;

                    readOk = LoadAndCheckXpaFile(
                        fileData.FileName, parameterHandler);

                    // Initializes the shared parameter value store from the loaded file, so later
                    // value lookups use this file's data.
                    Core.Logic.XPAHandler.ParameterValueHandler.InitParameterValues(
                        parameterHandler.GetMetaData,
                        parameterHandler.GetParameterValueData);

                    Core.Logic.XPAHandler.ParameterValueHandler.ParameterValueData = parameterHandler.GetParameterValueData;

                    // The file's exception records replace _exceptionData, and the error list
                    // screen also shows that field.
                    _exceptionData = parameterHandler.Exceptions.exception;
                    deviceList = parameterHandler.GetDeviceList;

                    List<X1TopoDevice> powerBase = deviceList.GetPowerBases();
                    if (powerBase.Any())
                    {
                        power_base_serial = powerBase.First().HwVersion.SerialNumber;
                    }
                }
                else
                {
                    if (_netTopoDevs.Any())
                    {
                        // Each network device is copied into the plain device list that
                        // SendDiagnostics expects.
                        _netTopoDevs.ForEach(delegate (X1NetTopoDevice device) { deviceList.Add(device); });

                        List<X1NetTopoDevice> powerBase = _netTopoDevs.GetPowerBases();
                        if (powerBase.Any())
                        {
                            power_base_serial = powerBase.First().HwVersion.SerialNumber;
                        }
                    }
                }

                if (readOk)
                {
                    // Every exception is caught below and reported as an error message, so the
                    // dialog is always closed and the window activated again.
                    await _cloudProvider.SendDiagnostics(deviceList, _exceptionData, power_base_serial);
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                EconEnvironment.EconMessage(MessageType.Error, ex.ToString());
            }

            dialog.Close();
            _mainWindowDialog.CurrentWindow.Activate();
        }

        private async Task SendConfigurationToCloud()
        {
            string serial = string.Empty;
            string user = EconEnvironment.GetUserName();
            Progress dialog = new Progress
            {
                Owner = _mainWindowDialog.CurrentWindow,
                Title = "In Progress.."
            };
            dialog.Show();

            FileData fileData;

            // When connected, the active container is first saved as an EDS file under a name the
            // user chooses, and the upload then continues with the active container's file.
            if (GetDataContext.ApplicationFunctionParams.IsConnected)
            {
                XpaContainerItem item = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

                string FileName = SetXPAFileName(out bool Cancel);
                // Cancelling closes the progress dialog and returns without activating the main
                // window again.
                if (Cancel == true)
                {
                    dialog.Close();
                    return;
                }

                await SaveToXpa(item, FileName, asEdsFile: true);

                // The file data is built by hand here so that the online and offline paths share
                // the abort check and the loading code below.
                fileData = new FileData { FileName = XpaDataContainerBase.ActiveContainerName, Aborted = false };
            }
            else
            {
                fileData = GetFileName();
            }

            if (fileData.Aborted)
            {
                dialog.Close();
                return;
            }

            XpaDataContainerBase.ActiveContainerName = fileData.FileName;

            ParameterHandler parameterHandler = new ParameterHandler(user);
            parameterHandler.OnParameterHandlerError += XpaError;

            try
            {
                // The file is uploaded only when it loads and passes the check; otherwise nothing
                // is sent and no extra message is shown here.
                if (LoadAndCheckXpaFile(
                    fileData.FileName, parameterHandler))
                {
                    List<X1TopoDevice> powerBase = parameterHandler.GetDeviceList.GetPowerBases();

                    if (powerBase.Any())
                    {
                        // The serial is sent as text; with no power base it stays an empty string.
                        serial = powerBase.First().HwVersion.SerialNumber.ToString();
                    }

                    // The file is opened read-only and stays open until the upload has finished,
                    // and the using block closes it even when the upload throws.
                    using (FileStream xpaFile = File.Open(XpaDataContainerBase.ActiveContainerName, FileMode.Open, FileAccess.Read))
                    {
                        await _cloudProvider.SendConfigFile(xpaFile, Path.GetFileName(XpaDataContainerBase.ActiveContainerName), serial);
                    }
                }

            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                EconEnvironment.EconMessage(MessageType.Error, ex.ToString());
            }

            dialog.Close();
            _mainWindowDialog.CurrentWindow.Activate();
        }

        private void DisplayUserInfo()
        {
            // The credentials become the dialog's data context, so the dialog's bindings show
            // their fields.
            var user = CloudServiceProvider.GetAuthenticatedUserCredentials();
            UserDetailsDialog dialog = new UserDetailsDialog()
            {
                DataContext = user,
                Owner = _mainWindowDialog.CurrentWindow
            };
            dialog.ShowDialog();
        }

        private void DisplayCloudWebPage()
        {
            // Only a failure to start the browser is reported; nothing is checked after the page
            // opens.
            bool opened = CloudServiceProvider.TryOpenUrl(CloudServiceProvider.LoginUrl);
            if (!opened)
            {
                EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_CanNotOpenWebBrowser);
            }
        }
        #endregion

        private void DisplayEsmConfig()
        {
            XpaContainerItem data = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
            // A configurator is reused only when its control type and its container name both
            // match, so every opened file keeps its own ESM screen and edits.
            ComponentContainer container = _componentContainerList.Find(component =>
                component.Control is EsmMioConfigurator &&
                component.Identifier == XpaDataContainerBase.ActiveContainerName);

            if (container == null)
            {
                // Creates an empty mapping, so the context below never reads mappedIo from a null
                // config.
                if (data.MioConfig == null)
                {
                    data.MioConfig = new MappedIoConfig();
                }

                // The lists are copied into new collections when the control is created; a reused
                // control keeps these copies, while the mapping itself is the item's own mappedIo
                // object.
                EsmSupportDataContext context = new EsmSupportDataContext
                {
                    TextContainer = XpaDataContainerBase.Current().TextContainer,
                    DeviceDataList = new List<X1TopoDevice>(data.DeviceList),
                    MioSwitchData = new ObservableCollection<SwitchDefinition>(data.Modelroot.SwitchDefinitions),
                    MioFunctionData = new ObservableCollection<FunctionDefinition>(data.Modelroot.FunctionDefinitions),
                    MioCombinedFunctionData = new ObservableCollection<CombinedFunctionDefinition>(data.Modelroot.CombinedFunctionDefinitions),
                    MioMappedIoConfig = data.MioConfig.mappedIo,
                };

                // Saving from the configurator goes through WriteMioDefinitionsAsync, and the
                // container name tells it which file to write; write access is off when the user
                // has read access only.
                container = new ComponentContainer
                {
                    Control = new EsmMioConfigurator(_isOnlineSystem, !IsReadAccessOnly())
                    {
                        MioMeta = context,
                        OnWriteMioParams = WriteMioDefinitionsAsync,
                        TargetTab = XpaDataContainerBase.ActiveContainerName
                    },
                    Identifier = XpaDataContainerBase.ActiveContainerName
                };

                _componentContainerList.Add(container);
            }

            // Clear runs before the buttons are disabled and the flag is set, so the old screen is
            // gone before the full-screen control is shown.
            Clear();
            DisableAllTopButtons();

            GetDataContext.ApplicationFunctionParams.MioEsmActivated = true;
            _mainWindowDialog.DisplayFullScreen(container.Control);
        }

        #region Seat Configuration Dialog

        private void Clear()
        {
            GetDataContext.SearchDataContext.IsEnabled = false;
            GetDataContext.ApplicationFunctionParams.ProgressState = 0;
            GetDataContext.ApplicationFunctionParams.MinMenuPanelWidth = 0;
            // Wait blocks the caller until the dispatcher has cleared the screen, so the next
            // screen is never shown before the clear has run.
            _mainWindowDialog.ApplicationDispatcher.InvokeAsync(delegate { _mainWindowDialog.ClearScreen(); }).Wait();
        }

        private void DisplaySeatConfig()
        {
            XpaContainerItem data = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

            ComponentContainer container = _componentContainerList.Find(component =>
                component.Control is SeatConfigurationMainWindow &&
                component.Identifier == XpaDataContainerBase.ActiveContainerName);

            if (container == null)
            {
                // A new configuration gets a cloned original, so the control can compare the
                // edited configuration with a separate starting copy.
                if (data.SeatConfiguration == null)
                {
                    SeatConfig config = new SeatConfig();
                    data.SeatConfiguration = config;
                    data.SeatConfigurationOriginal = config.Clone();
                }

                // Built once for each container name; the cached control keeps the presets,
                // devices and callbacks it was given here.
                container = new ComponentContainer
                {
                    Control = new SeatConfigurationMainWindow(!IsReadAccessOnly())
                    {
                        TextContainer = data.TextContainer,
                        MetaStore = data.MetaStore,
                        SeatConfigurationOriginal = data.SeatConfigurationOriginal,
                        SystemSeatPresets = data.SeatPresets,
                        SystemSeatPresetsUpdateNo = data.SeatPresetUpdateNr,
                        SystemDevices = data.DeviceList,
                        IsOfflineSystem = !_isOnlineSystem,
                        SendSeatConfig = SendSeatConfigToTarget,
                        TargetTab = XpaDataContainerBase.ActiveContainerName
                    },
                    Identifier = XpaDataContainerBase.ActiveContainerName
                };

                _componentContainerList.Add(container);
            }

            // The binding is set again on every display, so the control shows the item's current
            // SeatConfiguration property, not the value it had when the control was created.
            container.Control.SetBinding(SeatConfigurationMainWindow.SeatConfigurationProperty, new Binding
            {
                Path = new PropertyPath("SeatConfiguration"),
                Mode = BindingMode.OneWay,
                Source = data
            });

            Clear();
            DisableAllTopButtons();

            GetDataContext.ApplicationFunctionParams.SeatConfigActivated = true;
            _mainWindowDialog.DisplayFullScreen(container.Control);
        }

        /// <summary>
        /// Displays the error and information list.
        /// </summary>
        private void DisplayErrorList()
        {
            Clear();

            // Creates the monitor root if it is missing, because the presenter needs its exception
            // handler parameters.
            if (_monitorRoot == null)
            {
                _monitorRoot = new MonitorRoot();
            }

            DisableAllTopButtons();
            GetDataContext.ApplicationFunctionParams.ErrorListActivated = true;
            // Unlike the other screens, the error list presenter is built anew on each call, so it
            // always shows the current _exceptionData and devices.
            ErrorListPresenter errorListPresenter = new ErrorListPresenter(_monitorRoot.ExceptionHandlerParams, _netTopoDevs);
            errorListPresenter.ShowErrorList(_exceptionData, _isOnlineSystem);
            _mainWindowDialog.DisplayInDetailScreen(errorListPresenter.ShowErrorList(_exceptionData, _isOnlineSystem));
        }

        private async Task ExportInSpreadSheet()
        {
            var export = new ParamValTextExport();
            // The report is built from the menu tree and the network devices; nothing here checks
            // whether either one holds data.
            await export.CreateReport(_menuTreeData, _netTopoDevs);
        }

        private void DisplayDeviceList()
        {
            XpaContainerItem data = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

            // The cache lookup matches any ScrollViewer under the active name, so the device list
            // is reused only when CreateUserControl returns a ScrollViewer.
            ComponentContainer container = _componentContainerList.Find(component =>
                component.Control is ScrollViewer &&
                component.Identifier == XpaDataContainerBase.ActiveContainerName);

            if (container == null)
            {
                DeviceListPresenter devicePresenter = new DeviceListPresenter(_netTopoDevs);
                container = new ComponentContainer()
                {
                    Control = devicePresenter.CreateUserControl(),
                    Identifier = XpaDataContainerBase.ActiveContainerName
                };

                _componentContainerList.Add(container);
            }

            Clear();
            DisableAllTopButtons();

            GetDataContext.ApplicationFunctionParams.DeviceListActivated = true;
            _mainWindowDialog.DisplayInDetailScreen(container.Control);
        }

        private bool DisplayFirmwareUpdater()
        {
            string firmware_package = EconEnvironment.EconFirmwarePackageBinFilePath;
            // A missing package is logged and an empty path is passed, so the dialog opens without
            // a local package.
            if (!File.Exists(firmware_package))
            {
                EconLogger.Log.Warn($"Firmware package {firmware_package} cannot be found!");
                firmware_package = string.Empty;
            }

            FirmwareUpdateDialog dialog = new FirmwareUpdateDialog(_cloudProvider, firmware_package)
            {
                ProgrammersAccess = _programmerStateMachineHandler,
                X1Access = GobexHandler.GetInstance(),
                Owner = Application.Current?.MainWindow,
                X1NetTopoDevices = this._netTopoDevs,
            };

            // The handler turns silent mode off when the dialog closes, however it is closed.
            dialog.Closed += (sender, args) =>
            {
                if (_authenticationProvider != null)
                {
                    _authenticationProvider.Silent = false;
                }
            };

            if (_authenticationProvider != null)
            {
                // Authentication stays silent while the dialog is open; the Closed handler above
                // switches it back.
                _authenticationProvider.Silent = true;
            }
            // A null dialog result counts as false, so the method returns true only when the
            // dialog reports success.
            bool x = dialog.ShowDialog() ?? false;
            return x;
        }

        private void DisplaySeatPresetsUpdater()
        {
            SeatPresetsUpdateDialog dialog = new SeatPresetsUpdateDialog
            {
                ProgrammersAccess = _programmerStateMachineHandler,
                X1Access = GobexHandler.GetInstance(),
                Owner = _mainWindowDialog as Window
            };

            dialog.ShowDialog();
        }

        #endregion Seat Configuration Dialog

        #region Send and write device changes to target

        private async Task<SystemWritingResponse> SendMIOConfigToTargetAsync(MappedIoConfig aMioMapping, bool aShowMessage)
        {
            // Both flags stay set for the whole write and are reset at the end, so the toolbar
            // stays locked while the target is written.
            GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = true;

            GetDataContext.ApplicationFunctionParams.ToolBarEnabled = false;
            // The toolbar and DefaultSetsActivated are reset before this early return, because the
            // reset at the end is not reached.
            if (_programmerStateMachineHandler == null)
            {
                EconEnvironment.EconMessage(MessageType.Error, string.Format("State error. {0} ", AppResources.Msg_MappedIoWriteError));
                GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = false;
                GetDataContext.ApplicationFunctionParams.ToolBarEnabled = true;
                return SystemWritingResponse.Error;
            }

            SystemWritingResponse result;
            bool configurableRequired;
            // Drive manager and hydraulic control board masters always need configurable mode;
            // other systems need it only from main application version 1.74.17 on.
            if (LoMaIsDm() || LoMaIsHcb())
            {
                configurableRequired = true;
            }
            else
            {
                // The version is read from the device at index 1 of the network device list.
                X1SwVersionInfo swVersion = _netTopoDevs[1].MainApplicationSwVersion;
                // Worked example: 1.74.16 gives false and calibration mode is used; 1.74.17,
                // 1.75.0 and 2.0.0 give true and configurable mode is used.
                configurableRequired = swVersion.Major > 1
                    || (swVersion.Major == 1 && (swVersion.Minor > 74 || (swVersion.Minor == 74 && swVersion.Build >= 17)));
            }

            // Because && binds tighter than ||, only one state change is ever requested; if it
            // fails, the other mode is not tried.
            bool success = configurableRequired && await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(Jalvetia.Drarodex.Output.EAccessMode.EConfigurable)
                || !configurableRequired && await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(Jalvetia.Drarodex.Output.EAccessMode.ECalibration);

            if (success)
            {
                // The mapping is written only after the programmer state has changed; a failed
                // state change returns Error without an extra write error message.
                SystemWritingResponse wr = await GobexHandler.GetInstance().DoWriteMioConfigAsync(aMioMapping);

                if (wr == SystemWritingResponse.Ok)
                {
                    // A successful write is announced only when the caller asks for it, while a
                    // failed write always shows an error message.
                    if (aShowMessage)
                    {
                        EconEnvironment.EconMessage(MessageType.Info, AppResources.Msg_MappedIoWritten);
                    }
                }
                else
                {
                    EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_MappedIoWriteError);
                }

                result = wr;
            }
            else
            {
                result = SystemWritingResponse.Error;
            }

            GetDataContext.ApplicationFunctionParams.DefaultSetsActivated = false;
            GetDataContext.ApplicationFunctionParams.ToolBarEnabled = true;
            return result;
        }

        #endregion Send and write device changes to target

        #region Write Model changes to xpa

        private async Task<bool> WriteMioDefinitionsAsync(MappedIoConfig mioMapping, bool onlineSystem, string xpaFileName)
        {
            // A null mapping returns false without touching the file or the target.
            if (mioMapping is null)
            {
                return false;
            }

            XpaContainerItem item = _xpaDataContainer.Search(xpaFileName);

            if (!onlineSystem)
            {
                try
                {
                    // The file is not open: it is loaded into a temporary container item, saved as
                    // EDS with the new mapping and then removed, so the open file list is the same
                    // afterwards.
                    if (item == null)
                    {
                        ParameterHandler parameterHandler = new ParameterHandler(EconEnvironment.GetUserName());
                        parameterHandler.OnParameterHandlerError += XpaError;

                        try
                        {
                            // A load failure or an exception here returns false before any item is
                            // added, so nothing has to be removed.
                            if (!LoadAndCheckXpaFile(xpaFileName, parameterHandler))
                            {
                                return false;
                            }
                        }
                        catch (Exception Ex)
                        {
                            EconLogger.Log.Error(Ex);
                            EconEnvironment.EconMessage(MessageType.Error, Ex.ToString());
                            return false;
                        }

                        item = XpaDataContainer.CreateDataContainerItem(parameterHandler, EconEnvironment.GetVersionsInfo);
                        item.Identifier = xpaFileName;
                        _xpaDataContainer.Add(item);
                        item.MioConfig = mioMapping;
                        // Change is called after the mapping is set, so the container stores the
                        // updated item before it is saved.
                        _xpaDataContainer.Change(item);

                        await SaveToXpa(item, xpaFileName, asEdsFile: true);

                        _xpaDataContainer.Remove(xpaFileName);

                        return true;
                    }
                    else
                    {
                        // For an open file the mapping is stored on the item and the item is
                        // saved under its own name.
                        item.MioConfig = mioMapping;

                        await SaveToXpa(item, xpaFileName);

                        return true;
                    }

                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    EconEnvironment.EconMessage(MessageType.Error, ex.Message);
                    return false;
                }
            }
            else
            {
                // Online, the open item is updated in memory and the mapping is then written to
                // the target; no file is saved on this path.
                if (item != null)
                {
                    item.MioConfig = mioMapping;
                }

                WaitTillBeingSavedDialog dialog = new WaitTillBeingSavedDialog
                {
                    Owner = Application.Current.MainWindow
                };

                dialog.Show();
                // No success message is shown here; the caller gets the result only as the
                // returned bool, which is true only for Ok.
                SystemWritingResponse result = await SendMIOConfigToTargetAsync(mioMapping, aShowMessage: false);
                dialog.Hide();

                return result == SystemWritingResponse.Ok;
            }
        }

        private Task<SystemWritingResponse> WriteClonedSeatParam()
        {
            // When not connected, a finished Error result is returned and nothing is sent.
            if (_connected)
            {
                return SendSeatConfigToTargetAsync(XpaDataContainerBase.Current().SeatConfiguration, false, false);
            }

            return Task.Run(() => SystemWritingResponse.Error);
        }

        private Task<SystemWritingResponse> WriteMioConfig()
        {
            // Entries without a function (GUID 0) lose both their function and switch references,
            // so only assigned entries keep links.
            foreach (MappedIo mapEntry in _mioConfig.mappedIo)
            {
                if (mapEntry.FunctionGuid == 0)
                {
                    mapEntry.FunctionReference = null;
                    mapEntry.SwitchReference = null;
                }
            }

            uint funcId = 0;
            if (_mioConfig.mappedIo.Count > 0)
            {
                // funcId becomes 1 when entry 0 holds this function GUID and 2 when entry 3 holds
                // it; the code below only checks whether it is non-zero.
                if (_mioConfig.mappedIo[0].FunctionGuid == 0x83F10055)
                {
                    funcId = 1;
                }
                else if (_mioConfig.mappedIo[3].FunctionGuid == 0x83F10055)
                {
                    funcId = 2;
                }
            }

            MappedIoConfig second_config = new MappedIoConfig();
            // The new list holds the same entry objects, so changes made through second_config
            // below also change the entries in _mioConfig.
            foreach (MappedIo mapEntry in _mioConfig.mappedIo)
            {
                second_config.mappedIo.Add(mapEntry);
            }

            if (funcId != 0)
            {
                // Five inputs of eight entries each are checked, entries 0 to 39; for example,
                // input 2 covers entries 16 to 23.
                for (int input = 0; input < 5; input++)
                {
                    int used_ports = 0;
                    List<MappedIo> inputRange = second_config.mappedIo.GetRange(input * 8, 8);
                    foreach (MappedIo mapEntry in inputRange)
                    {
                        if (mapEntry.FunctionGuid != 0)
                        {
                            used_ports++;
                        }
                    }

                    // A group with fewer than three used ports loses all eight function
                    // references, even on used entries; for example, two used ports clear the
                    // group, while three keep it as it is.
                    if (used_ports < 3)
                    {
                        foreach (MappedIo mapEntry in inputRange)
                        {
                            mapEntry.FunctionReference = null;
                        }
                    }
                }
            }

            // The write runs without a success message, and the caller receives the target's
            // response.
            return SendMIOConfigToTargetAsync(second_config, false);
        }

        #endregion Write Model changes to xpa

        #region System checks

        private bool LoMaIsDm()
        {
            // Only logical masters are checked; the same device on another node does not make the
            // result true.
            IEnumerable<X1NetTopoDevice> los = _netTopoDevs.GetLogicalMasters();
            return los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_DriveManager3Phase);
        }

        private bool LoMaIsHcb()
        {
            IEnumerable<X1NetTopoDevice> los = _netTopoDevs.GetLogicalMasters();
            // True when any logical master has one of these hydraulic board or module IDs,
            // including the fallback IDs; this makes the mapped I/O write use configurable mode.
            return los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_SafeHydraulicControlBoard)
                || los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_SafeHydraulicControlBoard_Fallback)
                || los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_HCM507)
                || los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_HCM507_Fallback)
                || los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_HCB507)
                || los.HasDevice(Jalvetia.Drarodex.Output.Guids.DeviceId_HCM507_Fallback2);
        }

        #endregion System checks
    }
}
