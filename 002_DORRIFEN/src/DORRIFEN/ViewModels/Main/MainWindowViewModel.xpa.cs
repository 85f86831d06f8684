using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Models.ParameterSettings;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Extensions.Parameter;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.ViewModels.Main
{
    public partial class MainWindowViewModel
    {
        #region Methods

        /// <summary>
        /// Change the language in every loaded XPA file
        /// </summary>
        private async Task LanguageChange(LanguageChangedEventArgs languageArgs)
        {
            foreach (XpaTabItem tab in _xpaInfoProvider.GetXpaTabs)
            {
                XpaContainerItem cnt = DORRIFEN.Logic.XpaDataContainer.getInstance()?.Search(tab.FileName);
                if (cnt != null)
                {
                    var lang = languageArgs.Language;

                    if (cnt.AdditionalText.TryGetValue(lang, out var textDict)
                        && cnt.AdditionalHelp.TryGetValue(lang, out var helpDict))
                    {
                        if (helpDict != null && textDict != null)
                        {
                            // If either translated dictionary is empty, both fall back to the
                            // defaults and the language is set to English, so text and help never
                            // mix two languages.
                            if (textDict.Count == 0 || helpDict.Count == 0)
                            {
                                // The English defaults replace both dictionaries together.
                                textDict = cnt.TextContainer.GetDefaultTextDict;
                                helpDict = cnt.TextContainer.GetDefaultHelpDict;
                                lang = ELanguage.EE_LANGUAGE_ENGLISH;
                            }
                        }
                    }
                    else if (_connected && IsOnlineSystemTab(cnt.Identifier) && lang != ELanguage.EE_LANGUAGE_ENGLISH)
                    {
                        // Language switching is turned off while translations load from the
                        // connected system, so no second change can start on this container during
                        // the await. It is turned back on before the result is stored.
                        CommandParam.ApplicationFunctionParams.XpaLanguagesEnabled = false;
                        (textDict,helpDict) = await LoadLanguageFromSystem(lang, cnt);
                        CommandParam.ApplicationFunctionParams.XpaLanguagesEnabled = true;
                        // Loaded translations go into the current text container under the current
                        // language code, so the next switch finds them in
                        // AdditionalText/AdditionalHelp.
                        cnt.TextContainer.SetDispTextDict(LanguageCode(), textDict, false);
                        cnt.TextContainer.SetDispHelpTextDict(LanguageCode(), helpDict, false);
                    }
                    else
                    {
                        textDict = cnt.TextContainer.GetDefaultTextDict;
                        helpDict = cnt.TextContainer.GetDefaultHelpDict;
                        lang = ELanguage.EE_LANGUAGE_ENGLISH;
                    }

                    // The storage keeps both the default and the chosen dictionaries. It is handed
                    // to the model, monitor and seat trees before it replaces TextContainer.
                    SystemLanguageStorage container = new SystemLanguageStorage(
                        cnt.TextContainer.GetDefaultTextDict, textDict, cnt.TextContainer.GetDefaultHelpDict, helpDict, lang);
                    
                    // The container's language records what was actually applied, which may be
                    // English after a fallback.
                    cnt.CurrentLanguage = lang;
                    cnt.Modelroot?.SetTextContainer(container);
                    cnt.Monitorroot?.SetTextContainer(container);
                    cnt.SeatConfiguration?.InitializeDataModel(cnt.MetaStore, container);
                    cnt.TextContainer = container;
                }

                XpaDataBinding(cnt, tab.FileName);

                // The component list is cleared for each tab, so it is rebuilt with the new
                // language text.
                _componentContainerList?.Clear();

                await ExecuteOnGuiThreadAsync(()
                    => OnPropertyChanged(nameof(_xpaDataContainer)));
            }
        }

        /// <summary>Use Specific XPA file (from given filename).</summary>
        /// <param name="fileName">(as parameter bind value from command params)</param>
        /// <returns>as Task</returns>
        private async Task LoadXpaFile(string fileName)
        {
            string id = EconEnvironment.GetUserName();
            // The active container name is set before parsing, so code that looks up the current
            // container during the load sees this file.
            XpaDataContainerBase.ActiveContainerName = fileName;

            var parserHandler = new ParameterHandler(id);
            parserHandler.OnParameterHandlerError += XpaError;

            try
            {
                if (!LoadAndCheckXpaFile(fileName, parserHandler))
                {
                    DeleteXPATab(fileName);
                    return;
                }

                // In cloud modes a file loads only when the brand is valid and the XPA access
                // level passes. Otherwise its tab is removed, as it is on a parse error.
                if (EconConditional.IsCloudMode || EconConditional.IsCloudModeDeveloper)
                {
                    if (!_brandAccessLevelService.BrandIsValid
                        || !CheckXpaAccessLevel()
                       )
                    {
                        DeleteXPATab(fileName);
                        return;
                    }
                }
            }
            catch (Exception exp)
            {
                EconLogger.Log.Error(exp);
                DeleteXPATab(fileName);
                return;
            }

            // A file opened from disk is never the online system, whatever was shown before.
            _isOnlineSystem = false;
            _dataLoaded = true;

            var containerItem = DORRIFEN.Logic.XpaDataContainer.CreateDataContainerItem(parserHandler, EconEnvironment.GetVersionsInfo);
            // The identifier keeps the full path, while the binding and tab use only the file
            // name.
            containerItem.Identifier = (string) fileName.Clone();
            _xpaDataContainer.Add(containerItem);

            string shortFileName = Path.GetFileName(fileName);
            
            XpaDataBinding( containerItem, shortFileName);
            // Patch mode is set by the presence of patch value data in the file.
            _isPatchMode = containerItem.PatchParameterValueData != null;
            BaseParameter minimumEsmPagesParameter = (BaseParameter)
                                                     XpaDataContainerBase.Current().Modelroot
                                                                   .GetParameterRef(
                                                                        2160656928u);
            // The page limit is taken from the file only when it defines this parameter. Otherwise
            // the setting keeps its previous value.
            if (minimumEsmPagesParameter != null &&
                ApplicationStettingsProvider.ApplicationSettings != null)
            {
                ApplicationStettingsProvider.ApplicationSettings.MaxEsmPages =
                    minimumEsmPagesParameter.AsType<Int32Parameter>().ActualValue;
            }

            if (_isPatchMode && !RemoteConnected)
            {
                // Users at user level cannot open patch files at all.
                if (_brandAccessLevelService.CurrentAccessLevel == EAccessLevel.EE_AL_USER)
                {
                    EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Msg_XPA_Patch_UserLevel);
                    DeleteXPATab(fileName);
                    return;
                }

                if (!_connected)
                {
                    EconEnvironment.EconMessage(NotificationType.Warning, AppResources.Msg_XPA_Patch_Offline);
                    // The tab stays open only when patch mode is enabled in the settings and the
                    // user level is at least OEM. The cast compares the levels by their enum
                    // order.
                    if (!ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode ||
                        (int) _brandAccessLevelService.CurrentAccessLevel < (int) EAccessLevel.EE_AL_OEM)
                    {
                        DeleteXPATab(fileName);
                    }

                    // This returns in every offline case, so the file is not added to the recent
                    // file list.
                    return;
                }

                // Serial numbers are checked only for PatchMode 1, the same mode that requests a
                // local device clone below.
                if (containerItem.PatchParameterValueData?.PatchMode == 1U)
                {
                    var valid = true;
                    var xpaDevices = _xpaDataContainer.Search("OnlineSystem.XPA").DeviceList;
                    var patchDevices = containerItem.DeviceList;
                    if (xpaDevices.Count == patchDevices.Count)
                    {
                        // Each patch device needs a serial number equal to some online device.
                        // Together with the equal count check, a patch for a different set of
                        // controllers is rejected.
                        foreach (var patchDev in patchDevices)
                        {
                            var found = false;
                            foreach (var xpaDev in xpaDevices)
                            {
                                if (patchDev.HwVersion.SerialNumber == xpaDev.HwVersion.SerialNumber)
                                {
                                    found = true;
                                }
                            }

                            if (!found)
                            {
                                valid = false;
                            }
                        }
                    }
                    else
                    {
                        valid = false;
                    }

                    if (!valid)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_XPA_Not_Applicable);
                        if (!ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode ||
                            (int) _brandAccessLevelService.CurrentAccessLevel < (int) EAccessLevel.EE_AL_OEM)
                        {
                            DeleteXPATab(fileName);
                        }

                        return;
                    }
                }

                // These are the patch parameters shown to the user for confirmation before
                // anything is written.
                List<EntityBase> Modified = new List<EntityBase>();
                foreach (var guid in containerItem.Modelroot.GetAllPatchParamsGuids())
                {
                    Modified.Add(containerItem.Modelroot.GetParameterRef(guid));
                }

                if (new XpaApplyPatchDialog(containerItem.PatchParameterValueData?.Description, Modified,
                    ParameterSettingsModel.GetMetaData(_brandAccessLevelService.CurrentAccessLevel, _menuTreeData), 
                    containerItem.PatchParameterValueData.PatchSeat, containerItem.PatchParameterValueData.PatchMio,
                    containerItem.PatchParameterValueData.PatchMode == 1U){Owner = _mainWindowDialog.CurrentWindow}.ShowDialog() == true)
                {
                    // After a successful clone the connection is dropped. The third level check
                    // below still decides whether the patch tab stays open.
                    if (await DoClone(EAccessLevel.EE_AL_FACTORY, skipSave:false, waitForDone:true,
                        localDeviceClone:containerItem.PatchParameterValueData.PatchMode == 1U,
                        containerItem.PatchParameterValueData.PatchSeat, containerItem.PatchParameterValueData.PatchMio))
                    {
                        DoDisconnect(false);
                    }
                }

                if (!ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode ||
                    (int) _brandAccessLevelService.CurrentAccessLevel < (int) EAccessLevel.EE_AL_OEM)
                {
                    DeleteXPATab(fileName);
                }
            }

            _xpaInfoProvider.WriteToRecentFileList(fileName);

            // The recent files command is enabled once the list holds at least one entry.
            CommandParam.ApplicationFunctionParams.RecentFilesEnabled = _xpaInfoProvider.RecentFiles.Count > 0;
            CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex =
                _xpaInfoProvider.GetActiveXpaFileIndex(fileName);
            
            var dataBase = XpaDataContainerBase.Current();
            if (dataBase != null)
            {
                // The menu tree is copied into a new dictionary, so adding or removing keys in the
                // container's tree later does not change the menu data.
                MenuDataProvider
                    .SetMenuData = new Dictionary<uint,List<X1MenuNode>>(dataBase.MenuTree);
            }
            
        }

        #endregion
    }
}
