/*
 * Uploads diagnostics and XPA configuration files to the cloud, switches the main detail screen
 * between the configuration, device and error views, and writes MIO and seat configuration either
 * to a connected system or into an XPA file. Screen switches share one order: remember the menu
 * screen, clear the screen, reset every activation flag in CommandParam.ApplicationFunctionParams,
 * set the one flag for the new view, then display it. The ESM/MIO and seat views are cached in
 * _componentContainerList, keyed by the active container name. Writes to a system first pick a
 * programmer access mode from the firmware version, write through GobexHandler, and then restore
 * DefaultSetsActivated and ToolBarEnabled. Offline writes that find no open container load the XPA
 * file into a temporary container, save it back and remove it again. DisplaySelectedControl turns
 * the activation flags back into a displayed view.
 */
using Jalvetia.Econ.Resource.Localization;
using jalvetia.x1menutree.v00;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using prineNia;
using belviVel;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.Data;
using DORRIFEN.DataTypes.Constants;
using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.ProgressDialog;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.Utilities;
using DORRIFEN.ViewModels.DeviceList;
using DORRIFEN.ViewModels.ESM;
using DORRIFEN.ViewModels.RemoteDisplay;
using DORRIFEN.Views.ESM;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Extensions.Composite;
using DORRIFEN.ViewModels.BatteryStatistics;
using DORRIFEN.ViewModels.AccessLog;
using DORRIFEN.Views.AccessLog;
using DORRIFEN.ViewModels.Parameter;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Jalvetia.Econ.Branding;
using DORRIFEN.Views.ErrorLog;
using DORRIFEN.Views.Seat.Configuration;
using DORRIFEN.Views.RemoteDisplay;

namespace DORRIFEN.ViewModels.Main
{
    public partial class MainWindowViewModel : DisposableBaseViewModel
    {
        #region Logical Access
        /// <summary>
        /// When no system is connected, the user picks an XPA file, which is loaded and checked;
        /// its metadata and values are then put into ParameterValueHandler. When a system is
        /// connected, the live network devices are sent. A progress dialog stays open throughout,
        /// and exceptions are logged rather than shown.
        /// </summary>
        private async void SendDiagosticsToCloud()
        {
            // Stays 0 when no power base is found, so the upload then carries serial 0.
            uint batteryPackSerNr = 0;
            // The dialog is owned by the current main window, so it stays in front of it; it is
            // closed either on abort or after the try/catch.
            Progress dialog = new Progress { Owner = _mainWindowDialog.CurrentWindow };
            dialog.Show();

            try
            {

            List<X1TopoDevice> deviceList = new List<X1TopoDevice>();
            // Only the offline file check can set this to false. When connected with devices, it
            // stays true.
            bool isSuccessful = true;
            string userName = EconEnvironment.GetUserName();

            if (!CommandParam.ApplicationFunctionParams.IsConnected)
            {
                var result = GetFileName();

                if (result.Aborted)
                {
                    dialog.Close();
                    return;
                }

                // The chosen file becomes the active container name before it is loaded, so
                // anything reading ActiveContainerName afterwards refers to this file.
                XpaDataContainerBase.ActiveContainerName = result.FileName;

                ParameterHandler xpaParamHandler = new ParameterHandler(userName);
                // Subscribed before loading so that errors raised during LoadAndCheckXpaFile reach
                // XpaError.
                xpaParamHandler.OnParameterHandlerError += XpaError;
                isSuccessful = LoadAndCheckXpaFile(result.FileName, xpaParamHandler);
                ParameterValueHandler.InitParameterValues(xpaParamHandler.GetMetaData, xpaParamHandler.GetParameterValueData);
                ParameterValueHandler.ParameterValueData = xpaParamHandler.GetParameterValueData;

                // Stored in the _exceptionData field; the connected branch does not set it and
                // sends whatever value the field already holds.
                _exceptionData = xpaParamHandler.Exceptions.exception;
                deviceList = xpaParamHandler.GetDeviceList;

                var assignedPowerBases = deviceList.GetPowerBases();

                if (assignedPowerBases.Any())
                {
                    // Only the first power base counts: with power bases of serials 100 and 200,
                    // the value sent is 100.
                    batteryPackSerNr = assignedPowerBases.First().HwVersion.SerialNumber;
                }
            }
            else if (_netTopoDevs.Any())
            {
                // The network devices are added to the local list, which is the list passed to
                // SendDiagnostics.
                _netTopoDevs.ForEach(device => deviceList.Add(device));

                var assignedPowerBases = _netTopoDevs.GetPowerBases();

                if (assignedPowerBases.Any())
                {
                    batteryPackSerNr = assignedPowerBases.First().HwVersion.SerialNumber;
                }

            }

            // With an offline file that fails the load check, nothing is uploaded, but the dialog
            // is still closed below.
            if (isSuccessful)
            {
                await _cloudServiceProvider.SendDiagnostics(deviceList, _exceptionData, batteryPackSerNr);
            }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }

            // Placed after the catch so the dialog closes and the main window is reactivated even
            // when the upload throws.
            dialog.Close();
            _mainWindowDialog.CurrentWindow.Activate();
        }

        /// <summary>
        /// Uploads an XPA configuration file with the serial number of its first power base. When
        /// connected, the active container is first saved to a user-chosen path. When offline, the
        /// user picks an existing file. In both cases the file is loaded and checked again before
        /// its bytes are streamed to the cloud service.
        /// </summary>
        private async void SendConfigurationToCloud()
        {
            string serialNo = string.Empty;

            string userName = EconEnvironment.GetUserName();

            Progress dialog = new Progress { Owner = _mainWindowDialog.CurrentWindow };
            dialog.Show();

            FileData result;

            if (CommandParam.ApplicationFunctionParams.IsConnected)
            {
                // Looked up before the save dialog so that the container of the currently active
                // file is the one written out.
                XpaContainerItem currentDataContainer = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

                string filePath = SetXPAFileName(out var aborted);

                if (aborted)
                {
                    dialog.Close();
                    return;
                }

                SaveToXpa(currentDataContainer, filePath);

                // The upload name is taken from ActiveContainerName, not from the filePath
                // returned by the dialog.
                result = new FileData
                {
                    FileName = XpaDataContainerBase.ActiveContainerName,
                    Aborted = false
                };
            }
            else
            {
                result = GetFileName();
            }

            // Only the offline GetFileName result can be aborted here; the connected branch builds
            // its result with Aborted set to false.
            if (result.Aborted)
            {
                dialog.Close();
                return;
            }

            XpaDataContainerBase.ActiveContainerName = result.FileName;

            ParameterHandler xpaParamHandler = new ParameterHandler(userName);
            xpaParamHandler.OnParameterHandlerError += XpaError;

            // Loading, reading and sending are inside the try block; a failure there is logged,
            // and the dialog is then closed normally.
            try
            {
                if (LoadAndCheckXpaFile(result.FileName, xpaParamHandler))
                {
                    var powerBases = xpaParamHandler.GetDeviceList.GetPowerBases();

                    if (powerBases.Any())
                    {
                        // Stays an empty string when the file lists no power base.
                        serialNo = powerBases.First().HwVersion.SerialNumber.ToString();
                    }

                    // Opened read-only. The using block keeps the stream open until the awaited
                    // upload completes, then disposes it.
                    using (FileStream xpaFile = File.Open(XpaDataContainerBase.ActiveContainerName, FileMode.Open,
                        FileAccess.Read))
                    {
                        // Only the name part of the path is sent, for example C:\data\seat.xpa
                        // gives seat.xpa.
                        await _cloudServiceProvider.SendConfigFile(xpaFile, Path.GetFileName(XpaDataContainerBase.ActiveContainerName), serialNo);
                    }
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }

            dialog.Close();
            _mainWindowDialog.CurrentWindow.Activate();
        }

        #endregion LogicalAccess

        #region DetailSector

        /// <summary>
        /// Records the cloud credentials entry as the last menu screen before the user details
        /// dialog opens.
        /// </summary>
        private void DisplayUserInfo()
        {
            _lastMenuScreen = MainWindowCommandType.DisplayCloudCredentials;
            _notificationDialogService.ShowUserDetailsDialog();
        }

        /// <summary>
        /// Shows a TChildView through CompositeService as a fullscreen view in the region named
        /// "FullscreenRegion".
        /// </summary>
        private void DisplayFullscreenDialog<TChildView>()
            where TChildView : ICompositeView =>
            CompositeService.ShowAsFullscreen<TChildView>("FullscreenRegion");

        private void DisplayCloudWebPage()
        {
            _lastMenuScreen = MainWindowCommandType.DisplayCloudCredentials;
            // The login URL is chosen by the current branding type. When the map has no entry,
            // TryGetValue leaves cloudLoginUrl at its default value, and that value is passed to
            // TryOpenUrl as it is.
            CloudEnvironment.CloudLoginUrl.TryGetValue(BrandingFactory.Type, out var cloudLoginUrl);
            if (!WebHelper.TryOpenUrl(cloudLoginUrl))
            {
                // A browser that cannot be opened is only logged. The null fallback keeps a
                // missing resource string from reaching the logger as null.
                EconLogger.Log.Error(AppResources.Msg_CanNotOpenWebBrowser ?? string.Empty);
            }
        }

        private void DisplayYouTubeWebPage()
        {
            // The channel address is read from the localized resources; a missing resource becomes
            // an empty string before the open attempt.
            if (!WebHelper.TryOpenUrl(AppResources.Txt_YouTube_Channel ?? string.Empty))
            {
                EconLogger.Log.Error(AppResources.Msg_CanNotOpenWebBrowser ?? string.Empty);
            }
        }

        /// <summary>
        /// Shows the ESM/MIO configurator for the active file. Each file name gets one cached
        /// configurator in _componentContainerList, so returning to the same file reuses the same
        /// control instead of resolving a new one.
        /// </summary>
        private void DisplayEsmConfig()
        {
            XpaContainerItem currentDataContainer = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

            ComponentContainer? esmComponentContainer =
                _componentContainerList.Find(container => container.Control is EsmMioConfigurator && container.Identifier == XpaDataContainerBase.ActiveContainerName);

            if (esmComponentContainer == null)
            {
                // Gives the container an empty MappedIoConfig when it has none; an existing MIO
                // config is left untouched.
                if (currentDataContainer.MioConfig == null)
                {
                    MappedIoConfig mioConfig = new MappedIoConfig();
                    currentDataContainer.MioConfig = mioConfig;
                }

                EsmMioConfigurator esmMioConfigurator = App.ResolveInstance<EsmMioConfigurator>();

                esmComponentContainer = new ComponentContainer
                {
                    Control = esmMioConfigurator,
                    Identifier = XpaDataContainerBase.ActiveContainerName
                };
                _componentContainerList.Add(esmComponentContainer);
            }

            // The flag must be set after DisableAllTopButtons, because that call resets every
            // activation flag, including this one.
            _lastMenuScreen = MainWindowCommandType.MioEsm;
            Clear();
            DisableAllTopButtons();
            CommandParam.ApplicationFunctionParams.MioEsmActivated = true;
            DisplayInMainDetailSector(esmComponentContainer.Control);
        }

        /// <summary>
        /// Keeps the element in _displayedDetailViewElement, then hands it to the main window
        /// dialog to show.
        /// </summary>
        private void DisplayInMainDetailSector(FrameworkElement controlElement)
        {
            _displayedDetailViewElement = controlElement;
            _mainWindowDialog.DisplayInDetailScreen(controlElement);
        }

        /// <summary>
        /// Resets shared state before another view is shown: the search panel is disabled and the
        /// progress and minimum menu width go to 0. Dispatcher Invoke runs ClearScreen on the UI
        /// thread and waits for it. The null-conditionals turn the call into a no-op when the
        /// dialog or its dispatcher is absent.
        /// </summary>
        private void Clear()
        {
            _searchPanelViewModel.IsEnabled = false;
            CommandParam.ApplicationFunctionParams.ProgressState = 0;
            CommandParam.ApplicationFunctionParams.MinMenuPanelWidth = 0;

            _mainWindowDialog?.ApplicationDispatcher?.Invoke(() => { _mainWindowDialog?.ClearScreen(); });
        }

        /// <summary>
        /// Uses the same caching as the ESM view: one SeatConfigurationView per active file name,
        /// created on first display and reused afterwards.
        /// </summary>
        private void DisplaySeatConfig()
        {
            ComponentContainer? seatComponentContainer =
                _componentContainerList.Find(container => container.Control is SeatConfigurationView && container.Identifier == XpaDataContainerBase.ActiveContainerName);

            if (seatComponentContainer == null)
            {
                XpaContainerItem currentDataContainer = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);

                // Runs only when the container exists but has no seat configuration. The new
                // config is stored as the working configuration, and its Clone() result is stored
                // as SeatConfigurationOriginal.
                if (currentDataContainer != null && currentDataContainer.SeatConfiguration == null)
                {
                    SeatConfig config = new SeatConfig();
                    currentDataContainer.SeatConfiguration = config;
                    currentDataContainer.SeatConfigurationOriginal = config.Clone();
                }

                seatComponentContainer = new ComponentContainer
                {
                    Control = new SeatConfigurationView(),
                    Identifier = XpaDataContainerBase.ActiveContainerName
                };
                _componentContainerList.Add(seatComponentContainer);
            }

            _lastMenuScreen = MainWindowCommandType.SeatConfig;
            Clear();
            DisableAllTopButtons();
            CommandParam.ApplicationFunctionParams.SeatConfigActivated = true;
            DisplayInMainDetailSector(seatComponentContainer.Control);
        }

        /// <summary>
        /// The error history view is not cached; it is resolved from App on each display.
        /// </summary>
        private void DisplayErrorList()
        {
            _lastMenuScreen = MainWindowCommandType.ErrorList;
            Clear();
            DisableAllTopButtons();
            CommandParam.ApplicationFunctionParams.ErrorListActivated = true;
            DisplayInMainDetailSector(App.ResolveInstance<ErrorHistoryView>());
        }

        /// <summary>
        /// Builds the report from the menu tree, the network devices and the active file name. The
        /// ! only silences the compiler's nullable warning and adds no runtime check.
        /// </summary>
        private async Task ExportInSpreadSheet()
        {
            ParamValTextExport excel = App.ResolveInstance<ParamValTextExport>();
            await excel.CreateReport(_menuTreeData, _netTopoDevs, XpaDataContainerBase.ActiveContainerName!);
        }

        private void DisplayDeviceList()
        {
            _lastMenuScreen = MainWindowCommandType.Devicelist;
            Clear();
            DisableAllTopButtons();
            CommandParam.ApplicationFunctionParams.DeviceListActivated = true;

            // The device list view model is resolved and initialized before the layout is resolved
            // and displayed.
            DeviceListViewModel viewModel = App.ResolveInstance<DeviceListViewModel>();
            viewModel.Initialize();

            DisplayInMainDetailSector(App.ResolveInstance<DeviceListLayout>());
        }

        /// <summary>
        /// Opens the web update dialog instead of a detail view; nothing happens when
        /// App.DialogService is null.
        /// </summary>
        private void DisplayFirmwareUpdater()
        {
            if (App.DialogService != null)
            {
                _notificationDialogService.ShowWebUpdateDialog();
            }
        }

        /// <summary>
        /// Writes a MIO mapping to the connected system. While the write runs, DefaultSetsActivated
        /// is set and the toolbar is disabled. It returns Failed when the state machine handler is
        /// missing or the access mode change fails; otherwise it returns the response of the MIO
        /// write.
        /// </summary>
        private async Task<SystemWritingResponse> SendMIOConfigToTargetAsync(MappedIoConfig mioMapping, bool showMessage)
        {
            CommandParam.ApplicationFunctionParams.DefaultSetsActivated = true;
            CommandParam.ApplicationFunctionParams.ToolBarEnabled = false;

            // This early return restores DefaultSetsActivated and ToolBarEnabled itself, because
            // the reset at the end of the method is skipped.
            if (_programmerStateMachineHandler == null)
            {
                EconLogger.Log.Error(@$"State error! {AppResources.Msg_MappedIoWriteError}");
                CommandParam.ApplicationFunctionParams.DefaultSetsActivated = false;
                CommandParam.ApplicationFunctionParams.ToolBarEnabled = true;
                return SystemWritingResponse.Failed;
            }

            // The firmware version is read from the device at index 1 of _netTopoDevs.
            X1SwVersionInfo mainSwVersion = ((X1TopoDevice)_netTopoDevs[1]).MainApplicationSwVersion;
            // Since && binds tighter than ||, the result is true for 1.74 with build 17 or later,
            // for any 1.x above 74, and for major 2 and up. For example, 1.74.16 gives false
            // (PROGRAM), while 1.74.17 and 1.80.0 give true (CONFIGURABLE).
            bool configurableRequired = ((mainSwVersion.Major == 1) && (mainSwVersion.Minor == 74) && (mainSwVersion.Build >= 17) ||
                                         (mainSwVersion.Major == 1) && (mainSwVersion.Minor > 74) ||
                                         (mainSwVersion.Major > 1));

            SystemWritingResponse response;

            // Short-circuiting means only the access mode that matches configurableRequired is
            // requested; if that change fails, the MIO write is not attempted.
            if (configurableRequired && await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.CONFIGURABLE) ||
                !configurableRequired && await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.PROGRAM))
            {
                GobexHandler instance = GobexHandler.GetInstance();

                response = await instance.DoWriteMioConfigAsync(mioMapping);
                if (response == SystemWritingResponse.Success)
                {
                    // The success message is logged only when showMessage is true; a failed write
                    // is logged in every case.
                    if (showMessage)
                        EconLogger.Log.Info(AppResources.Msg_MappedIoWritten);
                }
                else
                    EconLogger.Log.Error(AppResources.Msg_MappedIoWriteError);
            }
            else
            {
                response = SystemWritingResponse.Failed;
            }

            // Reached on every path after the handler check, so the flag and toolbar are restored
            // whether the write succeeded or not.
            CommandParam.ApplicationFunctionParams.DefaultSetsActivated = false;
            CommandParam.ApplicationFunctionParams.ToolBarEnabled = true;
            return response;
        }

        /// <summary>
        /// Returns false for a null mapping. Offline, it stores the mapping into the XPA file;
        /// online, it writes it to the system. It returns true only when the save or the write
        /// reports success.
        /// </summary>
        public virtual async Task<bool> WriteMioDefinitionsAsync(MappedIoConfig mioMapping, bool onlineSystem, string xpaFileName)
        {
            if (mioMapping == null)
            {
                return false;
            }

            if (!onlineSystem)
            {
                try
                {
                    XpaContainerItem currentDataContainer = _xpaDataContainer.Search(xpaFileName);

                    if (currentDataContainer == null)
                    {
                        //if we dont have any options it is bcs of offline mode and we have to load all values from XPA file
                        ParameterHandler xpaParamHandler = new ParameterHandler(EconEnvironment.GetUserName());
                        xpaParamHandler.OnParameterHandlerError += XpaError;

                        try
                        {
                            if (!LoadAndCheckXpaFile(xpaFileName, xpaParamHandler))
                            {
                                return false;
                            }
                        }
                        catch (Exception e)
                        {
                            EconLogger.Log.Error(e);
                            return false;
                        }

                        // The temporary container is built from the loaded file, registered, given
                        // the new mapping and saved back to the same file. It is then removed, so
                        // _xpaDataContainer ends with the same entries it started with.
                        currentDataContainer = XpaDataContainer.CreateDataContainerItem(xpaParamHandler, EconEnvironment.GetVersionsInfo);
                        currentDataContainer.Identifier = xpaFileName;
                        _xpaDataContainer.Add(currentDataContainer);
                        currentDataContainer.MioConfig = mioMapping;
                        _xpaDataContainer.Change(currentDataContainer);
                        SaveToXpa(currentDataContainer, xpaFileName);

                        _xpaDataContainer.Remove(xpaFileName);
                        return true;
                    }
                    currentDataContainer.MioConfig = mioMapping;
                    // An open container is saved through the save-as flow; its result is
                    // returned.
                    return AssignToSaveXpaFileAs(false);
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                    return false;
                }
            }
            else
            {
                // The wait notification is started on a pool thread and not awaited, so the write
                // begins at once; the notification is closed after the write whatever its result.
                _ = Task.Run(() =>
                {
                    _notificationDialogService.ShowNotificationDialog(NotificationType.Warning, AppResources.Msg_Wait_Settings_BeingSaved, NotificationDialogButton.None);
                });

                // showMessage is false, so success is not logged here; errors are still logged
                // inside SendMIOConfigToTargetAsync.
                SystemWritingResponse response = await SendMIOConfigToTargetAsync(mioMapping, false);

                _notificationDialogService.CloseNotification();

                return response == SystemWritingResponse.Success;
            }
        }

        /// <summary>
        /// When not connected, it returns an already completed Failed result without writing.
        /// Otherwise it sends the seat configuration of XpaDataContainerBase.Current() with
        /// forceNewFormat left false, which means the legacy form.
        /// </summary>
        private Task<SystemWritingResponse> WriteClonedSeatParam()
        {
            if (!_connected)
            {
                return Task.Run(() => SystemWritingResponse.Failed);
            }
            XpaContainerItem currentDataContainer = XpaDataContainerBase.Current();

            return SendSeatConfigToTargetAsync(currentDataContainer.SeatConfiguration, false);
        }

        private Task<SystemWritingResponse> WriteMioConfig()
        {
            // The editor model is cleaned up before it is written: the one the ESM/MIO screen of the
            // active file edited, or, when that screen was not opened, a new one read from the file.
            EsmMioViewModel esmMioViewModel =
                _componentContainerList.Find(container => container.Control is EsmMioConfigurator && container.Identifier == XpaDataContainerBase.ActiveContainerName)
                    ?.Control.DataContext as EsmMioViewModel;
            // The cleaned model is what gets written, with no success message.
            MappedIoConfig config = (esmMioViewModel ?? App.ResolveInstance<EsmMioViewModel>()).CleanUpModel();
            return SendMIOConfigToTargetAsync(config, false);
        }

        /// <summary>
        /// Writes a seat configuration to the connected system. It uses the same version rule,
        /// access mode change and flag handling as the MIO write, and returns Failed, with the
        /// flags restored, when the mode change fails.
        /// </summary>
        private async Task<SystemWritingResponse> SendSeatConfigToTargetAsync(SeatConfig seatConfig, bool showMessage, bool forceNewFormat = false)
        {
            CommandParam.ApplicationFunctionParams.DefaultSetsActivated = true;
            CommandParam.ApplicationFunctionParams.ToolBarEnabled = false;
            X1SwVersionInfo mainSwVersion = ((X1TopoDevice)_netTopoDevs[1]).MainApplicationSwVersion;

            bool configurableRequired = (mainSwVersion.Major == 1 && mainSwVersion.Minor == 74 && mainSwVersion.Build >= 17) ||
                                        (mainSwVersion.Major == 1 && mainSwVersion.Minor > 74) ||
                                        (mainSwVersion.Major > 1);

            // Again only the access mode that matches configurableRequired is requested; a failed
            // change skips the write.
            if (!configurableRequired && !await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.PROGRAM) ||
                configurableRequired && !await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.CONFIGURABLE))
            {
                CommandParam.ApplicationFunctionParams.DefaultSetsActivated = false;
                CommandParam.ApplicationFunctionParams.ToolBarEnabled = true;
                return SystemWritingResponse.Failed;
            }

            GobexHandler instance = GobexHandler.GetInstance();

            // The write receives the result of Clone() when forceNewFormat is true and of
            // CloneToLegacy() otherwise, never seatConfig itself.
            SystemWritingResponse response =
                await instance.DoWriteSeatConfigValueAsync(forceNewFormat ? seatConfig.Clone() : seatConfig.CloneToLegacy());

            switch (response)
            {
                case SystemWritingResponse.Success:
                    if (showMessage)
                        EconLogger.Log.Info(AppResources.Msg_SeatDataWritten);
                    break;
                // Aborted is logged as a size overrun and the programmer is switched back to
                // NORMAL; any other non-success response is only logged.
                case SystemWritingResponse.Aborted:
                    EconLogger.Log.Error("Seat config system upload aborted due to size exceeded!");
                    await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.NORMAL);
                    break;
                default:
                    EconLogger.Log.Error(AppResources.Msg_SeatDataWriteError);
                    break;
            }

            CommandParam.ApplicationFunctionParams.DefaultSetsActivated = false;
            CommandParam.ApplicationFunctionParams.ToolBarEnabled = true;
            return response;
        }

        /// <summary>
        /// Offline, it writes the seat config into the XPA file the same way as
        /// WriteMioDefinitionsAsync: a temporary container if the file is not open, otherwise the
        /// save-as flow. Online, it writes to the system. It returns true only on a successful save
        /// or a Success response.
        /// </summary>
        internal async Task<bool> SendSeatConfigToTarget(SeatConfig config, bool onlineSystem, bool forceNewFormat, string xpaFileName)
        {
            XpaContainerItem currentDataContainer = _xpaDataContainer.Search(xpaFileName);

            if (!onlineSystem)
            {
                if (currentDataContainer == null)
                {
                    //if we dont have any options it is bcs of offline mode and we have to load all values from XPA file
                    ParameterHandler xpaParamHandler = new ParameterHandler(EconEnvironment.GetUserName());
                    xpaParamHandler.OnParameterHandlerError += XpaError;

                    try
                    {
                        if (!LoadAndCheckXpaFile(xpaFileName, xpaParamHandler))
                        {
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        return false;
                    }

                    currentDataContainer = XpaDataContainer.CreateDataContainerItem(xpaParamHandler, EconEnvironment.GetVersionsInfo);
                    currentDataContainer.SeatConfiguration = config;
                    currentDataContainer.Identifier = xpaFileName;
                    _xpaDataContainer.Add(currentDataContainer);
                    SaveToXpa(currentDataContainer, xpaFileName);

                    _xpaDataContainer.Remove(xpaFileName);
                    return true;
                }
                // An open container takes the new config, and the save-as result decides the
                // return value.
                currentDataContainer.SeatConfiguration = config;
                if (!AssignToSaveXpaFileAs(false))
                {
                    return false;
                }
                return true;
            }

            // The container keeps the new config even when the connection check below returns
            // false without writing.
            currentDataContainer.SeatConfiguration = config;
            if(!_connected)
            {
                return false;
            }

            _ = Task.Run(() =>
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Warning, AppResources.Msg_Wait_Settings_BeingSaved, NotificationDialogButton.None);
            });

            SystemWritingResponse response = await SendSeatConfigToTargetAsync(config, false, forceNewFormat);
            
            _notificationDialogService.CloseNotification();

            // Only Failed opens the error dialog; Aborted also returns false, but it was only
            // logged inside SendSeatConfigToTargetAsync.
            if (response == SystemWritingResponse.Failed)
            {
                _notificationDialogService.ShowNotificationDialog(NotificationType.Error, AppResources.Msg_SeatDataWriteError);
                EconLogger.Log.Error(AppResources.Msg_SeatDataWriteError);
            }

            return response == SystemWritingResponse.Success;
        }

        /// <summary>
        /// Clears every screen activation flag, including DefaultSetsActivated, and then refreshes
        /// the change-to-normal state. Display methods call this first and then set their own flag.
        /// </summary>
        private void DisableAllTopButtons()
        {
            CommandParam.ApplicationFunctionParams.ParameterActivated = false;
            CommandParam.ApplicationFunctionParams.SeatConfigActivated = false;
            CommandParam.ApplicationFunctionParams.MioEsmActivated = false;
            CommandParam.ApplicationFunctionParams.PhotoAlbumManagerActivated = false;
            CommandParam.ApplicationFunctionParams.DeviceListActivated = false;
            CommandParam.ApplicationFunctionParams.ErrorListActivated = false;
            CommandParam.ApplicationFunctionParams.FirmwareUpdateActivated = false;
            CommandParam.ApplicationFunctionParams.CloudOnlineActivated = false;
            CommandParam.ApplicationFunctionParams.BatteryStatisticsActivated = false;
            CommandParam.ApplicationFunctionParams.MonitoringActivated = false;
            CommandParam.ApplicationFunctionParams.InfraredActivated = false;
            CommandParam.ApplicationFunctionParams.AccessLogActivated = false;
            CommandParam.ApplicationFunctionParams.DefaultSetsActivated = false;

            CommandParam.ApplicationFunctionParams.RefreshChangeToNormalEnabled();
        }

        /// <summary>
        /// Keeps each active screen flag only while the feature translator reports its feature as
        /// Visible; flags that are already false stay false. ParameterActivated,
        /// DeviceListActivated, CloudOnlineActivated and DefaultSetsActivated are not checked.
        /// </summary>
        private void DisableHiddenTopButtons()
        {
            FeatureVisibilityTranslator translator = App.ResolveInstance<FeatureVisibilityTranslator>();
            AppFunctionParams appFunctionParams = CommandParam.ApplicationFunctionParams;

            if (appFunctionParams.SeatConfigActivated)
            {
                appFunctionParams.SeatConfigActivated = translator[FeatureType.Seat] == Visibility.Visible;
            }

            if (appFunctionParams.MioEsmActivated)
            {
                appFunctionParams.MioEsmActivated = translator[FeatureType.MIO] == Visibility.Visible;
            }

            if (appFunctionParams.PhotoAlbumManagerActivated)
            {
                appFunctionParams.PhotoAlbumManagerActivated = translator[FeatureType.PhotoAlbum] == Visibility.Visible;
            }

            if (appFunctionParams.InfraredActivated)
            {
                appFunctionParams.InfraredActivated = translator[FeatureType.InfraRed] == Visibility.Visible;
            }

            if (appFunctionParams.ErrorListActivated)
            {
                appFunctionParams.ErrorListActivated = translator[FeatureType.ErrorList] == Visibility.Visible;
            }

            if (appFunctionParams.MonitoringActivated)
            {
                appFunctionParams.MonitoringActivated = translator[FeatureType.Monitoring] == Visibility.Visible;
            }

            if (appFunctionParams.BatteryStatisticsActivated)
            {
                appFunctionParams.BatteryStatisticsActivated = translator[FeatureType.BatteryStatistics] == Visibility.Visible;
            }

            if (appFunctionParams.FirmwareUpdateActivated)
            {
                appFunctionParams.FirmwareUpdateActivated = translator[FeatureType.FirmwareUpdate] == Visibility.Visible;
            }

            if (appFunctionParams.AccessLogActivated)
            {
                appFunctionParams.AccessLogActivated = translator[FeatureType.AccessLogActivated] == Visibility.Visible;
            }

            // In WPF, Visibility.Visible is 0, so any other value means hidden or collapsed. The
            // remote display is closed only when it is currently shown.
            if (translator[FeatureType.RemoteDisplay] != 0 && RemoteDisplayView.IsShown)
            {
                CloseRemoteDisplay();
            }
        }

        /// <summary>
        /// The first true flag in this order decides the view; for example, with both
        /// SeatConfigActivated and ErrorListActivated set, the seat configuration is shown.
        /// CloudOnlineActivated and the case with no flag set both lead to the parameter settings.
        /// </summary>
        private void DisplaySelectedControl()
        {
            if (CommandParam.ApplicationFunctionParams.ParameterActivated)
            {
                DisplayParameterSettings();
            }
            else if (CommandParam.ApplicationFunctionParams.SeatConfigActivated)
            {
                DisplaySeatConfig();
            }
            else if (CommandParam.ApplicationFunctionParams.MioEsmActivated)
            {
                DisplayEsmConfig();
            }
            else if (CommandParam.ApplicationFunctionParams.PhotoAlbumManagerActivated)
            {
                DisplayPhotoAlbumManager();
            }
            else if (CommandParam.ApplicationFunctionParams.DeviceListActivated)
            {
                DisplayDeviceList();
            }
            else if (CommandParam.ApplicationFunctionParams.ErrorListActivated)
            {
                DisplayErrorList();
            }
            else if (CommandParam.ApplicationFunctionParams.FirmwareUpdateActivated)
            {
                // This branch opens the firmware update dialog and leaves the current detail view
                // as it is.
                DisplayFirmwareUpdater();
            }
            else if (CommandParam.ApplicationFunctionParams.CloudOnlineActivated)
            {
                DisplayParameterSettings();
            }
            else if (CommandParam.ApplicationFunctionParams.BatteryStatisticsActivated)
            {
                DisplayBatteryStatistics();
            }
            else if (CommandParam.ApplicationFunctionParams.MonitoringActivated)
            {
                DisplayMonitoring();
            }
            else if (CommandParam.ApplicationFunctionParams.InfraredActivated)
            {
                DisplayInfrared();
            }
            else if (CommandParam.ApplicationFunctionParams.AccessLogActivated)
            {
                DisplayAccessAndChangeLog();
            }
            else if (CommandParam.ApplicationFunctionParams.DefaultSetsActivated)
            {
                // Reached only when no earlier flag is set, because DefaultSetsActivated comes
                // last in the chain.
                DisplayDefaultSettings();
            }
            else
            {
                DisplayParameterSettings();
            }
        }
        #endregion DetailSector
    }
}
