/*
 * Loads XPA parameter files into the presenter and clones or patches their parameter values onto
 * the connected system. LoadXpaFile and DoClone both read a file through a ParameterHandler and
 * LoadAndCheckXpaFile, then pass the resulting container item to XpaDataBinding. XpaDataBinding
 * rebinds the value handlers and replaces the presenter's shared model, monitor, menu-tree and
 * device fields. DoClone then compares the file's menu metadata with that of the online-system
 * entry and hands the result to a ParameterCloneHandler. Patch files go through a confirmation
 * dialog before DoClone writes them, and SwitchToNormalMode lets the user return the programmer to
 * normal mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree.v00;
using jalvetia.monitortree;
using jalvetia_ex1_bbc_battery_statistic;
using belviVel;
using Core.Logic.ProgrammerAccess;
using Core.Logic.ProgrammerAuthentication;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core;
using MessageHandler.Interface;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Econ.Core.Comm.CanOpenComm.DataModel;
using DORRIFEN.Data;
using DORRIFEN.Dialogs;
using Jalvetia.Econ.Core.Logic.MetaImport;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using DORRIFEN.Logic;
using Window = System.Windows.Window;
using DORRIFEN.Views;
using Core.Logic.XPAHandler.Logic;
using System.Xml.Serialization;

namespace DORRIFEN.Logic
{
    public partial class MainWindowPresenter : IDisposable, IReceiveMessage
    {
        #region Private Methods

        /// <summary>
        /// Full clone at Engineering level: when factory defaults are pending they are cloned
        /// instead, and the flag is cleared so this happens only once per availability.
        /// </summary>
        private async Task XPAFullClone()
        {
            // Set before either branch, so the authentication provider stays silent during the
            // factory-defaults clone and the regular clone alike.
            _authenticationProvider.Silent = true;
            if (_factoryDefaultsAvailable)
            {
                CloneFactoryDefaults();
                _factoryDefaultsAvailable = false;
                return;
            }
            // accessLevelClone is false here, so DoClone offers the "allow to override above
            // access level" text; on success the connection is dropped via DoDisconnect(false).
            if (await DoClone(EAccessLevel.Engineering, false, false))
            {
                DoDisconnect(false);
            }
            else
            {
                // A failed or refused clone leaves the connection open and turns the clone
                // function back on so the user can retry.
                GetDataContext.ApplicationFunctionParams.SetCloneEnabled = true;
            }
        }

        /// <summary>
        /// Same flow as XPAFullClone, but it clones at the access level from the application
        /// settings and passes accessLevelClone = true, which selects the plain "allow to override"
        /// text.
        /// </summary>
        private async Task XpaClone()
        {
            _authenticationProvider.Silent = true;
            if (_factoryDefaultsAvailable)
            {
                CloneFactoryDefaults();
                _factoryDefaultsAvailable = false;
                return;
            }
            if (await DoClone(ApplicationStettingsProvider.ApplicationSettings.AccessLevel, true, false))
            {
                DoDisconnect(false);
            }
            else
            {
                GetDataContext.ApplicationFunctionParams.SetCloneEnabled = true;
            }
        }

        /// <summary>
        /// Returns true only when the clone was handed to the device; returns false on any failed
        /// check, when the system is offline, or when WriteMetaDataToDevice reports failure. A
        /// patch clone always returns true once DoWritePatchParameters has finished.
        /// </summary>
        private async Task<bool> DoClone(EAccessLevel aAccessLevel, bool accessLevelClone, bool patchClone, bool includeNonClonable = false, bool cloneSeat = true, bool cloneMio = true)
        {
            string userName = EconEnvironment.GetUserName();

            // Without an active container there is no file to clone from, so the method stops
            // before any dialog or file access.
            if (XpaDataContainerBase.ActiveContainerName == string.Empty)
            {
                EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_NoOrWrongXpaFileLoaded);
                return false;
            }

            // Unsaved edits are offered for saving first, because the clone re-reads the file from
            // disk and would otherwise ignore them.
            if (XpaDataContainerBase.Current().HasChanged)
            {
                if (MessageBox.Show(AppResources.Msg_Cloning_Save_Xpa_Parameter, AppResources.Txt_Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Consistency is only reported as warnings and never blocks the save.
                    CheckConsistency(XpaDataContainerBase.ActiveContainerName);

                    if (_xpaDataContainer.Save(XpaDataContainerBase.Current(), XpaDataContainerBase.ActiveContainerName, false))
                    {
                        XpaDataContainerBase.Current().HasChanged = false;
                    }
                }
            }

            // A new handler per clone, with XpaError attached before loading so load errors reach
            // the presenter.
            ParameterHandler ph = new ParameterHandler(userName);
            ph.OnParameterHandlerError += XpaError;

            try
            {
                // A load failure or an exception both end the clone with false; the exception text
                // is shown to the user.
                if (!LoadAndCheckXpaFile(XpaDataContainerBase.ActiveContainerName, ph))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Error, ex.ToString());
                return false;
            }

            if (_connected)
            {
                // Load XPA content to memory and replace data model to use for clone.
                XpaContainerItem xpaContainerItem = XpaDataContainer.CreateDataContainerItem(ph, EconEnvironment.GetVersionsInfo);
                var fileName = Path.GetFileName(XpaDataContainerBase.ActiveContainerName);
                // Binding replaces _modelRoot, _menuTreeData, _netTopoDevs and the value handlers
                // with the freshly loaded file, so everything below works on that content.
                XpaDataBinding(xpaContainerItem, fileName);

#region read Modelroot from file actually online system

                ITextContainer onlTextContainer;
                // XpaItem von online system
                XpaContainerItem onlSystemXpaItem = _xpaDataContainer.Search(EconEnvironment.ONLINESYSTEMFILE);
                onlTextContainer = _xpaDataContainer.Search(EconEnvironment.ONLINESYSTEMFILE).TextContainer;

                if (onlSystemXpaItem is null)
                {
                    return false;
                }

                // CreateParamDict is called with each model root before that root's menu tree is
                // read; the online-system root comes first.
                ParameterValueTree.CreateParamDict(onlSystemXpaItem.Modelroot);
                // If no menu tree exists for this access level the result is null, and the clone
                // returns false further down.
                List<MenuModelNode> onlSystemMetaData = onlSystemXpaItem.MenuTree?.Where(mt => (mt.Key == (uint)aAccessLevel)).Select(mt => mt.Value).ToList().FirstOrDefault();
                #endregion // read Modelroot from file actually online system

                // Get meta data from the cloning source.
                // additional text from source xpa
                ITextContainer sourceTextContainer;
                List<MenuModelNode> cloneMetaData;
                // XpaItem from source Xpa
                XpaContainerItem sourceXpaItem = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
                sourceTextContainer = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName).TextContainer;
                if (sourceXpaItem is null)
                {
                    return false;
                }
                // The same sequence is repeated for the source file's entry in the container.
                ParameterValueTree.CreateParamDict(sourceXpaItem.Modelroot);
                cloneMetaData = sourceXpaItem.MenuTree?.Where(mt => (mt.Key == (uint)aAccessLevel)).Select(mt => mt.Value).ToList().FirstOrDefault();

                // Called last, so the dictionary is finally built from _modelRoot, the model just
                // bound from the file, before the clone handler is created.
                ParameterValueTree.CreateParamDict(_modelRoot);

                // The handler gets the loaded model as source, the online-system model as target,
                // and the device list rebuilt by XpaDataBinding.
                ParameterCloneHandler cloneHandler = new ParameterCloneHandler(
                    _programmerStateMachineHandler.ProgrammersStateMachine,
                    _modelRoot,
                    onlSystemXpaItem.Modelroot,
                    _netTopoDevs);
                // Seat and MIO writes are delegated back to this presenter through these
                // callbacks.
                cloneHandler.WriteSeatParam = WriteClonedSeatParam;
                cloneHandler.WriteMioConfiguration = WriteMioConfig;
                // Patch clones skip the menu-metadata comparison entirely and write only the
                // parameters that the file marks as patch parameters.
                if (patchClone)
                {
                    List<uint> patchParameters = xpaContainerItem.Modelroot.GetAllPatchParamsGuids();
                    var list = new List<BaseParameter>();
                    foreach (uint id in patchParameters)
                    {
                        // GetParameterRef results are cast with 'as', so an entry that is not a
                        // BaseParameter is added as null.
                        list.Add(xpaContainerItem.Modelroot.GetParameterRef(id) as BaseParameter);

                    }

                    await cloneHandler.DoWritePatchParameters(list, includeNonClonable, cloneSeat, cloneMio, _mainWindowDialog as Window);
                    return true;
                }
                else
                {
                    string info = string.Empty;
                    // accessLevelClone only selects which override text the handler shows; it does
                    // not change which parameters are written.
                    if (accessLevelClone)
                    {
                        info = AppResources.Txt_AllowToOverride;
                    }
                    else
                    {
                        info = AppResources.Txt_AllowToOverride_AboveAccessLevel;
                    }
                    // Either side lacking a menu tree for the requested access level aborts the
                    // clone with false.
                    if (cloneMetaData is null || onlSystemMetaData is null)
                    {
                        return false;
                    }
                    // Flattens the source menu nodes into one parameter list so GUIDs can be
                    // looked up across all of them.
                    var sourceParams = new List<BaseParameter>();
                    foreach (MenuModelNode menuModelNode in cloneMetaData)
                    {
                        sourceParams.AddRange(menuModelNode.GetAllParameters());
                    }

                    var destinationParams = new List<BaseParameter>();
                    foreach (MenuModelNode menuModelNode in onlSystemMetaData)
                    {
                        destinationParams.AddRange(menuModelNode.GetAllParameters());
                    }

                    // remove parameters which are not supported anymore before start cloning
                    List<BaseParameter> parametersNotPresent = new List<BaseParameter>();

                    // A target parameter is kept only if its GUID also exists in the source.
                    // Example: target GUIDs {1,2,3} and source {1,3}: GUID 2 is logged as not
                    // cloned and removed from every online menu node, so only 1 and 3 are written.
                    foreach (BaseParameter param in destinationParams)
                    {
                        if (!sourceParams.Any(destinationParam => destinationParam.Guid == param.Guid))
                        {
                            parametersNotPresent.Add(param);
                        }
                    }
                    foreach (BaseParameter baseParameter in parametersNotPresent)
                    {
                        // add to log entry
                        CloningLogger.AddLogEntry(baseParameter, "Not cloned! Missing in Source Xpa file");

                        foreach (MenuModelNode cloneMetaDataMenuModelNode in onlSystemMetaData)
                        {
                            cloneMetaDataMenuModelNode.RemoveParameterByGuid(baseParameter.Guid);
                        }
                    }
                    // The pruned online metadata, not the source metadata, decides which
                    // parameters are written.
                    return await cloneHandler.WriteMetaDataToDevice(onlSystemMetaData, _mainWindowDialog as Window, info);
                }
            }
            else
            {
                // The file was still loaded and its save prompt shown; only the write to the
                // device is refused when offline.
                EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_SystemNotConnectd);
            }

            return false;
        }

        /// <summary>
        /// Checks the bound model against the GUIDs of the Factory-level menu tree. Duplicates are
        /// removed with Distinct, and each deviation is reported as a separate warning.
        /// </summary>
        private void CheckConsistency(string containerName)
        {
            List<MenuModelNode> metaData = GetMetaData(EAccessLevel.Factory);
            List<uint> parameterList = new List<uint>();

            if (metaData != null)
            {
                foreach (MenuModelNode menuModelNode in metaData)
                {
                    parameterList.AddRange(menuModelNode.GetAllParameters().Select(parameter => parameter.Guid));
                }
            }

            // With no Factory metadata the GUID list is empty but IsConsistent still runs; a null
            // _modelRoot skips the check.
            if ((_modelRoot != null) && !_modelRoot.IsConsistent(out var devations, parameterList.Distinct().ToList()))
            {
                EconEnvironment.EconMessage(MessageType.Warning, "Saved XPA File '" + containerName + "' is NOT consistent! Deviations: ");
                foreach (string s in devations)
                {
                    EconEnvironment.EconMessage(MessageType.Warning, s);
                }
            }
        }

        /// <summary>
        /// Returns null when the active container is not in the container list or nothing is bound
        /// yet. The list comes from _menuTreeData, the last bound tree, not from the found item's
        /// own MenuTree.
        /// </summary>
        private List<MenuModelNode> GetMetaData(EAccessLevel aAccessLevel)
        {
            var xpaItem = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
            if (xpaItem != null)
            {
                ITextContainer textContainer = xpaItem.TextContainer;
                if (_menuTreeData != null)
                {
                    ParameterValueTree.CreateParamDict(xpaItem.Modelroot);
                    List<MenuModelNode> metaData = _menuTreeData?.Where(mt => (mt.Key == (uint)aAccessLevel)).Select(mt => mt.Value).ToList().FirstOrDefault();
                    return metaData;

                }
            }
            return null;
        }

        /// <summary>
        /// Picks the monitor nodes whose key equals the access level; returns null when no monitor
        /// tree is bound or no entry matches.
        /// </summary>
        private List<MonitorModelNode> GetMonitorData(EAccessLevel aAccessLevel)
        {
            if (_monitorTreeData != null)
            {
                return _monitorTreeData?.Where(mt => (mt.Key == (uint)aAccessLevel)).Select(mt => mt.Value).ToList().FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Makes the given container item the presenter's current data. It sets patch mode,
        /// initialises parameter, patch and monitor values, replaces the shared fields, rebuilds
        /// the device list and file info, and enables the application functions.
        /// </summary>
        private void XpaDataBinding(XpaContainerItem aXpaContainerItem, string aIdentifier)
        {
            // The online-system entry is never treated as a patch; a file is in patch mode when it
            // carries patch value data.
            if (_isOnlineSystem)
            {
                _isPatchMode = false;
            }
            else
            {
                _isPatchMode = aXpaContainerItem.PatchParameterValueData != null;
            }

            // Override preloaded content by content from the current XPA source file.
            aXpaContainerItem.FilePreloadContentContainer.SetToPreloadContentProvider();

            // String parameters are copied before InitParameterValues runs and written back at the
            // end, so their values survive the initialisation.
            var stringParameters = CloneStringParameter(aXpaContainerItem);

            ParameterValueHandler.InitParameterValues(aXpaContainerItem.Modelroot, aXpaContainerItem.ParameterValueData);
            ParameterValueHandler.ParameterValueData = aXpaContainerItem.ParameterValueData;
            ParameterValueHandler.InitPatchParameters(aXpaContainerItem.Modelroot, aXpaContainerItem.PatchParameterValueData);
            MonitorValueHandler.InitMonitorValues(aXpaContainerItem.Monitorroot, aXpaContainerItem.MonitorValueData);

            _modelRoot = aXpaContainerItem.Modelroot;
            _monitorRoot = aXpaContainerItem.Monitorroot;
            _menuTreeData = aXpaContainerItem.MenuTree;
            _monitorTreeData = aXpaContainerItem.MonitorTree;
            _exceptionData = aXpaContainerItem.ExceptionData;

            // The device list is rebuilt from scratch; ParameterVisibilityHandler then gets the
            // same devices as plain X1TopoDevice objects.
            _netTopoDevs.Clear();
            foreach (X1TopoDevice device in aXpaContainerItem.DeviceList)
            {
                X1NetTopoDevice netTopoDevice = new X1NetTopoDevice(device);
                _netTopoDevs.Add(netTopoDevice);
            }

            ParameterVisibilityHandler.DeviceData = _netTopoDevs
                .Select(x1NetTopodevice => x1NetTopodevice as X1TopoDevice).ToList();

            // Reads the minimum tool versions from the device at index 1, so the file must list at
            // least two devices.
            X1MinVersionInfo serverMinVersion = _netTopoDevs[1].MainApplicationToolSupportMinVersion;
            var appFunctionParams = GetDataContext.ApplicationFunctionParams;

            // The null-conditional accesses leave the version numbers blank when no minimum
            // version is set, e.g. "ECON-W <text> ." instead of failing.
            appFunctionParams.XPAFileInfo = AppResources.Txt_File + @": " + aIdentifier + Environment.NewLine
                                                          + $"ECON-W {AppResources.Txt_Minimum_Version} {serverMinVersion?.DorriFen_Major}.{serverMinVersion?.DorriFen_Minor}" + Environment.NewLine
                                                          + $"ECON-i {AppResources.Txt_Minimum_Version} {serverMinVersion?.Econi_Major}.{serverMinVersion?.Econi_Minor}" + Environment.NewLine
                                                          + $"HHP {AppResources.Txt_Minimum_Version} {serverMinVersion?.Hhp1313_Major}.{serverMinVersion?.Hhp1313_Minor}" + Environment.NewLine
                                                          + AppResources.Txt_ProgrammerDevice + " " + Enum.GetName(typeof(ProgrammerType),
                                                              aXpaContainerItem.XpaHeaderData.Programmertype) + Environment.NewLine
                                                          + $"{AppResources.Txt_Version}: {aXpaContainerItem.XpaHeaderData.Major}.{aXpaContainerItem.XpaHeaderData.Minor}.{aXpaContainerItem.XpaHeaderData.Release}";

            _mioConfig = aXpaContainerItem.MioConfig;
            _batteryStatistics = aXpaContainerItem.BatteryStatistics;

            aXpaContainerItem.SeatConfiguration.InitializeDataModel(aXpaContainerItem.MetaStore, aXpaContainerItem.TextContainer);

            GetDataContext.ApplicationFunctionParams.XPAFileLoaded = true;
            // Restores the string values saved before the initialisation, now into the newly bound
            // _modelRoot.
            ParameterValueHandler.WriteStringParameterValue(_modelRoot, stringParameters);
            EnableApplicationFunctions();
        }

        /// <summary>
        /// Builds detached StringParameter objects holding Guid, ActualValue, ConnectValue and
        /// PendingWriteValue.
        /// </summary>
        private static List<StringParameter> CloneStringParameter(XpaContainerItem aXpaContainerItem)
        {
            var ret = new List<StringParameter>();
            foreach (var param in aXpaContainerItem.StrParameter)
            {
                var test = new StringParameter() { Guid = param.Guid, ActualValue = param.ActualValue, ConnectValue = param.ConnectValue, PendingWriteValue = param.PendingWriteValue };
                // StringTypeRef is copied only when set, so a null source leaves the new object's
                // own default in place.
                if (param.StringTypeRef != null)
                {
                    test.StringTypeRef = param.StringTypeRef;
                }
                ret.Add(test);
            }
            return ret;
        }

        /// <summary>
        /// Opens an XPA file in its own tab, binds it, and applies it straight away when it is a
        /// patch file. Every rejected case removes the tab again via DeleteXPATab.
        /// </summary>
        private async Task LoadXpaFile(string aFilename)
        {
            string userName = EconEnvironment.GetUserName();

            // Becomes the active container before loading, so later Current() and DoClone calls
            // refer to this file.
            XpaDataContainerBase.ActiveContainerName = aFilename;
            ParameterHandler ph = new ParameterHandler(userName);
            ph.OnParameterHandlerError += XpaError;

            try
            {
                if (!LoadAndCheckXpaFile(aFilename, ph))
                {
                    DeleteXPATab(aFilename);
                    return;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);

                EconEnvironment.EconMessage(MessageType.Error, ex.ToString());
                DeleteXPATab(aFilename);
                return;
            }

            // Marks the bound data as a file rather than the online system; XpaDataBinding relies
            // on _isOnlineSystem to decide patch mode.
            _isOnlineSystem = false;
            _dataLoaded = true;

            XpaContainerItem xpaContainerItem = XpaDataContainer.CreateDataContainerItem(ph, EconEnvironment.GetVersionsInfo);

            // The filename is stored as the identifier so the item can be found later by this
            // name.
            xpaContainerItem.Identifier = (string)aFilename.Clone();
            _xpaDataContainer.Add(xpaContainerItem);

            var fileName = Path.GetFileName(aFilename);
            XpaDataBinding(xpaContainerItem, fileName);

            // Sets patch mode again after binding, using the same test as XpaDataBinding, since
            // _isOnlineSystem is false here.
            _isPatchMode = xpaContainerItem.PatchParameterValueData != null;

            MenuItemsCreate();

            // Patch handling is skipped for remote connections; the file then stays open like a
            // normal XPA file.
            if (_isPatchMode && !_remoteConnected)
            {
                // User level can never apply patches, so the tab is always closed.
                if (ApplicationStettingsProvider.ApplicationSettings.AccessLevel == EAccessLevel.User)
                {
                    EconEnvironment.EconMessage(MessageType.Info, AppResources.Msg_XPA_Patch_UserLevel);
                    DeleteXPATab(aFilename);
                    return;
                }
                // Offline, the patch cannot be applied; the tab is kept only when patch editing is
                // enabled and the access level is at least OEM.
                if (!_connected)
                {
                    EconEnvironment.EconMessage(MessageType.Info, AppResources.Msg_XPA_Patch_Offline);
                    if (!ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode || (ApplicationStettingsProvider.ApplicationSettings.AccessLevel < EAccessLevel.OEM))
                    {
                        DeleteXPATab(aFilename);
                    }
                    return;
                }

                // Replace patches must target the exact same hardware. The device counts must
                // match, and every serial number in the file must appear online. Example: online
                // {A,B} and file {A,C} fails on C. A file {A,A} against {A,B} would pass, since
                // only presence is tested.
                if (xpaContainerItem.PatchParameterValueData.PatchMode == (uint)EditPatchMode.Replace)
                {
                    bool check = true;
                    List<X1TopoDevice> onlineSystemDeviceList = _xpaDataContainer.Search(EconEnvironment.ONLINESYSTEMFILE).DeviceList;
                    List<X1TopoDevice> deviceList = xpaContainerItem.DeviceList;

                    if (onlineSystemDeviceList.Count == deviceList.Count)
                    {
                        foreach (var xpaFile in deviceList)
                        {
                            bool snFound = false;
                            foreach (var device in onlineSystemDeviceList)
                            {
                                if (xpaFile.HwVersion.SerialNumber == device.HwVersion.SerialNumber)
                                {
                                    snFound = true;
                                }
                            }

                            if (!snFound)
                            {
                                check = false;
                            }
                        }
                    }
                    else
                    {
                        check = false;
                    }

                    if (!check)
                    {
                        EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_XPA_Not_Applicable);
                        if (!ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode || (ApplicationStettingsProvider.ApplicationSettings.AccessLevel < EAccessLevel.OEM))
                        {
                            DeleteXPATab(aFilename);
                        }
                        return;
                    }
                }

                List<EntityBase> patchParameters = new List<EntityBase>();
                List<uint> patchParametersGuid = xpaContainerItem.Modelroot.GetAllPatchParamsGuids();
                foreach (var guid in patchParametersGuid)
                {
                    patchParameters.Add(xpaContainerItem.Modelroot.GetParameterRef(guid));
                }

                // The dialog shows the patch description, its parameters, the metadata for the
                // current access level and the seat/MIO options. A Replace patch is flagged to it.
                var accept = new XpaApplyPatchDialog(xpaContainerItem.PatchParameterValueData.Description, patchParameters,
                    GetMetaData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel),
                    xpaContainerItem.PatchParameterValueData.PatchSeat, xpaContainerItem.PatchParameterValueData.PatchMio,
                    xpaContainerItem.PatchParameterValueData.PatchMode == (uint)EditPatchMode.Replace) { Owner = _mainWindowDialog.CurrentWindow }.ShowDialog();

                if (accept == true)
                {
                    // Replace mode is passed as includeNonClonable, so Replace patches also write
                    // parameters that are normally not cloned.
                    if (await DoClone(EAccessLevel.Factory, false, true,
                        xpaContainerItem.PatchParameterValueData.PatchMode == (uint)EditPatchMode.Replace,
                        xpaContainerItem.PatchParameterValueData.PatchSeat,
                        xpaContainerItem.PatchParameterValueData.PatchMio))
                    {
                        DoDisconnect(false);
                    }
                }

                // Whether the patch was applied, declined or failed, the tab is closed unless the
                // same OEM-level patch-editing condition holds.
                if (!ApplicationStettingsProvider.ApplicationSettings.EnablePatchMode || (ApplicationStettingsProvider.ApplicationSettings.AccessLevel < EAccessLevel.OEM))
                {
                    DeleteXPATab(aFilename);
                }
            }

            // Reached by non-patch files and by patch files that were applied or declined,
            // including ones whose tab was just removed.
            GetDataContext.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(aFilename);

            var xin = XpaDataContainerBase.Current();
            if (xin != null)
            {
                // Copies the active item's menu tree into a new dictionary for the menu data
                // provider.
                MenuDataProvider.SetMenuData = new Dictionary<uint, List<X1MenuNode>>(xin.MenuTree);
            }
        }

        #endregion
        #region Additional Code

        /// <summary>
        /// Asks the user before leaving Connected, Service or Factory state; in any other state, or
        /// without a state machine handler, nothing happens.
        /// </summary>
        internal void SwitchToNormalMode()
        {
            EconLogger.Log.Debug("Switch to normal mode");

            if (_programmerStateMachineHandler != null)
            {
                switch (_programmerStateMachineHandler.GetActualProgrammerState())
                {
                    case State.Connected:
                    case State.Service:
                    case State.Factory:
                        MessageDialog md = new MessageDialog(AppResources.Btn_OK, AppResources.Btn_Negative) { MessageText = AppResources.Msg_ChangeToNormal };
                        md.ShowDialog();
                        // A dialog closed without a choice leaves DialogResult null, which is
                        // treated like declining; only OK triggers the blocking switch.
                        if (md.DialogResult != null)
                        {
                            if (md.DialogResult.Value)
                            {
                                _programmerStateMachineHandler.CallTriggerNormalModeBlocking();
                            }
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
