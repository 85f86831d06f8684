/*
 * Connects to a CANopen network and drives the load sequence that follows. Connect opens the
 * driver and stack through PortStack, checks the target node's state, opens an SDO session,
 * registers it with CanJobDispatcher and creates the programmer state machine. A usable state
 * reported by that machine leads to DoConnect, which loads system information, may run patch jobs
 * from Patch.zip, and then starts authentication. The overridden LoadDeviceMetaAsynchronous starts
 * a second chain of callbacks: meta files, Gobex values, seat configuration, MIO mapping, battery
 * statistics, strings and error files, ending in Ready and FirmwareDataLoaded. The shared
 * _canAccess proxy is replaced on each Connect and cleared by CleanUp, so several steps test it or
 * CancelConnection before going on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Jalvetia.Econ.Core.Utilities;
using jalvetia_ex1_bbc_battery_statistic;
using prineNia;
using belviVel;
using GalviTix.CanOpen;
using Jalvetia.Econ.Core.Comm.Can;
using Jalvetia.Econ.Core.DataModel;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.support.ex1AccessLib.core.Comm.CommWorkers;
using Ionic.Zip;
using Prism.Events;
using X1FlashWriterSimple;
using DORRIFEN.Communication;
using DORRIFEN.Data;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.DataTypes;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Logic.EmergencyFwUpload;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Core.Logic.ProgrammerAccess;
using Core.Logic.WebUpdater;
using Jalvetia.Econ.Core.Utilities.Caching;
using DORRIFEN.Dialogs;
using Action = System.Action;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;

namespace DORRIFEN.Logic.Connector
{
    /// <summary>
    /// Handler for the access on CAN (Gobex) devices.
    /// </summary>
    public class CanConnector : DeviceConnectorBase
    {
        #region Fields

        /// <summary>
        /// Proxy for the current connection. Connect replaces it, CleanUp disposes and clears it,
        /// and the constructor that takes an ICommunicationProxy sets it when that proxy is a
        /// CanProxy. Callbacks on other threads can find it null after CleanUp, which is why
        /// several methods test it first.
        /// </summary>
        private CanProxy _canAccess;

        /// <summary>
        /// Timer for CAN sessions in NOT READY state
        /// </summary>
        private Timer _notReadyTimeout;

        /// <summary>
        /// Delegate raised when a CAN session to a node in <see cref="GalviTix.CanOpen.CanJobDispatcher"/> is opened.
        /// </summary>
        public event GetCanOpenSession OnCanOpenSession;

        #endregion fields

        #region properties
        /// <summary>
        /// Maps the configured CAN_API setting to PCANAPI and passes any other configured driver
        /// API through unchanged. The result is used both when the stack is configured in
        /// DoOpenCanStack and when firmware is flashed in DoPatchFw.
        /// </summary>
        private CanDriverApi CanDriverApi
        {
            get
            {
                if (ApplicationStettingsProvider.ApplicationSettings.ConfigType == CanDriverApi.CAN_API)
                    return CanDriverApi.PCANAPI;
                else
                    return ApplicationStettingsProvider.ApplicationSettings.ConfigType;
            }
        }

        /// <summary>
        /// Read from the application settings on each access, so a changed channel takes effect on
        /// the next connect or flash.
        /// </summary>
        private int CanChannel => ApplicationStettingsProvider.ApplicationSettings.CanChannel;

        #endregion properties

        #region public methods
        /// <summary>
        /// Connect to the device.
        /// </summary>
        /// <param name="nodeId">Node ID.</param>
        public bool Connect(uint nodeId)
        {
            var ret = false;

            // Cleans up a connection left by a previous proxy before a new proxy takes its place.
            _canAccess?.Interface.ConnectionCleanup();

            _canAccess = new CanProxy();

            // Parameter values, status errors and disconnects from the new interface are routed to
            // this connector. StopProgrammerMachine removes its own OnStatusEror subscription when
            // it runs.
            _canAccess.Interface.OnParameterValues += GetParameterValues;
            _canAccess.Interface.OnStatusEror += StopProgrammerMachine;
            _canAccess.Interface.Disconnected += CanDisconnected;

            // The base class's DeviceAccess points at the same proxy, so base logic and Dispose
            // work on this connection.
            DeviceAccess = _canAccess;

            // The driver, the stack and the job dispatcher must all be running before node states
            // can be read. DoOpenCanStack raises its own error event on failure, so this method
            // only returns false.
            if (!DoOpenCanStack())
            {
                return ret;
            }

            System.Threading.Thread.Sleep(750);

            // The state table holds one byte per node, indexed by node ID minus one: node 1 is
            // states[0] and node 32 is states[31]. Because nodeId is unsigned, 0 wraps to a huge
            // index, and values above 32 also fall outside the array.
            var states = new byte[32];
            PortStack.ReadNodeStates(states);
            var nodeState = (NodeState)states[nodeId - 1];

            // Only PreOperational and Operational nodes accept the connection. Any other state
            // stops the stack and returns false without raising an error event.
            if (nodeState != NodeState.PreOperational && nodeState != NodeState.Operational)
            {
                PortStack.StopCanOpenStack();
                return false;
            }

            // OpenSdoSession : CanOpen interface for CanJobDispatcher
            int result = PortStack.OpenSdoSession(nodeId, out var session);
            // A non-zero result is logged by code. -1 and -101 are logged as an existing session
            // to this node, -2 as no free SDO sessions, and any other code is turned into text by
            // GetPortSdoErrorText.
            if (result != 0)
            {
                PortStack.CloseSdoConnection(session.ConnId);
                if (result == -1 || result == -101)
                {
                    EconLogger.Log.Trace("There already exists a session to this node ID!");
                }
                else if (result == -2)
                {
                    EconLogger.Log.Trace("No free SDO sessions!");
                }
                else
                {
                    EconLogger.Log.Trace("Port stack failure: " + PortStack.GetPortSdoErrorText((uint)result));
                }
            }

            // After the session is registered and a short pause has passed, the node is checked
            // with Ping(0x1018, 0).
            CanJobDispatcher.AddSession(session);
            System.Threading.Thread.Sleep(550);

            // A failed ping undoes the dispatcher registration and closes the SDO connection. A
            // failure to close is logged and thrown. Otherwise the connector is cleaned up and an
            // error event reports the failed scan.
            if (!session.Ping(0x1018, 0))
            {
                CanJobDispatcher.RemoveSession(session);

                result = PortStack.CloseSdoConnection(session.ConnId);
                if (result != 0)
                {
                    EconLogger.Log.Error($"Failed to close session: {result}");
                    throw new Exception($"Failed to close session: {result}");
                }

                CleanUp();
                InvokeErrorEvent("Scanning CAN network failed!");
                return false;
            }

            CanJobDispatcher.AddSession(session);
            // The master device descriptor is built with NodeId 2, the session just opened and the
            // node state read above. It becomes the interface's LogicalMasterDev.
            var device = new X1NetTopoDevice { NodeId = 2, Session = session, NodeState = nodeState };

            _canAccess.Interface.LogicalMasterDev = device;

            // Connect returns true once the state machine exists. The rest of the connection
            // continues in ProgrammerStateMachineHandlerOnStateChanged when the device reports a
            // usable state.
            ProgrammerStateMachineHandlerCreate(_canAccess);

            ret = true;

            if (session == null)
            {
                _canAccess.Interface.ConnectionCleanup();
            }

            return ret;
        }

        /// <summary>
        /// Handles the interface's Disconnected event and is also called by StopProgrammerMachine.
        /// It requests cancellation of the running connection and calls only base.CleanUp, so the
        /// override that disposes _canAccess is not run here.
        /// </summary>
        private void CanDisconnected(object sender, EventArgs e)
        {
            CancelConnection?.Cancel();
            base.CleanUp();
        }

        /// <summary>
        /// Reloads the error history of the connected devices.
        /// </summary>
        public Task DoRefreshErrorHistory()
        {
            // Passes true to the base loader, while PovideErrorFiles passes false during the
            // connection sequence.
            return StartLoadErrorFilesAsynchronous(true);
        }

        #endregion public methods

        #region private methods
        /// <summary>
        /// Brings up the CAN side in a fixed order: configure the node, open the driver at
        /// BaudRate, start the CANopen stack, run it with a wait handle, then start
        /// CanJobDispatcher on that same handle. Each failure raises an error event that names the
        /// failed step and its decimal code. Every failure after the driver has opened stops the
        /// stack first.
        /// </summary>
        private bool DoOpenCanStack()
        {
            // Set the DLL to use the correct APIs
            PortStack.SetTraceTarget(StackTraceTarget.LOG_COMMUNICATION_LIB);
            PortStack.SetTraceFlags(StackTraceFlag.OFF);
            // The local node is configured as 49, with the driver API and channel taken from the
            // settings.
            PortStack.ConfigureNode(49, false, CanDriverApi, CanChannel);

            // BaudRate is set to 1000 for every connection and stored in the base property before
            // the driver is opened with it.
            BaudRate = 1000;

            var result = PortStack.OpenCanDriver(BaudRate);

            if (result != 0)
            {
                InvokeErrorEvent($"{AppResources.Msg_CAN_ConnectFailure}\r\n" +
                                 $"OpenCanDriver - Code: {Convert.ToString(result, 10)}");
                return false;
            }

            result = PortStack.StartCanOpenStack();

            if (result != 0)
            {
                PortStack.StopCanOpenStack();

                InvokeErrorEvent($"{AppResources.Msg_CAN_ConnectFailure}\r\n" +
                                 $"StartCanOpenStack - Code: {Convert.ToString(result, 10)}");

                return false;
            }

            // The handle starts unset and is shared by the running stack and the job dispatcher,
            // which both receive it below.
            var handle = new System.Threading.ManualResetEvent(false);
            result = PortStack.RunCanOpenStack(handle);
            if (result != 0)
            {
                PortStack.StopCanOpenStack();

                InvokeErrorEvent($"{AppResources.Msg_CAN_ConnectFailure}\r\n" +
                                 $"RunCanOpenStack - Code: {Convert.ToString(result, 10)}");
                return false;
            }

            if (!CanJobDispatcher.Start(handle))
            {
                PortStack.StopCanOpenStack();

                InvokeErrorEvent($"{AppResources.Msg_CAN_ConnectFailure}\r\n" +
                                 "CanJobDispatcher.Start");
                return false;
            }

            return true;
        }



        /// <summary>
        /// Runs when the interface raises OnParameterValues. The state moves to LoadParameterValues
        /// even without a data model, but values are applied only when DataModel is set.
        /// </summary>
        private void GetParameterValues(ParameterValueDataContainer parameterValueDataContainer)
        {
            SetConnectedState(ConnectState.LoadParameterValues);

            if (DataModel != null)
            {
                ParameterValueHandler.InitParameterValues(DataModel,
                                                                       parameterValueDataContainer);
            }
        }
        /// <summary>
        /// Reacts to a status error by tearing down in order: drop the subscription to further
        /// status errors, detach, stop and dispose the state machine, and clear it. It then raises
        /// the parameterless error event, which also cleans up the interface and the not-ready
        /// timer, and finally treats the link as disconnected.
        /// </summary>
        private void StopProgrammerMachine(string message)
        {
            if (_canAccess != null && _canAccess.Interface != null)
            {
                _canAccess.Interface.OnStatusEror -= StopProgrammerMachine;
            }

            if (ProgrammerStateMachineHandler != null)
            {
                ProgrammerStateMachineHandler.OnStateChanged -= ProgrammerStateMachineHandlerOnStateChanged;
                ProgrammerStateMachineHandler?.ProgrammerStateMachineStop();
                ProgrammerStateMachineHandler?.Dispose();
            }

            ProgrammerStateMachineHandler = null;
            InvokeErrorEvent();
            CanDisconnected(this, null);
        }

        /// <summary>
        /// Any of the six listed states counts as usable. It stops the not-ready timer, continues
        /// the connection with DoConnect, and then unsubscribes so that later state changes do not
        /// connect again. NotReady starts a single 5 s timeout. Other states are ignored, and
        /// exceptions are logged and turned into an error event.
        /// </summary>
        protected override void ProgrammerStateMachineHandlerOnStateChanged(StateInfo stateInfo)
        {
            try
            {
                switch (stateInfo.TriggeredState)
                {
                    case State.Configurable:
                    case State.ReadyForSwUpdate:
                    case State.WaitForPowerCycle:
                    case State.OutputInhibited:
                    case State.DriveInhibited:
                    case State.Normal:
                        _notReadyTimeout?.Stop();

                        if (_canAccess != null)
                        {
                            // DoConnect runs only while a proxy exists. After CleanUp the usable
                            // state is ignored and the handler stays subscribed.
                            DoConnect();

                            //Unsubscribe only if process will exist - e.g. after success connection
                            var handler = ProgrammerStateMachineHandler;
                            if (handler != null)
                            {
                                handler.OnStateChanged -= ProgrammerStateMachineHandlerOnStateChanged;
                            }
                        }
                        break;
                    case State.NotReady:
                        if (_notReadyTimeout == null)
                        {
                            // Example: NotReady at t=0 starts the timer, a second NotReady at t=2
                            // s changes nothing, and at t=5 s NotReadyTimeout_Elapsed cleans up
                            // the interface, unless a usable state stopped the timer before then.
                            _notReadyTimeout = new Timer { Interval = 5000 };
                            _notReadyTimeout.Elapsed += NotReadyTimeout_Elapsed;
                            _notReadyTimeout.Start();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                InvokeErrorEvent(ex.Message);
            }
        }

        /// <summary>
        /// The timer is set to null, so a later NotReady state can start a fresh 5 s timeout.
        /// </summary>
        private void NotReadyTimeout_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A System.Timers.Timer repeats by default, so stopping it here makes the timeout fire
            // only once for each NotReady episode.
            _notReadyTimeout.Stop();
            _notReadyTimeout = null;

            // Only the interface connection is cleaned up here; _canAccess itself stays set.
            if (_canAccess != null)
            {
                _canAccess.Interface.ConnectionCleanup();
            }
        }

        /// <summary>
        /// Creates the Gobex handler, cancels the last parameter read, and starts loading system
        /// information unless cancellation was requested. LoadSystemInfoAsynchronous is not
        /// awaited, so its own catch handles its errors. Only exceptions thrown synchronously here
        /// stop the stack and show an error message.
        /// </summary>
        private void DoConnect()
        {
            try
            {
                _canAccess.CreateGobexHandler();
                _canAccess.Interface.CancelLastParamRead();

                if (CancelConnection.IsCancellationRequested)
                    return;

                LoadSystemInfoAsynchronous();
            }
            catch (Exception ex)
            {
                PortStack.StopCanOpenStack();
                EconEnvironment.EconMessage(NotificationType.Error, "Exception opening CAN stack! " + ex.Message);
            }
        }

        /// <summary>
        /// Connection is allowed only when the Diagnostic feature is both visible and enabled. The
        /// result is reported to ConnectAccessProvided and also returned, so
        /// LoadSystemInfoAsynchronous can stop when access is denied.
        /// </summary>
        protected override bool CheckConnectAccessLevel()
        {
            var featureVisible = App.ResolveInstance<FeatureVisibilityTranslator>()[FeatureVisibility.FeatureType.Diagnostic] == Visibility.Visible;
            var featureEnabled = App.ResolveInstance<FeatureEnabledTranslator>()[FeatureVisibility.FeatureType.Diagnostic];

            ConnectAccessProvided(featureVisible && featureEnabled);

            return (featureVisible && featureEnabled);
        }

        /// <summary>
        /// Blocks its caller until the error files are loaded. It runs inside a continuation in
        /// OnBatteryStatisticsReadCompleted, so the Ready state set by the next continuation comes
        /// after the load.
        /// </summary>
        private void PovideErrorFiles()
        {
            SetConnectedState(ConnectState.LoadErrorList);
            StartLoadErrorFilesAsynchronous(false).Wait();
        }

        /// <summary>
        /// An exception while loading system information raises an error event, but the finally
        /// block still runs the access check. The connection completes only when access is granted
        /// and no cancellation was requested. Cancellation with access granted raises an error
        /// event, and denied access ends the connection here with no further event from this
        /// method.
        /// </summary>
        private async Task LoadSystemInfoAsynchronous()
        {
            try
            {
                await LoadSystemInformation(_canAccess.Gobex);
            }
            catch (Exception ex)
            {
                InvokeErrorEvent($"Exception in loading device info: {ex}");
            }
            finally
            {
                if (CheckConnectAccessLevel())
                {
                    if (!CancelConnection.IsCancellationRequested)
                    {
                        OnConnectCompleted();
                    }
                    else
                    {
                        InvokeErrorEvent("Exception in loading device info ");
                    }
                }
            }
        }

        private void OnConnectCompleted()
        {
            // NetTopoDevs must hold at least one device. A null or empty list ends the connection
            // with an error event.
            if (NetTopoDevs == null || NetTopoDevs.Count == 0)
            {
                InvokeErrorEvent("Scanning CAN network failed! No devices found.");
                return;
            }

            var devs = NetTopoDevs;
            SetConnectedState(ConnectState.CheckForSystemUpdate);

            try
            {
                // Patch jobs are tried only when patching is not disabled and Patch.zip exists in
                // the current directory. When a job matched, the connection process ends here,
                // because ExecutePatchJobs has already cleaned up and, after a successful flash,
                // published a reconnect request.
                if (!PatchingDisabled && File.Exists("Patch.zip") && ExecutePatchJobs(devs))
                {
                    ConnectionProcessDone(this, null);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception during patching sets PatchingDisabled, ends this connection
                // process and publishes ReconnectCanEvent, so the following connection skips patch
                // jobs.
                EconLogger.Log.Error(ex);
                PatchingDisabled = true;

                ConnectionProcessDone(this, null);
                CurrentEventAggregator.GetEvent<ReconnectCanEvent>().Publish(new ReconnectCanEventArgs());
                return;
            }

            // The state passes through Connected straight to LoadDeviceInfo. OnCanOpenSession
            // subscribers receive the proxy and device list before authentication starts.
            SetConnectedState(ConnectState.Connected);

            SetConnectedState(ConnectState.LoadDeviceInfo);
            OnCanOpenSession?.Invoke(_canAccess, NetTopoDevs);

            if (CancelConnection.IsCancellationRequested)
            {
                return;
            }

            InvokeAuthentication(_canAccess.Gobex, NetTopoDevs);
        }

        /// <summary>
        /// Each job is matched against every device by model number and by the hardware and
        /// state-manager version relations. A matching job disconnects, flashes the matching
        /// devices and asks for a reconnect. The return value reports whether any job matched a
        /// device.
        /// </summary>
        private bool ExecutePatchJobs(List<X1NetTopoDevice> devs)
        {
            var onDevices = new List<string>();
            var anyJobMatched = false;
            var pjMgr = new EmFwUpload();
            var jobs = pjMgr.ReadPatchJobs();

            if (jobs == null)
            {
                EconLogger.Log.Trace("Execute patch jobs: failed to load PatchJobs config data");
                return false;
            }

            foreach (var job in jobs.AllPatchJobs)
            {
                // The list is cleared for each job, so onDevices only names the devices matched by
                // the current job.
                onDevices.Clear();

                // find enlisted devices
                foreach (var device in devs)
                {
                    // NUL characters are trimmed from both ends of the model number before it is
                    // looked up in the job's device list.
                    var modelNumber = device.HwVersion.ModelNumber.Trim('\x0000');

                    if (job.PatchedDevices.Contains(modelNumber))
                    {
                        var verTopoHw = new VersionsInfoContext { MajorVersion = device.HwVersion.MajorVer, MinorVersion = device.HwVersion.MinorVer };
                        var verTopoStMgr = new VersionsInfoContext
                        {
                            MajorVersion = device.MainStMgrSwVersion.Major,
                            MinorVersion = device.MainStMgrSwVersion.Minor,
                            ReleaseVersion = device.MainStMgrSwVersion.Release
                        };

                        var verJobHw = new VersionsInfoContext { MajorVersion = job.HwVersion.MajorVersion, MinorVersion = job.HwVersion.MinorVersion };
                        var verJobStMgr = new VersionsInfoContext
                        {
                            MajorVersion = job.StMgrSwVersion.MajorVersion,
                            MinorVersion = job.StMgrSwVersion.MinorVersion,
                            ReleaseVersion = job.StMgrSwVersion.ReleaseVersion
                        };

                        // ConvertVersionRelation turns the job's relation setting into the value
                        // that CompareVersions is expected to return, or -1 for an unknown
                        // setting. An unknown relation skips only this device, not the whole job.
                        var relHw = VersionsInfoContext.ConvertVersionRelation(job.HwVersionRelation);
                        if (relHw == -1)
                        {
                            EconLogger.Log.Warn($"Unknown HwVersionRelation: {job.HwVersionRelation}");
                            continue;
                        }

                        var relStMgr = VersionsInfoContext.ConvertVersionRelation(job.StMgrVersionRelation);
                        if (relStMgr == -1)
                        {
                            EconLogger.Log.Warn($"Unknown StMgrVersionRelation: {job.StMgrVersionRelation}");
                            continue;
                        }

                        // A device qualifies only when both checks hold: comparing its hardware
                        // version with the job's must equal relHw, and comparing its state-manager
                        // version must equal relStMgr. The hardware comparison uses major and
                        // minor only; the state-manager comparison also uses release.
                        if (VersionsInfoContext.CompareVersions(verTopoHw, verJobHw) != relHw ||
                            VersionsInfoContext.CompareVersions(verTopoStMgr, verJobStMgr) != relStMgr)
                        {
                            // version relation does not fit - skip to the next device
                            continue;
                        }

                        // Only FwUpdate actions are carried out. Other action types are logged for
                        // each device, and the device is not added.
                        if (job.ExecAction.ActionType != PatchJob.ActionType.FwUpdate)
                        {
                            EconLogger.Log.Warn($"Unknown action: {job.ExecAction.ActionType}");
                            continue;
                        }

                        // The trimmed model number, not a node ID, is what DoPatchFw passes to the
                        // flash writer.
                        onDevices.Add(modelNumber);
                    }
                }

                if (0 >= onDevices.Count)
                {
                    continue;
                }

                anyJobMatched = true;
                EconLogger.Log.Trace("Disconnecting from the system to apply patch!");
                // CleanUp disposes the proxy before flashing. The flash writer receives only the
                // driver API, the channel, the file and the model numbers.
                CleanUp();
                SetConnectedState(ConnectState.CheckForSystemUpdate);

                // A failed flash raises an error event and still returns true, so
                // OnConnectCompleted ends the connection process instead of continuing to connect.
                if (!DoPatchFw(job, onDevices))
                {
                    EconLogger.Log.Warn($"Flash upload failed!");
                    SetConnectedState(ConnectState.Disconnected);

                    EconLogger.Log.Error($"Failed to flash XFW package!");
                    InvokeErrorEvent("Failed to flash XFW package");
                    return true;
                }

                // The power-cycle message is shown on the UI thread through the application
                // dispatcher. ReconnectCanEvent is then published, and the loop moves on to the
                // next job.
                Application.Current.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        EconEnvironment.EconMessage(NotificationType.Information, AppResources.Txt_SystemPowerCycle);
                    }));
                CurrentEventAggregator.GetEvent<ReconnectCanEvent>().Publish(new ReconnectCanEventArgs());
            }

            // A job that matched earlier still counts when a later job matches no device.
            return anyJobMatched;
        }

        /// <summary>
        /// Extracts Patch.zip, flashes the first file listed in the job to the named devices, and
        /// deletes the extraction folder whether flashing succeeded, failed or threw. Returns false
        /// when extraction reports failure, when the file is missing, or when
        /// SimpleFlashWriter.DoUpdate fails or throws.
        /// </summary>
        private bool DoPatchFw(PatchJob job, List<string> toDevices)
        {
            // UnpackXfwFiles rethrows a bad password and any error in opening the archive. Such
            // exceptions pass through here to the catch in OnConnectCompleted. A false return
            // skips both flashing and the folder deletion.
            var success = UnpackXfwFiles();

            var ret = false;
            if (success)
            {
                try
                {
                    // Only FwFiles[0] is used. An empty list throws here, and the catch below
                    // treats it as a failed flash.
                    var xfw = job.FwFiles[0];
                    var fileName = Path.Combine(EconEnvironment.EconXfwPath, xfw);

                    if (!File.Exists(fileName))
                    {
                        EconLogger.Log.Warn($"File not found: {fileName}");
                        return false;
                    }

                    if (SimpleFlashWriter.DoUpdate(CanDriverApi, CanChannel, fileName, toDevices))
                    {
                        ret = true;
                    }
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    ret = false;
                }
                finally
                {
                    DeleteUnpackedXfwFiles();
                }
            }

            return ret;
        }

        /// <summary>
        /// Extracts every entry of Patch.zip into EconXfwPath and overwrites existing files without
        /// asking. A wrong password is logged, traced again by the outer catch, and rethrown. Any
        /// other extraction error is traced and makes the result false. Failures in opening the
        /// archive are traced and rethrown.
        /// </summary>
        private bool UnpackXfwFiles()
        {
            var ret = true;
            try
            {
                using (var zip = ZipFile.Read("Patch.zip"))
                {
                    try   // catch password exception (unfortunately not defined )
                    {
                        foreach (var e in zip)
                        {
                            e.ExtractWithPassword(EconEnvironment.EconXfwPath, ExtractExistingFileAction.OverwriteSilently, "<zip-password>");
                        }
                    }
                    catch (BadPasswordException ex)
                    {
                        EconLogger.Log.Error(ex);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Trace(ex);
                        ret = false;
                    }
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Trace(ex);
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Removes the whole extraction folder recursively, including any files that were already
        /// in it. Errors are only logged, so a failed delete does not change the result returned by
        /// DoPatchFw.
        /// </summary>
        private void DeleteUnpackedXfwFiles()
        {
            try
            {
                Directory.Delete(EconEnvironment.EconXfwPath, true);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Chains the load as continuations that share CancelConnection: meta info from the system,
        /// meta files, dictionaries, then either an abort or the Gobex load. When the third step
        /// finds cancellation requested, it reports a firmware error, disconnects, and disposes the
        /// device access. After a succeeded firmware recovery it shows the power-cycle message
        /// instead of an error and resets the mode to Idle. The last continuation runs only on a
        /// faulted task. The outer catch sees only exceptions thrown while the chain is being
        /// built.
        /// </summary>
        protected override void LoadDeviceMetaAsynchronous()
        {
            try
            {
                MetaInfosFromSystem().ContinueWith(StartLoadMetaFiles, CancelConnection)
                    .ContinueWith(LoadFilesToDictionary, CancelConnection).ContinueWith(task =>
                    {
                        if (CancelConnection.IsCancellationRequested)
                        {
                            InvokeFirmwareErrorEvent(AppResources.Txt_ErrorConnectionTryUpdateFirmware);
                            SetConnectedState(ConnectState.Disconnected);

                            DeviceAccess.Gobex.CleanupConnection();
                            DeviceAccess.Dispose();

                            if (AppFunctionParams.Instance.FirmwareRecoveryMode ==
                                FirmwareRecoveryStateEnum.FirmwareRecoverySucceeded)
                            {
                                Application.Current.Dispatcher.Invoke(
                                    new Action(() =>
                                    {
                                        EconEnvironment.EconMessage(NotificationType.Information,
                                                                    AppResources.Txt_SystemPowerCycle);
                                    }));
                                AppFunctionParams.Instance.FirmwareRecoveryMode = FirmwareRecoveryStateEnum.Idle;
                            }
                            else
                            {
                                InvokeErrorEvent();
                            }

                            CleanUp();

                            return;
                        }

                        // Blocks this continuation until the Gobex callback fires or the 10 s wait
                        // in StartLoadGobexAsync runs out. An exception from that task therefore
                        // faults this step and reaches the OnlyOnFaulted continuation.
                        StartLoadGobexAsync().Wait();
                    }).ContinueWith(task =>
                    {
                        EconLogger.Log.Error(task.Exception);
                        SetConnectedState(ConnectState.Disconnected);
                        InvokeErrorEvent();
                    }, TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                InvokeErrorEvent("Exception in DoPreloadGobexInfos()!\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the Gobex load on a pool thread and waits up to 10000 ms for its completion
        /// callback. That callback sets LoadSeatConfig and starts the seat configuration chain. A
        /// timeout is only traced and the task completes normally, so a late callback can still
        /// start the chain. Without a DataModel, an information message is shown and nothing is
        /// loaded.
        /// </summary>
        private Task StartLoadGobexAsync()
        {
            var continueEvent = new System.Threading.AutoResetEvent(false);

            return Task.Run(() =>
            {
                if (DataModel == null)
                {
                    EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_LoadMetaLanguageFilesFirst);
                    return;
                }

                _canAccess.Gobex.DoLoadAllGobexValues(DataModel, null, (_, __) =>
                {
                    SetConnectedState(ConnectState.LoadSeatConfig);
                    Task.Factory.StartNew(StartLoadSeatConfigAsynchronous);

                    continueEvent.Set();
                });

                if (!continueEvent.WaitOne(10000))
                    EconLogger.Log.Trace("Timeout getting the: Load Gobex");
            });
        }

        /// <summary>
        /// When a cancelled BackgroundGobexWorker sends this, an info text is built from ErrorInfo
        /// and the status, with Status preferred over EntryStatus. SDO I/O errors are reported and
        /// processing continues. Other errors clean up and stop. A failed ping, or an entry status
        /// of BUSY, START_RUN_APP, DATA_IO or PAUSE, also stops the handling. Only after these
        /// checks does the cancelled flag decide between disconnecting and starting the seat
        /// configuration load.
        /// </summary>
        private void OnGobexLdrWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var worker = sender as BackgroundGobexWorker;
            if (worker != null)
            {
                var gobex = worker.Executor;

                if (e.Cancelled)
                {
                    var info = "";
                    if (gobex.ErrorInfo != null)
                    {
                        info += "ErrorInfo:" + Convert.ToString((long)gobex.ErrorInfo.Value, 10);
                    }
                    var gobexStatus = gobex.EntryStatus;
                    if (gobex.Status != null)
                    {
                        gobexStatus = gobex.Status;
                    }
                    if (gobexStatus != null)
                    {
                        info += " Status:" + gobexStatus.ToString();
                    }
                }
                if (e.Error != null)
                {
                    if (e.Error is JalvetiaSdoIoException ex)
                    {
                        var str = PortStack.GetPortSdoErrorText(ex.Result);
                        EconLogger.Log.Error(ex, str);
                        InvokeErrorEvent("Gobex upload failed!\r\nPort Stack result = " + str);
                    }
                    else
                    {
                        CleanUp();
                        EconLogger.Log.Error(e.Error);
                        InvokeErrorEvent("Exception in BackgroundGobexWorker!\r\n" + e.Error.Message);
                        return;
                    }
                }

                if (!gobex.PingOk)
                {
                    CleanUp();
                    InvokeErrorEvent("Gobex upload: could not ping the target device!");
                    return;
                }

                if (gobex.EntryStatus != null)
                {
                    var status = (GobexStatus)gobex.EntryStatus;

                    switch (status)
                    {
                        case GobexStatus.LDR_STATUS_BUSY:
                        case GobexStatus.LDR_STATUS_START_RUN_APP:
                        case GobexStatus.LDR_STATUS_DATA_IO:
                        case GobexStatus.LDR_STATUS_PAUSE:
                            InvokeErrorEvent("Gobex upload: the target was still in entry status BUSY or DATA-IO!");
                            return;
                        default:
                            break;
                    }
                }
            }

            if (e.Cancelled)
            {
                CleanUp();
                InvokeErrorEvent(AppResources.Msg_UnableToConnect);
                SetConnectedState(ConnectState.Disconnected);
                return;
            }

            SetConnectedState(ConnectState.LoadSeatConfig);
            Task.Factory.StartNew(StartLoadSeatConfigAsynchronous);
        }

        /// <summary>
        /// Base cleanup runs first, then the proxy is disposed and cleared. Later code tests
        /// _canAccess for null to find out that the connection is gone.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            _canAccess?.Dispose();
            _canAccess = null;
        }

        private void OnCanError(object sender, string s)
        {
            // Errors with a null sender are ignored. Otherwise the text is traced and the
            // connection is cleaned up without raising an error event.
            if (sender != null)
            {
                EconLogger.Log.Trace("CAN error: " + s);
                CleanUp();
            }
        }
        /// <summary>
        /// Starts a parallel task that will read the seat configuration.
        /// </summary>
        private void StartLoadSeatConfigAsynchronous()
        {
            try
            {
                // Without a proxy the read is skipped and the chain stops here, because only the
                // completion callback starts the next step.
                _canAccess?.Interface.DoReadSeatConfiguraition(OnReadSeatConfiguraitionCompleted, GobexProgressCallback);
            }
            catch (Exception ex)
            {
                InvokeErrorEvent("Exception in LoadSeatConfig()!\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Is called, when finished reading the seat configuration.
        /// </summary>
        private void OnReadSeatConfiguraitionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // SDO I/O errors are reported with the port-stack error text. Any other error is
            // reported and ends the chain before the MIO step.
            if (e.Error != null)
            {
                if (e.Error is JalvetiaSdoIoException)
                {
                    string sdoIoResult = PortStack.GetPortSdoErrorText(((JalvetiaSdoIoException)e.Error).Result);

                    InvokeErrorEvent("Seat Configuration load failed!\r\nPort Stack result = " + sdoIoResult);
                }
                else
                {
                    InvokeErrorEvent("Exception in BackgroundGobexWorker!\r\n" + e.Error.Message);
                    return;
                }
            }

            if (!e.Cancelled)
            {
                byte[] seatConfigBytes = e.Result as byte[];

                SeatConfig seatConfig = null;
                if (seatConfigBytes != null)
                {
                    try
                    {
                        // The bytes are protobuf-decoded and bound to MetaStore and TextContainer,
                        // and SeatConfig receives a clone. If decoding fails or no bytes came
                        // back, an empty SeatConfig bound the same way is used, so a read that was
                        // not cancelled always leaves a seat configuration.
                        seatConfig = ProtoBuf.Serializer.Deserialize<SeatConfig>(new MemoryStream(seatConfigBytes));

                        seatConfig.InitializeDataModel(MetaStore, TextContainer);

                        SeatConfig = seatConfig.Clone();
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex, "Can not Deserialize Seat Configuration!");

                        seatConfig = new SeatConfig();

                        seatConfig.InitializeDataModel(MetaStore, TextContainer);

                        SeatConfig = seatConfig;
                    }

                }
                else
                {
                    seatConfig = new SeatConfig();

                    seatConfig.InitializeDataModel(MetaStore, TextContainer);

                    SeatConfig = seatConfig;
                }
            }

            // The MIO step starts on a new task even when the read was cancelled.
            Task.Factory.StartNew(StartLoadMioConfigAsynchronous);
        }

        /// <summary>
        /// Starts a parallel task that will read the Mio configuration.
        /// </summary>
        private void StartLoadMioConfigAsynchronous()
        {
            try
            {
                // Like the seat step, this one only starts the read when a proxy exists; the state
                // changes to LoadMios just before the read.
                if (_canAccess != null)
                {
                    SetConnectedState(ConnectState.LoadMios);

                    _canAccess.Interface.MioMappingRead(OnMioMappingReadCompleted, GobexProgressCallback);
                }
            }
            catch (Exception ex)
            {
                InvokeErrorEvent("Exception in LoadMioConfig()!\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Is called, when finished reading the MIO configuration.
        /// </summary>
        private void OnMioMappingReadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (e.Error is JalvetiaSdoIoException)
                {
                    string sdoIoResult = PortStack.GetPortSdoErrorText(((JalvetiaSdoIoException)e.Error).Result);

                    InvokeErrorEvent("Mio Configuration load failed!\r\nPort Stack result = " + sdoIoResult);
                }
                else
                {
                    InvokeErrorEvent("Exception in BackgroundGobexWorker!\r\n" + e.Error.Message);
                    return;
                }
            }

            // Unlike the seat step, a decode failure shows an error message and missing bytes only
            // log a warning. In both cases MioConfig keeps its previous value.
            if (!e.Cancelled)
            {
                byte[] mioConfigBytes = e.Result as byte[];

                if (mioConfigBytes != null)
                {
                    try
                    {
                        MioConfig = ProtoBuf.Serializer.Deserialize<MappedIoConfig>(new MemoryStream(mioConfigBytes));
                    }
                    catch (Exception ex)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error,
                            "Can not Deserialize MIO Configuration!\r\n" + ex.Message);
                    }
                }
                else
                {
                    EconLogger.Log.Warn("Read Mio result is null");
                }
            }
            Task.Factory.StartNew(StartLoadBatteryStatisticsAsynchronous);
        }

        /// <summary>
        /// Starts a parallel task that will read the battery statistics.
        /// </summary>
        private void StartLoadBatteryStatisticsAsynchronous()
        {
            try
            {
                // With no proxy the read is skipped, and the chain ends before the final loads.
                if (_canAccess != null)
                {
                    SetConnectedState(ConnectState.LoadBatteryStatistics);
                    _canAccess.Interface.BatteryStatisticsRead(OnBatteryStatisticsReadCompleted,
                        GobexProgressCallback);
                }
            }
            catch (Exception ex)
            {
                InvokeErrorEvent("Exception in LoadBatteryStatistics()!\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Is called, when finished reading the battery statistics.
        /// </summary>
        private void OnBatteryStatisticsReadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (e.Error is JalvetiaSdoIoException)
                {
                    string sdoIoResult = PortStack.GetPortSdoErrorText(((JalvetiaSdoIoException)e.Error).Result);

                    InvokeErrorEvent("Battery statistic read error!\r\nPort Stack result = " + sdoIoResult);
                }
                else
                {
                    InvokeErrorEvent("Exception in BackgroundGobexWorker!\r\n" + e.Error.Message);
                    return;
                }
            }
            // Missing bytes give a new empty BatteryStatisticData, while a decode failure shows a
            // message and keeps the previous value.
            if (!e.Cancelled)
            {
                byte[] BatteryStatisticDataBytes = e.Result as byte[];

                if (BatteryStatisticDataBytes != null)
                {
                    try
                    {
                        BatteryStatisticData =
                            ProtoBuf.Serializer.Deserialize<BatteryStatisticData>(
                                new MemoryStream(BatteryStatisticDataBytes));
                    }
                    catch (Exception ex)
                    {
                        EconEnvironment.EconMessage(NotificationType.Error,
                            "Can not deserialize battery statistic data!\r\n" + ex.Message);
                    }
                }
                else
                {
                    EconLogger.Log.Warn("Read battery statistic data is null");
                    BatteryStatisticData = new BatteryStatisticData();
                }
            }

            // The last steps run in sequence through continuations: load strings, load error files
            // (blocking until done), set Ready, then pass all loaded data to FirmwareDataLoaded.
            // No continuation options are given, so each step runs even when the one before it
            // faulted.
            GetAllStringsAsync(_canAccess)
                .ContinueWith(task => { PovideErrorFiles(); })
                .ContinueWith(task => { SetConnectedState(ConnectState.Ready); })
                .ContinueWith(task =>
                {
                    FirmwareDataLoaded(DataModel, MonitorModel, SeatConfig, LoadedMenuLevels, LoadedMonitorLevels, SystemFunctionData, MioConfig, BatteryStatisticData, MetaStore);
                });
        }

        /// <summary>
        /// Maps read error codes 1 to 3 to fixed names. Any other code leaves the name empty but
        /// still shows the message with the file name.
        /// </summary>
        private void ReadError(int readError, string fileName)
        {
            string message = string.Empty;

            switch (readError)
            {
                case 1:
                    message = "ERROR_DESERIALIZE";
                    break;
                case 2:
                    message = "ERROR_FILEMAGIC";
                    break;
                case 3:
                    message = "ERROR_MAGIC_NUMBER";
                    break;
            }

            EconEnvironment.EconMessage(NotificationType.Error, "Exception " + message +
                " while loading ErrorHistory. File:" + fileName);
        }

        /// <summary>
        /// Cleans up the interface connection before the base raises the error event.
        /// </summary>
        protected override void InvokeErrorEvent(string message)
        {
            _canAccess?.Interface.ConnectionCleanup();

            base.InvokeErrorEvent(message);
        }

        /// <summary>
        /// Also stops the not-ready timer and drops it, so a later NotReady state starts a fresh 5
        /// s timeout.
        /// </summary>
        protected override void InvokeErrorEvent()
        {
            _canAccess?.Interface.ConnectionCleanup();
            _notReadyTimeout?.Stop();
            _notReadyTimeout = null;

            base.InvokeErrorEvent();
        }
        #endregion private methods

        #region Constructors

        /// <summary>
        /// Adopts the given proxy as _canAccess only when it is a CanProxy. Any other proxy goes
        /// only to the base class, and Connect later replaces _canAccess in any case.
        /// </summary>
        public CanConnector(Dispatcher dispatcher, IEventAggregator eventAggregator, ICloudServiceProvider cloudServiceProvider,
                            IEconCaching caching, ICommunicationProxy communicationProxy, INotificationDialogService notificationDialogService) : base(dispatcher, eventAggregator, cloudServiceProvider,
                            caching, communicationProxy, notificationDialogService)
        {
            if (communicationProxy is CanProxy access)
            {
                _canAccess = access;
            }
        }

        /// <summary>
        /// Without a proxy, _canAccess stays null until Connect creates one.
        /// </summary>
        public CanConnector(Dispatcher dispatcher, IEventAggregator eventAggregator, ICloudServiceProvider cloudServiceProvider,
                            IEconCaching caching, INotificationDialogService notificationDialogService) : base(dispatcher, eventAggregator, cloudServiceProvider, caching, notificationDialogService) { }

        #endregion constructor

        /// <summary>
        /// Base disposal runs first. The timer, the cancellation source, the device access and the
        /// proxy reference are released only when disposing. After Connect, disposing DeviceAccess
        /// covers the same proxy that _canAccess held. The loaded data and every OnCanOpenSession
        /// handler are dropped in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {

                _notReadyTimeout?.Dispose();

                if (CancelConnection != null)
                {
                    CancelConnection.Dispose();
                    CancelConnection = null;
                }

                PhotoAlbumPath = null;

                PreloadGobexErrorHistoryInfo = null;

                if (DeviceAccess != null)
                {
                    DeviceAccess.Dispose();
                    DeviceAccess = null;
                }

                _canAccess = null;
            }

            MioConfig = null;
            NetTopoDevs = null;
            AvailableLanguages = null;

            if (OnCanOpenSession != null)
            {
                foreach (var d in OnCanOpenSession.GetInvocationList())
                {
                    OnCanOpenSession -= (GetCanOpenSession)d;
                }
            }

            _canAccess = null;
        }
        /// <summary>
        /// Progress handler passed to the seat, MIO and battery reads; it does nothing with the
        /// reports it receives.
        /// </summary>
        private void GobexProgressCallback(object sender, ProgressChangedEventArgs e)
        {
        }
    }
}
