/*
 * Switches the main window's detail area between the monitoring and parameter-settings views, and
 * saves, patches and opens XPA parameter files for the active container. Views are cached in
 * _componentContainerList as ComponentContainer entries keyed by
 * XpaDataContainerBase.ActiveContainerName. A view is created on first display when model data
 * exists, and released when the access level changes or its all-levels setting no longer matches.
 * Plain saves go through SaveToXpa, which for the online system first reads monitor values from
 * the unit, then writes through _xpaDataContainer.Save, clears the changed flag and reports the
 * saved languages. Opening adds a tab sheet, loads the file, then updates the selected file index
 * and clone enablement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;

using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;

using jalvetia.x1menutree.v00;

using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Models.Monitoring;
using DORRIFEN.Models.ParameterSettings;
using DORRIFEN.Utilities;
using DORRIFEN.ViewModels.Monitoring;
using DORRIFEN.ViewModels.ParameterSettings;
using DORRIFEN.Views.Monitoring;
using DORRIFEN.Views.ParameterSettings;

namespace DORRIFEN.ViewModels.Main
{
    public partial class MainWindowViewModel : DisposableBaseViewModel
    {
        /// <summary>
        /// Shows the monitoring models.
        /// </summary>
        private void DisplayMonitoring()
        {
            // Reuses a cached monitoring view only if it belongs to the active container, so each
            // container name keeps its own view and switching files never shows another file's
            // monitor tree.
            var monitoringViewContainer = this._componentContainerList.Find(container => container.Control is MonitoringView && (container.Identifier == XpaDataContainerBase.ActiveContainerName));
            // A new view is created only when GetMonitorData returns data for the current access
            // level; otherwise monitoringViewContainer stays null and the display block below is
            // skipped.
            if ((monitoringViewContainer == null) && MonitoringModel.GetMonitorData(this._brandAccessLevelService.CurrentAccessLevel, this.MonitorTree) != null)
            {
                monitoringViewContainer = new ComponentContainer { Control = new MonitoringView(), Identifier = XpaDataContainerBase.ActiveContainerName };
                this._componentContainerList.Add(monitoringViewContainer);
            }

            // Set before the null check, so Monitor is recorded as the last menu screen even when
            // no view could be shown.
            this._lastMenuScreen = MainWindowCommandType.Monitor;
            if (monitoringViewContainer?.Control != null)
            {
                // The detail area is cleared before the view is placed; the search panel is then
                // enabled only when a unit is connected or data has been loaded.
                this.Clear();
                this._searchPanelViewModel.IsEnabled = this._connected || this._dataLoaded;
                this.DisableAllTopButtons();
                this.CommandParam.ApplicationFunctionParams.MonitoringActivated = true;
                this.DisplayInMainDetailSector(monitoringViewContainer.Control);
                monitoringViewContainer.Control.Visibility = Visibility.Visible;

                // Reads back what DisplayInMainDetailSector actually put in the detail area, so
                // the side menu and search text are taken from the view model that is really
                // shown.
                if (this._displayedDetailViewElement is MonitoringView)
                {
                    var monitoringViewModel = (this._displayedDetailViewElement as MonitoringView).DataContext as MonitoringViewModel;
                    monitoringViewModel.UpdateSideMenu(ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible);

                    // Restores the view model's own search term into the shared search panel, so
                    // each view keeps its search when the user switches screens.
                    this._searchPanelViewModel.SearchText = monitoringViewModel.SearchTerm;
                }
            }
        }

        public void CloseMonitoredParameterListWindow()
        {
            // Looks up the fixed name "OnlineSystem.XPA" rather than the active container, so the
            // online system's monitored parameter list is closed even while another file tab is
            // active.
            var monitoringViewContainer = this._componentContainerList.Find(container => container.Control is MonitoringView && (container.Identifier == "OnlineSystem.XPA"));
            if (monitoringViewContainer?.Control != null)
            {
                // Runs synchronously on the application dispatcher, so the view model's window is
                // closed on the UI thread whatever thread calls this method.
                Application.Current.Dispatcher.Invoke(() =>
                    {
                        var monitoringViewModel = (monitoringViewContainer.Control as MonitoringView)?.DataContext as MonitoringViewModel;
                        monitoringViewModel?.CloseMonitoredParameterListWindow();
                    });
            }
        }

        /// <summary>
        /// Shows the parameter settings.
        /// </summary>
        protected virtual void DisplayParameterSettings()
        {
            // Top buttons are disabled before any check, so they stay disabled even when the
            // method returns early for lack of metadata; in that case _lastMenuScreen is not
            // changed and the previous screen stays in place.
            this.DisableAllTopButtons();
            if (EconConditional.IsOemMode)
            {
                // In OEM mode, an access level setting above 10 is capped to EE_AL_OEM for the
                // parameter screen.
                if ((uint)ApplicationStettingsProvider.ApplicationSettings.AccessLevel > 10)
                {
                    this._brandAccessLevelService.CurrentAccessLevel = EAccessLevel.EE_AL_OEM;
                }
            }

            var parameterSettingsContainer = this._componentContainerList.Find(container => container.Control is ParameterSettingsView && (container.Identifier == XpaDataContainerBase.ActiveContainerName));
            var parameterSettingsView = parameterSettingsContainer?.Control as ParameterSettingsView;
            // A cached view built with a different AllLevelsVisible value is disposed and dropped
            // so it is rebuilt with the current one; e.g. built with false, setting now true, so
            // the container is released, set to null and recreated below.
            if (parameterSettingsView != null && (parameterSettingsView.DataContext as ParameterSettingsViewModel).AllLevelsVisible != ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible)
            {
                this.ReleaseParameterSettingsView(parameterSettingsContainer);
                parameterSettingsContainer = null;
            }

            if (parameterSettingsContainer == null)
            {
                // Null metadata for the current access level and menu tree means there is nothing
                // to show, so no container is created.
                if (ParameterSettingsModel.GetMetaData(this._brandAccessLevelService.CurrentAccessLevel, this._menuTreeData) == null)
                {
                    return;
                }

                parameterSettingsContainer = new ComponentContainer { Control = new ParameterSettingsView(), Identifier = XpaDataContainerBase.ActiveContainerName };
                this._componentContainerList.Add(parameterSettingsContainer);
            }

            this._lastMenuScreen = MainWindowCommandType.Parameter;
            if (parameterSettingsContainer.Control != null)
            {
                this.Clear();
                this._searchPanelViewModel.IsEnabled = this._connected || this._dataLoaded;
                this.CommandParam.ApplicationFunctionParams.ParameterActivated = true;
                this.DisplayInMainDetailSector(parameterSettingsContainer.Control);
                parameterSettingsContainer.Control.Visibility = Visibility.Visible;

                if (this._displayedDetailViewElement is ParameterSettingsView)
                {
                    var parameterSettingsViewModel = (this._displayedDetailViewElement as ParameterSettingsView).DataContext as ParameterSettingsViewModel;
                    this._searchPanelViewModel.SearchText = parameterSettingsViewModel.SearchTerm;
                }
            }
            // Cloning is allowed only for a local, non-remote connection with a selected XPA index
            // above 0; e.g. connected, not remote, index 0 gives false. This runs even when the
            // container's Control is null.
            this.CommandParam.ApplicationFunctionParams.SetCloneEnabled = this._connected && (!this.RemoteConnected) && (this.CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex > 0);
        }

        /// <summary>
        /// Sets the current EAccessLevel depending on the current main menu.
        /// </summary>
        private void SetAccessLevel(MainWindowCommandType commandType)
        {
            // TryGetValue alone would be enough, since ContainsKey adds nothing. Commands with no
            // mapping fall back to EE_AL_USER, the lowest level.
            if (CommandToAccessMapping.ContainsKey(commandType) && CommandToAccessMapping.TryGetValue(commandType, out EAccessLevel accessLevel))
            {
                // Models are rebuilt only when the level actually changes, so switching between
                // menus that share a level keeps the menu nodes and the parameter view.
                if (this._brandAccessLevelService.CurrentAccessLevel != accessLevel)
                {
                    this._brandAccessLevelService.CurrentAccessLevel = accessLevel;
                    this.RefreshModels();
                }
            }
            else
            {
                if (this._brandAccessLevelService.CurrentAccessLevel != EAccessLevel.EE_AL_USER)
                {
                    this._brandAccessLevelService.CurrentAccessLevel = EAccessLevel.EE_AL_USER;
                    this.RefreshModels();
                }
            }
        }

        /// <summary>
        /// Re-enables application functions and reloads menu nodes for the new access level, then
        /// drops the displayed parameter view, whose metadata belongs to the old level; the next
        /// DisplayParameterSettings builds a fresh one.
        /// </summary>
        private void RefreshModels()
        {
            this.EnableApplicationFunctions();
            MenuDataProvider.GetMenuNodes(this._brandAccessLevelService.CurrentAccessLevel);
            this.RemoveParameterSettingsView();
        }

        private void RemoveParameterSettingsView()
        {
            // Runs on the main window's dispatcher; when the main dialog or its window is missing,
            // the null-conditional chain skips the whole removal.
            this._mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(() =>
                {
                    // Only a currently displayed parameter view is released; a cached but hidden
                    // one stays in the list.
                    if (this._displayedDetailViewElement is ParameterSettingsView)
                    {
                        // The displayed reference is cleared before disposal, so later checks on
                        // _displayedDetailViewElement never see the disposed view.
                        this._displayedDetailViewElement = null;
                        this.ReleaseParameterSettingsView();
                    }
                });
        }

        private void ReleaseParameterSettingsView()
        {
            // Only the active container's view is found; views cached for other containers are
            // left in the list.
            var parameterSettingsContainer = this._componentContainerList.Find(container => container.Control is ParameterSettingsView && (container.Identifier == XpaDataContainerBase.ActiveContainerName));
            if (parameterSettingsContainer != null)
            {
                this.ReleaseParameterSettingsView(parameterSettingsContainer);
            }
        }

        /// <summary>
        /// Disposes the view model, then removes the container from the cache. The container must
        /// hold a ParameterSettingsView, since any other control makes the cast null and the
        /// DataContext access throws.
        /// </summary>
        private void ReleaseParameterSettingsView(ComponentContainer container)
        {
            var parameterSettingsViewModel = (container.Control as ParameterSettingsView).DataContext as ParameterSettingsViewModel;
            parameterSettingsViewModel?.Dispose();
            this._componentContainerList.Remove(container);
        }

        /// <summary>
        /// Declared async void so it can await SaveCurrentSeatConfiguration; callers cannot wait
        /// for the save to finish or see its exceptions.
        /// </summary>
        private async void AssignToSaveXpaFile()
        {
            // The online system has no file of its own, so saving it always asks for a name
            // through AssignToSaveXpaFileAs, while file containers are written back under their
            // own name.
            if (XpaDataContainerBase.ActiveContainerName == "OnlineSystem.XPA")
            {
                this.AssignToSaveXpaFileAs(checkNewName: true); // show File Open Dialog
            }
            else
            {
                var item = this._xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
                // Copies current values from the model tree into the data blocks, one loop per
                // value type, so the file holds what the user edited; each cast requires the Guid
                // to map to a parameter of the matching type.
                foreach (var blockEnum in item.ParameterValueData.DataBlockEnumContainer)
                {
                    blockEnum.ActualValue = ((EnumParameter)item.Modelroot.GetParameterRef(blockEnum.Guid)).ActualValue;
                }

                foreach (var blockFloat in item.ParameterValueData.DataBlockFloatContainer)
                {
                    blockFloat.ActualValue = ((Float32Parameter)item.Modelroot.GetParameterRef(blockFloat.Guid)).ActualValue;
                }

                foreach (var blockInt32 in item.ParameterValueData.DataBlockInt32Container)
                {
                    blockInt32.ActualValue = ((Int32Parameter)item.Modelroot.GetParameterRef(blockInt32.Guid)).ActualValue;
                }

                foreach (var blockString in item.ParameterValueData.DataBlockStringContainer)
                {
                    // String values are found with First among all string parameters and stored as
                    // UTF-8 bytes; First throws when no string parameter has the block's Guid.
                    blockString.ActualValue = Encoding.UTF8.GetBytes(item.Modelroot.GetAllStringParams().First((StringParameter parameter) => parameter.Guid == blockString.Guid).ActualValue);
                }

                // An attached seat configuration handler gets the item, with false as its second
                // argument, and is awaited before the file is written.
                if (this.SaveCurrentSeatConfiguration != null)
                {
                    await this.SaveCurrentSeatConfiguration(item, false);
                }

                // SaveToXpa logs its own failure, and on success shows the language message.
                this.SaveToXpa(item, XpaDataContainerBase.ActiveContainerName); // without file Open Dialog
            }
        }

        /// <summary>
        /// Returns false when the user aborts the name dialog or the save fails. With checkNewName
        /// false the file is written under the active container name, and copy is passed through so
        /// a copy keeps the changed flag set.
        /// </summary>
        private bool AssignToSaveXpaFileAs(bool copy = false, bool checkNewName = true)
        {
            var session = this._xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
            var xpaFileName = XpaDataContainerBase.ActiveContainerName;

            if (XpaDataContainerBase.ActiveContainerName == "OnlineSystem.XPA")
            {
                // For the online system the current exception data is attached to the session
                // before writing, so it is stored in the file.
                session.ExceptionData = this._exceptionData;
            }

            if (checkNewName)
            {
                bool aborted;
                xpaFileName = this.SetXPAFileName(out aborted);
                if (aborted)
                {
                    return false;
                }
            }

            if (!this.SaveToXpa(session, xpaFileName, copy))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// opens the dialog to set the filename
        /// </summary>
        /// <param name="aAborted">true, if the user has clicked on abort</param>
        /// <returns>the filename</returns>
        private string SetXPAFileName(out bool aAborted)
        {
            // The dialog opens with the provider's default name; aAborted and the returned name
            // come straight from the dialog result.
            var defaultFileName = XpaProvider.GetDefaultFileXPAFileName;
            var fileData = this.SetFileName(defaultFileName);
            aAborted = fileData.Aborted;
            return fileData.FileName;
        }

        public string SaveToXpaAs(string path, string filename)
        {
            string newFileName;
            if (string.IsNullOrEmpty(filename))
            {
                // A null or empty name gets a default name built from the current local time to
                // the second, in yyyyMMddHHmmss form, inside the given folder.
                newFileName = Path.Combine(path, $"eX1Parameter_{DateTime.Now:yyyyMMddHHmmss}.xpa");
            }
            else
            {
                newFileName = Path.Combine(path, filename);
            }

            if (newFileName != null)
            {
                // With verbose false no success message is shown, so this path needs no user
                // interaction; the changed flag is still cleared since copy is false.
                this.SaveToXpa(this._xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName), newFileName, verbose: false);
            }

            return newFileName;
        }

        private void SaveAsPatch()
        {
            var session = this._xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
            if (XpaDataContainerBase.ActiveContainerName == "OnlineSystem.XPA")
            {
                session.ExceptionData = this._exceptionData;
            }

            // Collects the model parameters marked for patching, so the dialog can list them and
            // the checks below can inspect them.
            var guidList = new List<EntityBase>();
            foreach (var guid in session.Modelroot.GetAllPatchParamsGuids())
            {
                guidList.Add(session.Modelroot.GetParameterRef(guid));
            }

            var dialog = new XpaCreatePatchDialog(guidList, ParameterSettingsModel.GetMetaData(this._brandAccessLevelService.CurrentAccessLevel, this._menuTreeData))
                {
                    Owner = this._mainWindowDialog.CurrentWindow
                };
            // Values from an earlier patch prefill the dialog; PatchMode 1 marks a patch limited
            // to the system, the same value written below.
            if (session.PatchParameterValueData != null)
            {
                dialog.Description = session.PatchParameterValueData.Description;
                dialog.PatchSeat = session.PatchParameterValueData.PatchSeat;
                dialog.PatchMio = session.PatchParameterValueData.PatchMio;
                if (session.PatchParameterValueData.PatchMode == 1)
                {
                    dialog.LimitToSystem = true;
                }
            }

            // ShowDialog returns a nullable bool, and a null or false result counts as cancel.
            if (!(dialog.ShowDialog() ?? false))
            {
                return;
            }

            // An unlimited patch may not contain any non-clonable parameter, while a
            // system-limited patch needs every device to report a serial number other than 0; the
            // first failing item shows one error and stops.
            if (!dialog.LimitToSystem)
            {
                foreach (EntityBase parameter in guidList)
                {
                    if (parameter.NonClonable)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_XPA_Patch_NonClonable);
                        return;
                    }
                }
            }
            else
            {
                foreach (X1TopoDevice device in this._xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName).DeviceList)
                {
                    if (device.HwVersion.SerialNumber == 0)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_XPA_Patch_No_Serial);
                        return;
                    }
                }
            }

            // The file name is asked for only after the checks pass, so an invalid patch never
            // prompts for a name.
            bool aborted;
            var xpaFileName = this.SetXPAFileName(out aborted);
            if (aborted)
            {
                return;
            }

            try
            {
                // Patch data is rebuilt from the model tree; if that throws, the error is logged,
                // nothing is saved, and PatchParameterValueData keeps its earlier value because
                // the assignment never completed.
                session.PatchParameterValueData = ParameterValueHandler.CreatePatchParameterValueContainer(session.Modelroot);
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                return;
            }

            session.PatchParameterValueData.Description = dialog.Description;
            session.PatchParameterValueData.PatchSeat = dialog.PatchSeat;
            session.PatchParameterValueData.PatchMio = dialog.PatchMio;
            if (dialog.LimitToSystem)
            {
                session.PatchParameterValueData.PatchMode = 1;
            }
            else
            {
                session.PatchParameterValueData.PatchMode = 0;
            }

            // True as third argument writes the patch form, whereas SaveToXpa passes false; the
            // item's changed flag is not reset here.
            if (this._xpaDataContainer.Save(session, xpaFileName, true))
            {
                EconLogger.Log.Trace($"XPA File '{xpaFileName}' saved as Patch");
                this.SaveXpaSucessful(session);
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ErrorWhileCreateXpaFile);
            }
        }

        private bool SaveToXpa(XpaContainerItem aItem, string aFileName, bool copy = false, bool verbose = true)
        {
            // Only online system -> write all parameter values and error log coming from unit!
            var monitorBulkEnabled = 1;
            // Monitor values are read only for the online system and only when this setting reads
            // 1.
            ConfUtils.LoadIntegerSetting("connDlg.MonitorBulkEnabled", out monitorBulkEnabled, 0);
            if (this._isOnlineSystem && monitorBulkEnabled == 1)
            {
                var monitorValueProvider = new MonitorValueProvider(this.MonitorRoot, new MonitorCommunication(), true);
                // Monitor data is taken at developer level, whatever the user's current access
                // level is, so the saved file covers all values that this level can see.
                var monitorData = MonitoringModel.GetMonitorData(EAccessLevel.EE_AL_DEVELOPER, this.MonitorTree);
                var monitorParamGuids = new List<uint>();
                // IsHidden is evaluated with SetVisibilityOptionInactive forced to false during
                // the walk, and the option is restored from AllLevelsVisible afterwards, whatever
                // the user's setting.
                ParameterVisibilityHandler.SetVisibilityOptionInactive = false;
                // Walks top-level nodes and one level of sub-entries; hidden nodes are skipped
                // together with their leaves, and each leaf Guid is added only once, so a
                // parameter under two nodes is read once.
                foreach (var monitorData1 in monitorData)
                {
                    if (ParameterVisibilityHandler.IsHidden(monitorData1, this.MonitorRoot))
                    {
                        continue;
                    }

                    if (monitorData1.SubEntries != null)
                    {
                        foreach (var subEntry in monitorData1.SubEntries)
                        {
                            if (ParameterVisibilityHandler.IsHidden(subEntry as MonitorModelNode, this.MonitorRoot))
                            {
                                continue;
                            }

                            foreach (var monitorModelParam in (subEntry as MonitorModelNode).Leafs)
                            {
                                if (!monitorParamGuids.Contains(monitorModelParam.ChildGuid))
                                {
                                    monitorParamGuids.Add(monitorModelParam.ChildGuid);
                                }
                            }
                        }
                    }

                    if (monitorData1.Leafs != null)
                    {
                        foreach (var monitorModelParam in monitorData1.Leafs)
                        {
                            if (!monitorParamGuids.Contains(monitorModelParam.ChildGuid))
                            {
                                monitorParamGuids.Add(monitorModelParam.ChildGuid);
                            }
                        }
                    }
                }

                ParameterVisibilityHandler.SetVisibilityOptionInactive = ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible;

                var monitorList = new List<BaseMonitorValue>();
                foreach (var guid in monitorParamGuids)
                {
                    monitorList.Add(this.MonitorRoot.GetParameterRef(guid) as BaseMonitorValue);
                }

                try
                {
                    // Blocks the calling thread until the values arrive; any failure, wrapped by
                    // Wait in an AggregateException, is caught below and the file is saved without
                    // new monitor data, keeping any MonitorValueData the item already had.
                    Task.Run(async () => { await monitorValueProvider.GetMonitorValues(monitorList); }).Wait();
                    aItem.MonitorValueData = MonitorValueHandler.CreateMonitorDataContainer(monitorList);
                }
                catch (Exception)
                {
                    EconLogger.Log.Trace("Unable to read monitor values! Save XPA file without it.");
                }
            }

            // False as third argument writes the plain, non-patch form.
            if (this._xpaDataContainer.Save(aItem, aFileName, false))
            {
                // A copy leaves HasChanged and the tab indicator untouched, since the open
                // document itself is still unsaved; the indicator is updated for
                // XpaDataContainerBase.Current(), not looked up from aItem.
                if (!copy)
                {
                    aItem.HasChanged = false;
                    this.UpdateXpaTabItemStatusIndicator(XpaDataContainerBase.Current().Identifier, false);
                }

                if (verbose)
                {
                    this.SaveXpaSucessful(aItem);
                }

                EconLogger.Log.Trace($"XPA File '{aFileName}' saved");
                return true;
            }

            // On failure only a log entry is written here; no message is shown to the user.
            EconLogger.Log.Error(AppResources.Msg_ErrorWhileCreateXpaFile);

            return false;
        }

        private void SaveXpaSucessful(XpaContainerItem containerItem)
        {
            // The message lists English first, then the item's current language if it differs,
            // then each additional preload language other than the current one; e.g. current X
            // with additional Y gives "ENGLISH, X, Y".
            var languages = GetName(ELanguage.EE_LANGUAGE_ENGLISH);
            if (containerItem.CurrentLanguage != ELanguage.EE_LANGUAGE_ENGLISH)
            {
                languages += ", " + GetName(containerItem.CurrentLanguage);
            }

            foreach (var additionalLanguage in FilePreloadContentProvider.AdditionalLanguages)
            {
                if (additionalLanguage != containerItem.CurrentLanguage)
                {
                    languages += ", " + GetName(additionalLanguage);
                }
            }

            EconEnvironment.EconMessage(NotificationType.Information, $"{AppResources.Msg_XpaSaved_Langs}{Environment.NewLine}{languages}{Environment.NewLine}{AppResources.Msg_XpaSaved_Hint}");
        }

        /// <summary>
        /// Strips the "EE_LANGUAGE_" prefix from the enum name, so EE_LANGUAGE_ENGLISH becomes
        /// "ENGLISH"; an undefined value gives null, which shows as empty text when concatenated.
        /// </summary>
        private static string GetName(ELanguage language)
        {
            var enumName = Enum.GetName(typeof(ELanguage), language);
            if (enumName != null)
            {
                enumName = enumName.Replace("EE_LANGUAGE_", string.Empty);
            }

            return enumName;
        }

        private void XpaError(string aMessage)
        {
            // Logs the fixed create-file error text as an error entry.
            var resultMessage = AppResources.Msg_ErrorWhileCreateXpaFile;
            EconLogger.Log.Error($"XPA Error: {resultMessage}");
        }

        /// <summary>
        /// determines the xpa filename
        /// </summary>
        public async Task OpenXpaFile(string fileName = null)
        {
            // Without a name the open dialog is shown; cancelling or picking the already active
            // file returns before any tab is added or file loaded.
            if (fileName == null)
            {
                var fileData = this.GetFileName();
                if (fileData.Aborted)
                {
                    return;
                }

                if (XpaDataContainerBase.ActiveContainerName == fileData.FileName)
                {
                    // same file, nothing to do
                    return;
                }

                fileName = fileData.FileName;
            }

            if (this._mainWindowDialog != null)
            {
                // The window is activated and kept topmost while the file loads, and Topmost is
                // reset at the end.
                this._mainWindowDialog.CurrentWindow.Activate();
                this._mainWindowDialog.CurrentWindow.Topmost = true;
            }

            // The tab is added before LoadXpaFile is awaited, and the active file index is then
            // looked up by the same name.
            this.AddXpaTabSheet(fileName, true, false);

            await this.LoadXpaFile(fileName);

            this.CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex = this._xpaInfoProvider.GetActiveXpaFileIndex(fileName);
            // Unlike DisplayParameterSettings, clone enablement here ignores the selected index
            // and depends only on a local, non-remote connection.
            this.CommandParam.ApplicationFunctionParams.SetCloneEnabled = this._connected && !this.RemoteConnected;

            if (this._mainWindowDialog != null)
            {
                this._mainWindowDialog.CurrentWindow.Topmost = false;
            }
        }
    }
}
