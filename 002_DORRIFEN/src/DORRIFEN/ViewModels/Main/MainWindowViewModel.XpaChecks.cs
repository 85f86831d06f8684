/*
 * Loads, checks and shows XPA parameter data. It also manages the language text and help streams
 * taken from the programmer, and it resets and tears down the menu, monitor, IO and
 * system-function trees. LoadAndCheckXpaFile runs a fixed chain: parse and CRC, then device
 * validation through EvaluateConnectedSystem, then text container setup, then the programmer
 * version check and branding. ReturnToFactoryDefault and LoadLanguageFromSystem fetch files
 * through ReadFileAsync, whose progress reaches the UI through DisplayProgress. AddXpaTabSheet
 * registers a loaded container as a tab and sets the static active container name. Other methods
 * read that name to label their messages and to find the active container.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Threading.Tasks;
using System.Windows;
using DORRIFEN.Controls;
using DORRIFEN.Controls.DataModel;
using System.Windows.Threading;
using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.Connector;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.Models.ParameterSettings;
using DORRIFEN.Utilities;
using Jalvetia.Econ.Branding;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using jalvetia_ex1_bbc_battery_statistic;
using jalvetia_ex1_branding_PB;
using belviVel;
using Prism.Services.Dialogs;
using jalvetia.monitortree;
using jalvetia.systemfunctions;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Econ.Cloud;
using Jalvetia.Drarodex.Output;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using System.Windows.Controls;
using Prism.Commands;


namespace DORRIFEN.ViewModels.Main;

public partial class MainWindowViewModel : DisposableBaseViewModel
{
    private static readonly object DisconnectLock = new object();

    /// <summary>
    /// Maps each of the seven access-level menu commands to its matching EAccessLevel value, one to
    /// one; it is static and so shared by every instance.
    /// </summary>
    private static readonly Dictionary<MainWindowCommandType, EAccessLevel> CommandToAccessMapping = new()
    {
        { MainWindowCommandType.AccessLevel_EE_AL_DEALER, EAccessLevel.EE_AL_DEALER },
        { MainWindowCommandType.AccessLevel_EE_AL_DEVELOPER, EAccessLevel.EE_AL_DEVELOPER },
        { MainWindowCommandType.AccessLevel_EE_AL_FACTORY, EAccessLevel.EE_AL_FACTORY },
        { MainWindowCommandType.AccessLevel_EE_AL_SUBSIDIARY, EAccessLevel.EE_AL_SUBSIDIARY },
        { MainWindowCommandType.AccessLevel_EE_AL_OEM, EAccessLevel.EE_AL_OEM },
        { MainWindowCommandType.AccessLevel_EE_AL_SERVICE, EAccessLevel.EE_AL_SERVICE },
        { MainWindowCommandType.AccessLevel_EE_AL_USER, EAccessLevel.EE_AL_USER }
    };

    /// <summary>
    /// sub process for Infrared part
    /// </summary>
    private void DisplayInfrared()
    {
        // A second call while infrared is active returns here, before a new control is built or
        // any event is subscribed.
        if (CommandParam.ApplicationFunctionParams.InfraredActivated)
        {
            return;     // the infrared is already activated, no further activation required
        }
        // Recorded before Clear and the button changes, so the menu state already names Infrared
        // while the view is torn down.
        _lastMenuScreen = MainWindowCommandType.Infrared;     // Infrared must be the last menu

        Clear(); // we need remove all parameter instances of all language instances from the meta data instance
        DisableAllTopButtons();
        
        // Set before the control is created, so anything reading the flag from now on sees
        // infrared as active; this method does not reset it.
        CommandParam.ApplicationFunctionParams.InfraredActivated = true;
        
        InfraredConfiguratorControl infraredControl = new InfraredConfiguratorControl(_programmerStateMachineHandler,_isOnlineSystem, _notificationDialogService);
        // Transfer progress, start and stop from the configurator are routed to this view model's
        // handlers, so the main window reflects the infrared transfer.
        infraredControl.OnTransferProgress += OnTransferProgress;
        infraredControl.OnStartTransfer += OnStartTransfer;
        infraredControl.OnStopTransfer += OnStopTransfer;

        DisplayInMainDetailSector(infraredControl);
    }


    /// <summary>
    /// Load factory default stream and analyze data.
    /// </summary>
    private async void ReturnToFactoryDefault()
    {
        // An empty file name is passed because the data comes from raw bytes read off the
        // programmer, not from a local file.
        ParameterHandler parameterHandler = new ParameterHandler(string.Empty);

        // A failed read or parse is only logged; no container or tab is added and
        // _factoryDefaultsAvailable keeps its previous value.
        try
        {
            // Read without caching, so each call fetches the current default file from the
            // programmer.
            byte[] rawData = await ReadFileAsync(_defaultParamFilePath, false);
            parameterHandler.LoadXpaFromRawData(rawData);
        }
        catch (Exception ex)
        {
            EconLogger.Log.Error(ex);
            return;
        }

        // Attached only on the success path; the failure branch above returns before any handler
        // is registered.
        parameterHandler.OnParameterHandlerError += XpaError;

        // The identifier, the binding name and the tab name use the same literal, so later lookups
        // by that name find this container.
        XpaContainerItem dataContainer = XpaDataContainer.CreateDataContainerItem(parameterHandler, EconEnvironment.GetVersionsInfo);
        dataContainer.Identifier = "FactoryDefaults.XPA";
        _xpaDataContainer.Add(dataContainer);
        XpaDataBinding(dataContainer, "FactoryDefaults.XPA");
        DisplayParameterSettings();
        // closeAble false and rootPosition true: the tab gets no close button and is inserted as
        // the first tab.
        AddXpaTabSheet("FactoryDefaults.XPA", false, true);

        CommandParam.ApplicationFunctionParams.ProgressState = 0; // Reset ProgressBar after downloading files
        _factoryDefaultsAvailable = true;
    }

    /// <summary>
    /// Clone the current connected system with factory default parameter
    /// </summary>
    private void CloneFactoryDefaults()
    {
        // When not connected nothing is written and only an error is logged.
        if (_connected)
        {
            // The menu model is built at factory access level from the current menu tree before
            // the user is asked, and it is what DoWriteParameter writes.
            List<MenuModelNode> cloneParamMenuModel = ParameterSettingsModel.GetMetaData(EAccessLevel.EE_AL_FACTORY, _menuTreeData);

            // The clone source is the container registered as OnlineSystem.XPA; if no such
            // container is loaded the method ends silently.
            XpaContainerItem factoryDefaults = _xpaDataContainer.Search("OnlineSystem.XPA");
            if (factoryDefaults == null)
            {
                return;
            }
            // The wizard receives both the current model root and the found container's model
            // root, plus the network devices, and it reports seat and MIO writes back through the
            // two events below.
            ParameterCloneHandler cloningWizard = new ParameterCloneHandler(_programmerStateMachineHandler.ProgrammersStateMachine, _modelRoot, factoryDefaults.Modelroot, _netTopoDevs, _notificationDialogService);
            cloningWizard.WriteSeatParam += WriteClonedSeatParam;
            cloningWizard.WriteMioConfiguration += WriteMioConfig;

            const bool longTimeAction = true;
            // Starts as Yes and is changed only by the dialog callback; if the callback has not
            // run when the dialog call returns, the check below lets the write proceed.
            ButtonResult btnResult =  ButtonResult.Yes;
            _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_StartWriteDefautSettings_Confirmation, NotificationDialogButton.YesNo, result => btnResult = result.Result);
            
            if (btnResult == ButtonResult.No)
            {
                return;
            }

            cloningWizard.DoWriteParameter(cloneParamMenuModel, _mainWindowDialog as Window);

            // longTimeAction is a constant true, so every confirmed write is followed by a
            // disconnect.
            if (longTimeAction)
            {
                DoDisconnect(false);
            }
        }
        else
        {
            EconLogger.Log.Error(AppResources.Msg_SystemNotConnectd);
        }
    }

    private class FileData
    {
        public bool Aborted;

        public string FileName = string.Empty;
    }


    /// <summary>
    /// Async Load a file from programmer and return the content as byte array.
    /// </summary>
    /// <param name="path">Path to a file on programmer.</param>
    /// <returns></returns>
    private async Task<byte[]> ReadFileAsync(string path, bool useCaching)
    {
        // Progress from the programmer read is reported through DisplayProgress; if the read
        // throws, the reset below is skipped and the exception goes to the caller.
        byte[] rawData = await GobexHandler.GetInstance()
                .ReadFileAsync(path, DisplayProgress, useCaching);
        // Resets the progress bar once the read finishes, so the next transfer starts from zero.
        CommandParam.ApplicationFunctionParams.ProgressState = 0;
        return rawData;
    }

    /// <summary>
    /// Display progress in main screen
    /// </summary>
    /// <param name="sender">caller</param>
    /// <param name="e">progress in %</param>
    private void DisplayProgress(object sender, int e)
    {
        // Progress may be reported off the UI thread; Invoke marshals the update to the dispatcher
        // at idle priority and blocks the reporting thread until it has run.
        _mainWindowDialog.ApplicationDispatcher.Invoke(DispatcherPriority.ApplicationIdle,
            new Action(delegate { CommandParam.ApplicationFunctionParams.ProgressState = e; }));
    }

    private void AddXpaTabSheet(String fileName, bool closeAble = true, bool rootPosition = false)
    {
        // The active container name is set first, and IsOnlineSystemTab and other readers of the
        // active name rely on it.
        XpaDataContainerBase.ActiveContainerName = fileName;
        XpaTabItem xpaTabItem = new()
        {
            FileName = fileName,
            IsDirty = false,
            WithoutCloseButton = !closeAble
        };

        if (rootPosition)
        {
            _xpaInfoProvider.AddXpaItemAtFirstPosition(xpaTabItem);
        }
        else
        {
            _xpaInfoProvider.AddXpaItem(xpaTabItem);
        }

        // The whole collection is replaced rather than appended to, so the bound UI receives a
        // fresh list that includes the new tab in the provider's order.
        LoadedXpaFiles = new ObservableCollection<XpaTabItem>(_xpaInfoProvider.GetXpaTabs);
        // The selected index is looked up by file name after the insert, so a tab placed at the
        // first position is still selected correctly.
        CommandParam.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(fileName);
        CommandParam.ApplicationFunctionParams.IsOnlineSystem = IsOnlineSystemTab(fileName);
    }

    /// <summary>
    /// Returns false when no tabs exist yet; names must match exactly, since string == compares
    /// ordinally and is case-sensitive.
    /// </summary>
    private bool RecentFileAlreadyLoaded(string fileName) =>
        LoadedXpaFiles != null &&
        LoadedXpaFiles.Any(loadedXpaFile => loadedXpaFile.FileName == fileName);

    private void ClearMetaData()
    {
        // Marked unloaded first; every old object is then disposed before being replaced, so
        // afterwards each tree is empty but never null.
        _dataLoaded = false;
        if (_mioConfig != null)
        {
            foreach (MappedIo mio in _mioConfig.mappedIo)
            {
                mio?.Dispose();
            }
        }

        _mioConfig = new MappedIoConfig();
        MonitorRoot?.Dispose();
        MonitorRoot = new MonitorRoot();
        _modelRoot?.Dispose();
        _modelRoot = new ModelRoot();
        if (_menuTreeData != null)
        {
            foreach (IEnumerable<X1MenuNode> menuNodes in _menuTreeData.Values)
            {
                // A null list becomes an empty sequence and null nodes are skipped, so partially
                // built trees can still be torn down.
                foreach (X1MenuNode menuNode in menuNodes ?? Enumerable.Empty<X1MenuNode>())
                {
                    menuNode?.Dispose();
                }
            }
        }

        _menuTreeData = new Dictionary<uint, List<X1MenuNode>>();
        if (MonitorTree != null)
        {
            foreach (IEnumerable<MonitorNode> monitorNodes in MonitorTree.Values)
            {
                foreach (MonitorNode monitorNode in monitorNodes ?? Enumerable.Empty<MonitorNode>())
                {
                    monitorNode?.Dispose();
                }
            }
        }

        MonitorTree = new Dictionary<uint, List<MonitorNode>>();
        if (_systemFunctionData != null)
        {
            foreach (SystemFunction systemFunction in _systemFunctionData.SystemFunctions)
            {
                systemFunction?.Dispose();
            }

            // The list is emptied after its entries are disposed, so no disposed function stays
            // reachable through the old data object.
            _systemFunctionData?.SystemFunctions?.Clear();
        }

        _systemFunctionData = new SystemFunctionData();
        BatteryStatistics = new BatteryStatisticData();
        RemoveParameterSettingsView(); //clear control content pane!
    }


    protected virtual bool EvaluateConnectedSystem(List<X1TopoDevice> x1Devices)
    {
        // Only responses listed in _validationResponses count as failures; any other response
        // passes and returns true.
        SystemValidationResponse validationResponse = _brandAccessLevelService.CurrentProcess.IsSystemValid(x1Devices);

        if(_validationResponses.TryGetValue(validationResponse, out var result))
        {
            // The error text combines the mapped resource string with the file name of the active
            // container, so the user sees which file failed.
            EconEnvironment.EconMessage(NotificationType.Error,
            AppResources.ResourceManager.GetString(result.xpaResource) + " : " + Environment.NewLine + Path.GetFileName(XpaDataContainerBase.ActiveContainerName));
            EconLogger.Log.Error(result.logInfo);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Load and parse a XPA file and analyze CRC Error codes
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private bool LoadAndCheckXpaFile(String fileName, ParameterHandler parameterHandler)
    {
        try
        {
            // Outcomes in order: a parse failure shows an error, a CRC failure is only logged as a
            // warning, and any exception is logged and shown; each returns false before device
            // validation.
            bool isCrcValid;
            
            if (!parameterHandler.LoadXpaFile(fileName, out isCrcValid))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ErrorWhileLoadXpaFile + ":" + Environment.NewLine + Path.GetFileName(XpaDataContainerBase.ActiveContainerName));
                return false;
            }

            if (!isCrcValid)
            {
                EconLogger.Log.Warn("Unable to load XPA File '" + fileName + "' due CRC Error(s)!");
                return false;
            }
        }
        catch (Exception exception)
        {
            EconLogger.Log.Error(exception);
            _notificationDialogService.ShowNotificationDialog(NotificationType.Error, exception.Message );
            return false;
        }

        if (!EvaluateConnectedSystem(parameterHandler?.GetDeviceList))
        {
            return false;
        }

        // A selected extra language whose text stream is empty only triggers an information
        // dialog; the file still loads. For example, a value named EE_LANGUAGE_XX is shown as XX.
        foreach(ELanguage language in FilePreloadContentProvider.AdditionalLanguages)
        {
            if (FilePreloadContentProvider.AdditionalTextStreams[language].Length == 0)
            {
                string languageCode = language.ToString().Replace("EE_LANGUAGE_", "");
                _notificationDialogService.ShowNotificationDialog(NotificationType.Information, AppResources.Txt_missingLanguage + " " + languageCode, NotificationDialogButton.Ok);
            }
        }

        // The text container holds the default and active text and help data for the current UI
        // language, and it is attached to the meta data so parameter labels resolve through it.
        SystemLanguageStorage textContainer = new(parameterHandler.GetDefaultTextData,
                                    parameterHandler.GetActiveTextData,
                                    parameterHandler.GetDefaultHelpData,
                                    parameterHandler.GetActiveHelpData,
                                    ProtoApplicationContext.CurrentLanguage);
        parameterHandler.GetMetaData.SetTextContainer(textContainer);
        EconLogger.Log.Trace("XPA file '" + fileName + "' loaded");

        // An inconsistency is only traced with its deviations joined by commas; it does not affect
        // the return value.
        if (!parameterHandler.GetMetaData.IsConsistent(out List<string> deviations))
        {
            EconLogger.Log.Trace("Loaded XPA file is NOT consistent! Deviations: " + deviations.Aggregate((total, next) => total + ", " + next));
        }

        // The result depends only on the programmer version check, but branding is applied from
        // the header regardless of that result.
        bool result = ProgrammerVersionIsValid(parameterHandler.GetDeviceList, _connected);
        XpaHeaderDataBlock xpaHeaderData = parameterHandler.GetXpaHeaderData;
        SetAccessLevelBrand(xpaHeaderData);

        return result;
    }

    /// <summary>
    /// Loads languages set by "Select Languages" Setting button
    /// </summary>
    /// <returns></returns>
    private async Task XpaLanguagesChanged()
    {
        // Required settings
        XpaContainerItem dataContainer = XpaDataContainer.getInstance()?.Search(XpaDataContainerBase.ActiveContainerName);

        // Runs only for an online system with an active container; otherwise language settings
        // changes have no effect here.
        if (dataContainer != null && _isOnlineSystem)
        {
            //Load or build all XPA language files
            foreach (ELanguage language in ApplicationStettingsProvider.ApplicationSettings.XpaLanguages)
            {
               // The current language and languages the container already holds are skipped, so
               // only newly selected languages are read from the programmer.
               if (language != ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage 
                   && !dataContainer.FilePreloadContentContainer.AdditionalLanguages.Contains(language))
               {
                        // The language setting is disabled for the duration of each load, which
                        // keeps further selection changes out until that file pair has been read.
                        CommandParam.ApplicationFunctionParams.XpaLanguagesEnabled = false;
                        await LoadLanguageFromSystem(language, dataContainer); 
                        CommandParam.ApplicationFunctionParams.XpaLanguagesEnabled = true;
               }
}

            //Remove deleted XPA language files
            for (int i = FilePreloadContentProvider.AdditionalLanguages.Count - 1; i >= 0; i--)
            {
                ELanguage language = FilePreloadContentProvider.AdditionalLanguages[i];
                if (!ApplicationStettingsProvider.ApplicationSettings.XpaLanguages.Contains(language))
                {
                    FilePreloadContentProvider.AdditionalLanguages.Remove(language);
                    FilePreloadContentProvider.AdditionalTextStreams.Remove(language);
                    FilePreloadContentProvider.AdditionalHelpStreams.Remove(language);

                    // After LoadLanguageFromSystem, the container's collections can be the same
                    // instances as the provider's; the second Remove then finds nothing, which is
                    // harmless.
                    dataContainer.AdditionalText.Remove(language);
                    dataContainer.AdditionalHelp.Remove(language);
                    dataContainer.FilePreloadContentContainer.AdditionalLanguages.Remove(language);
                    dataContainer.FilePreloadContentContainer.AdditionalTextStreams.Remove(language);
                    dataContainer.FilePreloadContentContainer.AdditionalHelpStreams.Remove(language);
                }
            }
        }
    }
    
    /// <summary>
    /// Load language from XPA file on the programmer
    /// </summary>
    /// <param name="language">Language to load</param>
    /// <param name="dataContainer">Data container to write the language to</param>
    /// <returns>Dictionaries with guids and text and help strings</returns>
    private async Task<(Dictionary<uint, string>, Dictionary<uint, string>)> LoadLanguageFromSystem(ELanguage language,XpaContainerItem dataContainer)
    {
         // Required paths
        string languageCode = ProtoApplicationContext.GetLanguageCode(language);
        // Paths come from settings in which each asterisk is replaced by the language code, so one
        // setting serves every language.
        string textPath = ConfUtils.LoadStringSetting("connDlg.Text", string.Empty).Replace("*", languageCode);
        string hlpPath = ConfUtils.LoadStringSetting("connDlg.Help", string.Empty).Replace("*", languageCode);

        // Load text and help data
        ShowConnectState(ConnectState.LoadFiles);
        // Read with caching enabled, so a language that was already fetched need not be
        // transferred again.
        byte[] txtRawData = await ReadFileAsync(textPath, true);
        byte[] hlpRawData = await ReadFileAsync(hlpPath, true);            
        ShowConnectState(ConnectState.Ready);
        CommandParam.ApplicationFunctionParams.ProgressState = 0;

        // Assign language
        if (language == ProtoApplicationContext.CurrentLanguage)
        {
            FilePreloadContentProvider.TextStream = new MemoryStream(txtRawData);
            FilePreloadContentProvider.HelpStream = new MemoryStream(hlpRawData);
            dataContainer.FilePreloadContentContainer.TextStream = FilePreloadContentProvider.TextStream;
            dataContainer.FilePreloadContentContainer.HelpStream = FilePreloadContentProvider.HelpStream;
        }
        else if(!FilePreloadContentProvider.AdditionalLanguages.Contains(language))
        {
            FilePreloadContentProvider.AdditionalLanguages.Add(language);
            FilePreloadContentProvider.AdditionalTextStreams.Add(language,new MemoryStream(txtRawData));
            FilePreloadContentProvider.AdditionalHelpStreams.Add(language,new MemoryStream(hlpRawData));
            // The container now shares the provider's collections rather than copies, so later
            // changes to either side show in both.
            dataContainer.FilePreloadContentContainer.AdditionalLanguages = FilePreloadContentProvider.AdditionalLanguages;
            dataContainer.FilePreloadContentContainer.AdditionalTextStreams = FilePreloadContentProvider.AdditionalTextStreams;
            dataContainer.FilePreloadContentContainer.AdditionalHelpStreams = FilePreloadContentProvider.AdditionalHelpStreams;
        }
        var textData = FilePreloadContentProvider.GetGuidTextData(txtRawData, language);
        var helpData = FilePreloadContentProvider.GetHelptextData(hlpRawData, language);
        // Parsed dictionaries are stored under the language with the indexer, which overwrites an
        // earlier entry instead of throwing.
        dataContainer.AdditionalText[language] = textData;
        dataContainer.AdditionalHelp[language] = helpData;
        
        return (textData, helpData);
    }

    /// <summary>
    /// Execute a function delegate on the GUI thread of the MainWindow.
    /// </summary>
    /// <param name="callback">The delegate to execute.</param>
    protected virtual async Task ExecuteOnGuiThreadAsync(Action callback)
    {
        // Without a window or dispatcher the callback is never run and the task completes at once;
        // otherwise the await finishes after the callback has run on the UI thread.
        if (_mainWindowDialog != null && _mainWindowDialog.ApplicationDispatcher != null)
        {
            await _mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => callback());
        }
    }

    protected virtual void SetAccessLevelBrand(XpaHeaderDataBlock xpaHeaderData)
    {
        // Copies brand id, date parts and branding serial from the XPA header into the service, so
        // the access level and brand follow the loaded file.
        _brandAccessLevelService.LoadDeviceBranding(new DeviceBranding
        {
            oemId = xpaHeaderData.BrandId,
            date = new jalvetia_ex1_branding_PB.Date
            {
                day = xpaHeaderData.Day,
                month = xpaHeaderData.Month,
                year = xpaHeaderData.Year
            },
            brandingSerial = xpaHeaderData.BrandingSerial
        });
    }

    /// <summary>
    /// This function checks if the AccessLevel Brand in the XPA file opens the view of Mio Configuration series.<br />
    /// If the AccessLevel Brand is not visible, it sends a notification to show a message<br />
    /// and returns false to avoid the continue of the Mio Configuration view.
    /// </summary>
    /// <returns></returns>
    protected virtual bool CheckXpaAccessLevel()
    {
        // Both checks must pass; a feature that is visible but disabled, or enabled but hidden,
        // still blocks the MIO view and shows the error.
        bool mioVisible = App.ResolveInstance<FeatureVisibilityTranslator>()[FeatureVisibility.FeatureType.MIO_CONFIG] == Visibility.Visible;
        bool mioEnabled = App.ResolveInstance<FeatureEnabledTranslator>()[FeatureVisibility.FeatureType.MIO_CONFIG];

        if (!mioVisible || !mioEnabled)
        {
            _notificationDialogService.ShowNotification(NotificationType.Error, AppResources.Msg_AccessLevel_Insuficient);
        }

        return mioVisible && mioEnabled;
    }

    public bool IsReadAccessOnly()
    {
        // Defaults to patch mode; on a remote connection the result is instead whether the remote
        // level orders below the current access level.
        bool isReadonly = _isPatchMode;
        if (RemoteConnected)
        {
            isReadonly = CommandParam.ApplicationFunctionParams.RemoteAccessLevel <
                         _brandAccessLevelService.CurrentAccessLevel;
        }

        return isReadonly;
    }

    private void RefreshConnectFeatures(bool enableConnect)
    {
        // With enableConnect false all three connect options are disabled; with true, Bluetooth
        // and remote are additionally gated by availability and remote access validity.
        _toolBarViewModel.IsCanConnectEnabled = enableConnect;
        _toolBarViewModel.IsBluetoothConnectEnabled = enableConnect && IsBluetoothAvailable;
        _toolBarViewModel.IsRemoteConnectEnabled = enableConnect && CheckRemoteAccessValidity();
    }

    private void DisplayAboutBox()
    {
        // Setting the last menu to Abort before the modal dialog means no earlier menu screen is
        // remembered as active while the about box is open.
        _lastMenuScreen = MainWindowCommandType.Abort;

        AboutDialog aboutBox = new AboutDialog
        {
            Owner = _mainWindowDialog as Window
        };
        // ShowDialog blocks until the dialog closes; the owner is null when the main dialog is not
        // a Window.
        aboutBox.ShowDialog();
    }

    private async Task SaveCurrentSeatConfiguration(XpaContainerItem activeXpa, bool forceNewFormat = false)
    {
        if (activeXpa == null) return;
        // The bool result of the handlers is discarded here; a null container skips the request
        // entirely.
        await SaveSeatRequestedForContainer(activeXpa, forceNewFormat);
    }

    private async Task<bool> SaveSeatRequestedForContainer(XpaContainerItem activeXpa, bool forceNewFormat = false)
    {
        if (SaveSeatRequested != null)
        {
            // Handlers are awaited one at a time in subscription order, and the first one
            // returning true stops the loop; invoking the multicast delegate directly would yield
            // only the last handler's task.
            foreach (Func<XpaContainerItem, bool, Task<bool>> handler in SaveSeatRequested.GetInvocationList().Cast<Func<XpaContainerItem, bool, Task<bool>>>())
            {
                if (await handler(activeXpa, forceNewFormat))
                {
                    return true;
                }
            }
        }
        // Reached when no handler is subscribed or every handler returned false.
        return false;
    }
}
