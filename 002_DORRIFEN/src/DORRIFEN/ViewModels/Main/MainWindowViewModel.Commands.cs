/*
 * Manages the tabs of loaded XPA files and routes every main-window toolbar and menu command.
 * CreateCommand puts one MainWindowCommand, whose Function is Command, into CommandParam and the
 * search panel. Command passes each non-None value to InvokeButtonCommandEvent, which awaits
 * ExecuteCommand and then refreshes the change-to-normal flag. For tabs, SelectNewXPATab makes a
 * data container active, checks its brand, and either binds the container's data or removes the
 * tab through DeleteXPATab. DeleteXPATab saves the file, drops its container and tab, and selects
 * another tab. All of these share the provider's tab list,
 * XpaDataContainerBase.ActiveContainerName and the CommandParam.ApplicationFunctionParams flags.
 */
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.DataTypes.Enums;
using DORRIFEN.DataTypes.Enums.Cloud;
using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.Logic;
using DORRIFEN.Models.Monitoring;
using DORRIFEN.ViewModels.Monitoring;
using DORRIFEN.ViewModels.ParameterSettings;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalviTix.CanOpen;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Core.Logic.XPAHandler;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Views.Main;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.Dialogs;
using DORRIFEN.DataTypes.Enums.Dialogs;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Logic.Branded;
using Jalvetia.Econ.Core.Utilities;
using DORRIFEN.Data;
using System.Diagnostics;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Windows.Threading;
using ImTools;
using Core.Logic.XPAHandler.Data;
using jalvetia.x1menutree.v00;
using jalvetia_ex1_branding_PB;
using DORRIFEN.Views.Monitoring;
using DORRIFEN.Views.ParameterSettings;
using DORRIFEN.Views.RemoteDisplay;

namespace DORRIFEN.ViewModels.Main
{
    public partial class MainWindowViewModel : DisposableBaseViewModel
    {
        #region Methods

        /// <summary>
        /// Finds the first tab whose FileName exactly equals the identifier and sets its dirty
        /// flag. Nothing happens when no tab has that name.
        /// </summary>
        private void UpdateXpaTabItemStatusIndicator(string containerIdentifier, bool isDirty)
        {
            // update status indicator on tab
            var item = _xpaInfoProvider.GetXpaTabs.FindFirst(x => x.FileName == containerIdentifier);
            if (item != null)
            {
                item.IsDirty = isDirty;
            }
        }

        /// <summary>
        /// Returns false only when TrySaveXpa returns false. If the tab list is null or empty,
        /// nothing is removed, but the close is still logged and true is returned.
        /// </summary>
        public bool DeleteXPATab(string fileName)
        {
            var currentItems = _xpaInfoProvider.GetXpaTabs;
            if (currentItems != null && currentItems.Count > 0)
            {
                // Saving is tried before any state is torn down, so a refused save leaves the tab,
                // its container and the active selection as they were.
                if (!TrySaveXpa(fileName)) return false;

                // The close event is published and the view is cleared before the file's data
                // container and tab entry are removed.
                CurrentEventAggregator?.GetEvent<CloseTabEvent>().Publish();
                Clear();
                _xpaDataContainer.Remove(fileName);

                _xpaInfoProvider.RemoveXpaTab(fileName);
                CommandParam.ApplicationFunctionParams.XPAFileLoaded = false;

                // Rebuilt from the provider's list after the removal, so the collection holds only
                // the remaining tabs.
                LoadedXpaFiles = new ObservableCollection<XpaTabItem>(_xpaInfoProvider.GetXpaTabs);

                var count = _xpaInfoProvider.GetXpaTabs.Count;

                if (count > 0)
                {
                    // After a regular file tab is closed, the last remaining tab is selected. For
                    // example, with 3 tabs left, the index becomes 2 and the file at position 2 is
                    // forced active. After the online-system tab is closed, the first remaining
                    // tab is selected and the index is set to 1.
                    if (!IsOnlineSystemTab(fileName))
                    {
                        CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex = count - 1;
                        // force is true so that SelectNewXPATab does not return early when
                        // ActiveContainerName already equals that file name.
                        SelectNewXPATab(_xpaInfoProvider.GetActiveXpaFile(count - 1), true);
                    }
                    else
                    {
                        _dataLoaded = true;
                        if (CommandParam.ApplicationFunctionParams != null)
                        {
                            CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex = 1;
                        }
                        if (_mainWindowDialog != null)
                        {
                            // The first remaining tab is selected only when _mainWindowDialog is
                            // set. Otherwise only the index and _dataLoaded change.
                            SelectNewXPATab(_xpaInfoProvider.GetXpaTabs.First().FileName,true);
                        }
                    }

                    EnableApplicationFunctions();
                }

                // Together with the else branch below, cloning ends up disabled after any
                // deletion. The exception is when no tabs remain and no device is connected; in
                // that case the clone flag is left as it was.
                if (count == 1)
                {
                    CommandParam.ApplicationFunctionParams.SetCloneEnabled = false;
                }

                // A full reset happens only when the last tab is gone and no device is connected.
                // Metadata is cleared, the active container name is emptied, the top buttons are
                // disabled, the access level is reset and the online-system flag is cleared.
                if (count == 0 && !_connected)
                {
                    ClearMetaData();
                    EnableApplicationFunctions();
                    XpaDataContainerBase.ActiveContainerName = string.Empty;
                    DisableAllTopButtons();
                    _brandAccessLevelService.ResetAccessLevel();
                    CommandParam.ApplicationFunctionParams.IsOnlineSystem = false;
                }
                else
                {
                    CommandParam.ApplicationFunctionParams.SetCloneEnabled = false;
                }
            }

            EconLogger.Log.Trace($"XPA File '{fileName}' closed");
            return true;
        }

        public void ClearSearch()
        {
            _searchPanelViewModel.SearchText = string.Empty;
        }

        /// <summary>
        /// A null or empty name does nothing. A recent file that no longer exists on disk is
        /// logged, reported in a warning dialog and removed from the recent list. The recent-files
        /// entry is disabled once that list is empty. A file that RecentFileAlreadyLoaded reports
        /// as loaded is not opened again.
        /// </summary>
        public async Task LoadRecentFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            if (!File.Exists(fileName))
            {
                EconLogger.Log.Info(AppResources.Msg_FileNotExists);
                _notificationDialogService.ShowNotificationDialog(
                    NotificationType.Warning,
                    AppResources.Msg_FileNotExists,
                    NotificationDialogButton.Ok);
                _xpaInfoProvider.RemoveRecentFile(fileName);
                CommandParam.ApplicationFunctionParams.RecentFilesEnabled = _xpaInfoProvider.RecentFiles.Count > 0;
                return;
            }

            if (!RecentFileAlreadyLoaded(fileName))
            {
                // A file opened from the recent list is treated as a regular file tab, not the
                // online-system tab.
                _isOnlineSystem = false;
                AddXpaTabSheet(fileName);
                // Cloning is enabled only while _connected is true and RemoteConnected is false.
                CommandParam.ApplicationFunctionParams.SetCloneEnabled = _connected && !RemoteConnected;
                await LoadXpaFile(fileName);
                // The index is read after LoadXpaFile has been awaited, so it is the tab's
                // position once loading has finished.
                CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(fileName);
            }
        }

        /// <summary>
        /// Returns early when the file is already active and force is false, or when the name is
        /// null or empty. Otherwise it compares the container's header brand with the current
        /// brand. On a match with a valid brand, the container is bound and shown. On a mismatch,
        /// the tab is deleted, and DeleteXPATab may call back into this method for another
        /// remaining tab.
        /// </summary>
        public void SelectNewXPATab(string fileName, bool force = false)
        {
            if (XpaDataContainerBase.ActiveContainerName == fileName && !force)
            {
                return;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                // A missing container service or an unknown name returns before any state changes,
                // so ActiveContainerName keeps its previous value.
                var container = _xpaDataContainer?.Search(fileName);
                if (container == null) { return; }

                _isOnlineSystem = IsOnlineSystemTab(fileName);

                XpaDataContainerBase.ActiveContainerName = fileName;
                // The clone flag is set first from the online-system state and is set again after
                // the brand check passes.
                CommandParam.ApplicationFunctionParams.SetCloneEnabled = !_isOnlineSystem && !RemoteConnected ;
                CommandParam.ApplicationFunctionParams.IsOnlineSystem = _isOnlineSystem;

                SetAccessLevelBrand(container.XpaHeaderData);

                // The header's BrandId goes into oemId. PreProcessBrandData receives this object
                // unless the current brand Id equals 61423. The comparison below reads oemId after
                // that call.
                var deviceBranding = new DeviceBranding { oemId = container.XpaHeaderData.BrandId };

                if (_brandAccessLevelService.CurrentBrand.Id != 61423u)
                {
                    _brandAccessLevelService.CurrentProcess.PreProcessBrandData(deviceBranding);
                }

                if (_brandAccessLevelService.CurrentBrand.Id == deviceBranding.oemId
                    && _brandAccessLevelService.BrandIsValid)
                {
                    // The container's data is bound first, then the selected control is displayed,
                    // then the tab index and clone flag are updated.
                    XpaDataBinding(container, fileName);
                    DisplaySelectedControl();
                    CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(fileName);
                    // Cloning needs a connection, no remote link and an index above 0. For
                    // example, index 0 disables cloning even while connected.
                    CommandParam.ApplicationFunctionParams.SetCloneEnabled = _connected && !RemoteConnected && CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex > 0;
                }
                else
                {
                    // A tab whose header brand does not match the current brand, or whose brand is
                    // invalid, is closed, which includes the save step.
                    DeleteXPATab(fileName);
                }
            }
        }

        /// <summary>
        /// Builds a new XpaContainerItem from firmware data. It creates text storage for the
        /// current language, gives that storage to the model and monitor roots, and loads text and
        /// help dictionaries for each additional language. It fills the header from the current
        /// brand, loading a default branding dated today when no brand is current.
        /// </summary>
        private XpaContainerItem CurrentXpaContainerItemData(FirmwareData firmwareData)
        {
            var currentTexts = new SystemLanguageStorage(firmwareData._defaultTextDictStorage,
                firmwareData._activeTextDictStorage,
                firmwareData._defaultHelpTextDictStorage,
                firmwareData._activeHelpTextDictStorage,
                ProtoApplicationContext.CurrentLanguage);

            // Keyed by language. Dictionary.Add throws if AdditionalLanguages yields the same
            // language twice.
            var additionalTexts = new Dictionary<ELanguage, Dictionary<uint, string>>();
            var additionalHelp = new Dictionary<ELanguage, Dictionary<uint, string>>();

            foreach (var language in FilePreloadContentProvider.AdditionalLanguages)
            {
                var texts = FilePreloadContentProvider.DoDeserializeTextsFileToDict(language);
                var help = FilePreloadContentProvider.DoSerializeHelpfileToDict(language);
                additionalTexts.Add(language, texts);
                additionalHelp.Add(language, help);
            }

            // Both the parameter model tree and the monitor tree are given the same text storage
            // object built above.
            firmwareData.Modelroot.SetTextContainer(currentTexts);
            firmwareData.Monitorroot.SetTextContainer(currentTexts);

            var currentBrand = _brandAccessLevelService?.CurrentBrand;
            // When the brand service is null or has no current brand, a default branding with
            // today's date and fixed id and serial values is loaded through the resolved
            // IBrandAccessLevelService. The current brand is then read again.
            if (currentBrand == null)
            {
                var today = DateTime.Now.Date;
                var defaultBranding = new DeviceBranding
                {
                    date = new jalvetia_ex1_branding_PB.Date
                    {
                        year = (uint)today.Year,
                        month = (uint)today.Month,
                        day = (uint)today.Day
                    },
                    oemId = 9u,
                    brandingSerial = 65536u,
                    deviceIdentity = new DeviceIdentity { index = 1u },
                    systemBranding = new SystemBranding()
                };

                App.ResolveInstance<IBrandAccessLevelService>().LoadDeviceBranding(defaultBranding);
                currentBrand = _brandAccessLevelService.CurrentBrand;
            }

            // The capacity is preset to the device count. Each entry is cast to X1TopoDevice, and
            // an entry of any other type throws InvalidCastException.
            var deviceList = new List<X1TopoDevice>(_netTopoDevs.Count);
            foreach (var device in _netTopoDevs)
            {
                deviceList.Add((X1TopoDevice)device);
            }

            // The header is generated from the current brand's id, date and serial. TextContainer
            // gets a new SystemLanguageStorage built from currentTexts, a separate object from the
            // one set on the roots. HasChanged starts as true.
            return new XpaContainerItem
            {
                XpaHeaderData = XpaDataContainer.getInstance().GenerateXpaHeader(
                    currentBrand.Id,
                    currentBrand.Year,
                    currentBrand.Month,
                    currentBrand.Day,
                    currentBrand.BrandingSerial),
                SystemXfwList = firmwareData.SystemsXfw,
                Modelroot = firmwareData.Modelroot,
                Monitorroot = firmwareData.Monitorroot,
                SeatConfiguration = firmwareData.SeatConfig,
                SeatConfigurationOriginal = firmwareData.SeatConfig.Clone(),
                MioConfig = firmwareData.MioConfig,
                MenuTree = firmwareData.LoadedMenuLevels,
                MonitorTree = firmwareData.LoadedMonitorLevels,
                BatteryStatistics = firmwareData.BatteryStatistics,
                ExceptionData = _exceptionData,
                DeviceList = deviceList,
                ParameterValueData = ParameterValueHandler.ParameterValueData,
                CurrentLanguage = ProtoApplicationContext.CurrentLanguage,
                TextContainer = new SystemLanguageStorage(currentTexts),
                AdditionalText = additionalTexts,
                AdditionalHelp = additionalHelp,
                MetaStore = firmwareData.MetaStore,
                SeatPresets = firmwareData.SeatPresets,
                SeatPresetUpdateNr = firmwareData.SeatPresetsUpdateNo,
                StrParameter = ParameterValueHandler.GetStringParameterList(firmwareData.Modelroot),
                Version = _version,
                FilePreloadContentContainer = FilePreloadContentContainer.CreateContainer(),
                HasChanged = true
            };

        }
        /// <summary>
        /// Compares only the file-name part, without its directory, case-insensitively against
        /// OnlineSystem.XPA. For example, C:\data\onlinesystem.xpa matches. A null name throws on
        /// ToUpper.
        /// </summary>
        private static bool IsOnlineSystemTab(string fileName)
        {
            return Path.GetFileName(fileName.ToUpper()) == "OnlineSystem.XPA".ToUpper();
        }

        /// <summary>
        /// One MainWindowCommand instance is shared by CommandParam and the search panel, so
        /// commands from both go through Command. This must run before either of them raises a
        /// command.
        /// </summary>
        private void CreateCommand()
        {
            var commandGroup = new MainWindowCommand
            {
                Function = Command
            };

            CommandParam.MainWindowCommand = commandGroup;
            CommandParam.OpenXpaFileCommand = _openXpaFileModelCommand;

            _searchPanelViewModel.MainWindowCommand = commandGroup;
        }

        /// <summary>
        /// Returns false only for None. For any other value, it starts the asynchronous work and
        /// returns true before that work finishes.
        /// </summary>
        private bool Command(MainWindowCommandType parameter)
        {
            if (parameter == MainWindowCommandType.None) return false;

            InvokeButtonCommandEvent(parameter);

            return true;
        }

        /// <summary>
        /// async void, so callers cannot await it. The change-to-normal flag is refreshed only
        /// after the command has completed, so it reflects the state the command left behind.
        /// </summary>
        private async void InvokeButtonCommandEvent(MainWindowCommandType commandType)
        {
            await ExecuteCommand(commandType);
            CommandParam.ApplicationFunctionParams.RefreshChangeToNormalEnabled();
        }

        private async Task ExecuteCommand(MainWindowCommandType commandType)
        {
            switch (commandType)
            {
                case MainWindowCommandType.ConnectCan:
                case MainWindowCommandType.ConnectBluetooth:
                case MainWindowCommandType.ConnectRemote:
                    // The three connect commands act as a toggle. While connected, any of them
                    // disconnects, whatever its type. Otherwise exactly one of the checks below
                    // matches and connects with the matching type.
                    if (_connected)
                    {
                        DoDisconnect();
                        break;
                    }
                    if (commandType.Equals(MainWindowCommandType.ConnectCan))
                    {
                        await DoConnect(ConnectingType.Can);
                    }

                    if (commandType.Equals(MainWindowCommandType.ConnectBluetooth))
                    {
                        await DoConnect(ConnectingType.Bluetooth);
                    }

                    if (commandType.Equals(MainWindowCommandType.ConnectRemote))
                    {
                        await DoConnect(ConnectingType.Remote);
                    }
                    break;
                case MainWindowCommandType.LoadXpa:
                    await OpenXpaFile();
                    break;
                case MainWindowCommandType.SaveXpaAs:
                    AssignToSaveXpaFileAs(true);
                    break;
                case MainWindowCommandType.SaveXpa:
                    AssignToSaveXpaFile();
                    break;
                case MainWindowCommandType.XpaClone:
                    await XpaClone();
                    break;
                case MainWindowCommandType.XPAFullClone:
                    await XPAFullClone();
                    break;
                case MainWindowCommandType.ClockSettingTime:
                    DoClockSetting();
                    break;
                case MainWindowCommandType.XpaLanguages:
                    // The synchronous language step runs before the asynchronous change handler is
                    // awaited.
                    DoXpaLanguages();
                    await XpaLanguagesChanged();
                    break;
                case MainWindowCommandType.Devicelist:
                    DisplayDeviceList();
                    break;
                case MainWindowCommandType.TextExport:
                    await ExportInSpreadSheet();
                    break;
                case MainWindowCommandType.ErrorList:
                    await RefreshErrorHistory();
                    break;
                case MainWindowCommandType.FirmwareUpdate:
                    DisplayFirmwareUpdater();
                    break;
                case MainWindowCommandType.Monitor:
                    DisplayMonitoring();
                    break;
                case MainWindowCommandType.Parameter:
                    DisplayParameterSettings();
                    break;
                case MainWindowCommandType.ProgrammerStateNorm:
                    _programmerStateMachineHandler?.CallTriggerNormalMode();
                    break;
                case MainWindowCommandType.SeatConfig:
                    DisplaySeatConfig();
                    break;
                case MainWindowCommandType.DeleteCache:
                    _caching?.ClearCache();
                    break;
                case MainWindowCommandType.YouTube:
                    DisplayYouTubeWebPage();
                    break;
                case MainWindowCommandType.About:
                    DisplayAboutBox();
                    break;
                case MainWindowCommandType.WebUpdate:
                    DisplayWebUpdater();
                    break;
                case MainWindowCommandType.PhotoAlbumManager:
                    DisplayPhotoAlbumManager();
                    break;
                case MainWindowCommandType.BatteryStatistics:
                    DisplayBatteryStatistics();
                    break;

                case MainWindowCommandType.Infrared:
                    DisplayInfrared();
                    break;
                // When monitoring is shown, its side menu is updated from AllLevelsVisible. The
                // parameter view is refreshed and redisplayed only while it is the displayed
                // element. For any other displayed element, including monitoring,
                // ReleaseParameterSettingsView is called.
                case MainWindowCommandType.ParameterSettingsVisibilityChanged:
                    if (_displayedDetailViewElement is MonitoringView)
                    {
                        (((MonitoringView)_displayedDetailViewElement).DataContext as MonitoringViewModel).UpdateSideMenu(ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible);
                    }
                    if (_displayedDetailViewElement is ParameterSettingsView)
                    {
                        RefreshModels();
                        DisplaySelectedControl();
                    }
                    else
                    {
                        ReleaseParameterSettingsView();
                    }
                    break;
                // All eight access-level commands call SetAccessLevel with the command value
                // itself.
                case MainWindowCommandType.AccessLevel_EE_AL_USER:
                case MainWindowCommandType.AccessLevel_EE_AL_SERVICE:
                case MainWindowCommandType.AccessLevel_EE_AL_DEALER:
                case MainWindowCommandType.AccessLevel_EE_AL_SUBSIDIARY:
                case MainWindowCommandType.AccessLevel_EE_AL_OEM:
                case MainWindowCommandType.AccessLevel_EE_AL_FACTORY:
                case MainWindowCommandType.AccessLevel_EE_AL_DEVELOPER:
                case MainWindowCommandType.AccessLevel_EE_AL_PROVIDER:
                    SetAccessLevel(commandType);
                    break;
                // The connection-type commands only store a driver constant in the settings, and
                // do nothing when the settings are null. No connect or disconnect happens here.
                case MainWindowCommandType.ConnectionType_NotSet:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.ConfigType = CanDriverApi.CONN_NOT_SET;
                    }

                    break;
                case MainWindowCommandType.ConnectionType_CanfoxSontheim:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.ConfigType = CanDriverApi.CONN_CANFOX_SONTHEIM;
                    }

                    break;
                case MainWindowCommandType.ConnectionType_PeakPci:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.ConfigType = CanDriverApi.CONN_PCAN_PCI;
                    }

                    break;
                case MainWindowCommandType.ConnectionType_PeakUsb:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.ConfigType = CanDriverApi.CONN_PCAN_USB;
                    }

                    break;
                case MainWindowCommandType.ConnectionType_SimBus:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.ConfigType = CanDriverApi.CONN_SIM;
                    }

                    break;
                // Each language command sets the new language only when SaveBeforeLanguageChange
                // returns true. Otherwise RefreshLanguageCheckmarks is called on the settings.
                case MainWindowCommandType.Language_English:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        if (SaveBeforeLanguageChange())
                        {
                            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
                        }
                        else
                        {
                            ApplicationStettingsProvider.ApplicationSettings.RefreshLanguageCheckmarks();
                        }
                    }

                    break;
                case MainWindowCommandType.Language_Deutsch:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        if (SaveBeforeLanguageChange())
                        {
                            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_DEUTSCH;
                        }
                        else
                        {
                            ApplicationStettingsProvider.ApplicationSettings.RefreshLanguageCheckmarks();
                        }
                    }

                    break;
                case MainWindowCommandType.Language_Italiano:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        if (SaveBeforeLanguageChange())
                        {
                            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_ITALIANO;
                        }
                        else
                        {
                            ApplicationStettingsProvider.ApplicationSettings.RefreshLanguageCheckmarks();
                        }
                    }

                    break;
                case MainWindowCommandType.Language_Francaise:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        if (SaveBeforeLanguageChange())
                        {
                            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_FRANCAIS;
                        }
                        else
                        {
                            ApplicationStettingsProvider.ApplicationSettings.RefreshLanguageCheckmarks();
                        }
                    }

                    break;
                case MainWindowCommandType.Language_Espanol:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        if (SaveBeforeLanguageChange())
                        {
                            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_ESPANOL;
                        }
                        else
                        {
                            ApplicationStettingsProvider.ApplicationSettings.RefreshLanguageCheckmarks();
                        }
                    }

                    break;
                case MainWindowCommandType.BackAngleStandard:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.BackAngleConfiguration = BackAngleType.Standard;
                    }
                    break;
                case MainWindowCommandType.BackAngleLegacy:
                    if (ApplicationStettingsProvider.ApplicationSettings != null)
                    {
                        ApplicationStettingsProvider.ApplicationSettings.BackAngleConfiguration = BackAngleType.Legacy;
                    }
                    break;
                case MainWindowCommandType.LoginToCloud:
                    // Publishes a disconnect event and then a logout status before showing the
                    // cloud login.
                    CurrentEventAggregator.GetEvent<DataTypes.Events.Comm.DisconnectEvent>().Publish(new DataTypes.Events.Comm.DisconnectEventArgs { });
                    CurrentEventAggregator.GetEvent<DataTypes.Events.Cloud.UserAuthenticationChangedEvent>().Publish(new DataTypes.Events.Cloud.UserAuthenticationChangedEventArgs { AuthenticationStatus  = UserAuthenticationStatus.Logout });


                    _uiCloudService.ShowLogin();
                    break;
                case MainWindowCommandType.FactoryDefault:
                    ReturnToFactoryDefault();
                    break;
                case MainWindowCommandType.UploadChairConfiguration:
                    SendConfigurationToCloud();
                    break;
                case MainWindowCommandType.UploadErrorHistory:
                    SendDiagosticsToCloud();
                    break;
                case MainWindowCommandType.DisplayCloudCredentials:
                    DisplayUserInfo();
                    break;
                case MainWindowCommandType.CloudOnline:
                    DisplayCloudWebPage();
                    break;
                case MainWindowCommandType.MioEsm:
                    DisplayEsmConfig();
                    break;
                case MainWindowCommandType.Search:
                    // Searches with the search panel's current text.
                    SearchItem(_searchPanelViewModel.SearchText);
                    break;
                case MainWindowCommandType.CreatePatch:
                    SaveAsPatch();
                    break;
                case MainWindowCommandType.AccessAndChangeLog:
                    DisplayAccessAndChangeLog();
                    break;
                case MainWindowCommandType.RemoteDisplay:
                    DisplayRemoteDisplay();
                    break;
                case MainWindowCommandType.DefaultSettings:
                    DisplayDefaultSettings();
                    break;

                case MainWindowCommandType.Chat:
                    DisplayChatWindow();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Closes each tab other than the online-system tab and reopens it from the same path. It
        /// waits for each OpenXpaFile synchronously on the calling thread. A tab whose save is
        /// refused stays open and is not reopened. The method returns true in every case.
        /// </summary>
        private bool SaveBeforeLanguageChange()
        {
            // dont have to save Mother Ship (no file to save)
            var nonConnectedTabsToZap = XpaInfoProvider.GetXpaTabs.Where(x => !IsOnlineSystemTab(x.FileName)).ToList();
            // The tabs are copied first because DeleteXPATab changes the tab list during the
            // loop.
            foreach (var tab in nonConnectedTabsToZap)
            {
                if (DeleteXPATab(tab.FileName))
                {
                    OpenXpaFile(tab.FileName).GetAwaiter().GetResult();
                }
            }

            return true;
        }

        /// <summary>
        /// Acts as a toggle based on the static RemoteDisplayView.IsShown. When the view is not
        /// shown, a new window is created and shown. When it is shown, it is closed.
        /// </summary>
        private void DisplayRemoteDisplay()
        {
            if (!RemoteDisplayView.IsShown)
            {
                _remoteDisplayView = new RemoteDisplayView();
                _remoteDisplayView.Show();
            }

            else
            {
                CloseRemoteDisplay();
            }
        }

        /// <summary>
        /// The close runs synchronously on the main window's dispatcher. If the main window dialog,
        /// its window or its dispatcher is null, nothing runs and _remoteDisplayView keeps its
        /// reference.
        /// </summary>
        private void CloseRemoteDisplay()
        {
            _mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(
                               new Action(() =>
                               {
                                   _remoteDisplayView?.Close();
                                   _remoteDisplayView = null;
                               }));
        }

        /// <summary>
        /// Only an empty string returns early; a null value is passed on. Only the parameter
        /// settings view and the monitoring view receive the search, and any other displayed view
        /// ignores it.
        /// </summary>
        private void SearchItem(string searchItem)
        {
            if (searchItem == string.Empty)
            {
                return;
            }

            if (_displayedDetailViewElement is ParameterSettingsView)
            {
                ((ParameterSettingsViewModel)((ParameterSettingsView)_displayedDetailViewElement).DataContext).Find(searchItem);
            }
            else if (_displayedDetailViewElement is MonitoringView)
            {
                ((MonitoringViewModel)((MonitoringView)_displayedDetailViewElement).DataContext).Find(searchItem);
            }
        }

        /// <summary>
        /// Returns the code that ProtoApplicationContext gives for the language currently in use.
        /// </summary>
        private static string LanguageCode()
        {
            return ProtoApplicationContext.GetLanguageCode(ProtoApplicationContext.CurrentLanguage);
        }
        #endregion

    }
}
