/*
 * Runs a remote device session over a message-broker channel. OpenConnection checks the broker
 * certificate and opens the channel. Connect then authenticates the signed-in cloud user with the
 * remote peer, loads system information, raises OnRemoteOpenSession with the network topology and
 * writes a connection log entry to the cloud. LoadDeviceMetaAsynchronous chains task stages that
 * read meta-info strings, meta files, parameter values, strings, seat, mapped-IO and battery data
 * and error files, checking the shared CancelConnection between stages. SessionDisconnected
 * cancels that same token and closes the cloud log session whose ID Connect stored on the remote
 * interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using jalvetia_ex1_bbc_battery_statistic;
using prineNia;
using belviVel;
using DORRIFEN.Communication;
using DORRIFEN.Communication.RemoteAccess;
using DORRIFEN.Data;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Utilities;
using Prism.Events;
using ProtoBuf;
using EConConnectError = Jalvetia.Econ.Core.Comm.RemoteAccess.Client.ConnectError;
using EAccessLevel = Jalvetia.Drarodex.Output.EAccessLevel;
using Guids = Jalvetia.Drarodex.Output.Guids;

namespace DORRIFEN.Logic.Connector
{
    /// <summary>
    /// Connector whose DeviceAccess is expected to be a RemoteProxy; members reach the remote side
    /// through RemoteProxy.Interface, and the loading stages inherited from DeviceConnectorBase are
    /// overridden to read their data from that remote interface.
    /// </summary>
    public class RemoteDeviceConnector : DeviceConnectorBase
    {
        /// <summary>
        /// Resolved from the application container in the constructor; the cloudServiceProvider
        /// argument is passed only to the base class. Supplies the current user details and the
        /// connection-log calls.
        /// </summary>
        private readonly ICloudServiceProvider _cloudService;

        public RemoteDeviceConnector(Dispatcher dispatcher, IEventAggregator eventAggregator,
            ICloudServiceProvider cloudServiceProvider, IEconCaching caching, ICommunicationProxy communicationProxy,
            CancellationTokenSource cancelToken, INotificationDialogService notificationDialogService) : base(
            dispatcher, eventAggregator, cloudServiceProvider, caching, communicationProxy, notificationDialogService)
        {
            _cloudService = App.ResolveInstance<ICloudServiceProvider>();
            // The caller's token source is kept, so cancelling it from outside, or from
            // SessionDisconnected, stops Connect and the load pipeline at their next check.
            CancelConnection = cancelToken;
        }

        /// <summary>
        /// Raised from Connect after system information is loaded and the access check passed, with
        /// the proxy and the topology device list, before the connection log is written.
        /// </summary>
        public event GetRemoteOpenSession OnRemoteOpenSession;

        private RemoteProxy RemoteProxy
        {
            // An 'as' cast, so this is null when DeviceAccess holds any other proxy type; every
            // member that dereferences it relies on the base having been given a RemoteProxy.
            get => DeviceAccess as RemoteProxy;
        }

        /// <summary>
        /// The input is used as a case-insensitive regex pattern against each enum name, and the
        /// first name in declaration order that matches anywhere wins, e.g. "service" matches
        /// "EE_AL_SERVICE". An empty string matches the first name; input matching no name returns
        /// the default enum value.
        /// </summary>
        public static EAccessLevel ParseAccessLevel(string accessLevel)
        {
            var values = Enum.GetNames(typeof(EAccessLevel));
            foreach (var value in values)
            {
                if (Regex.IsMatch(value, accessLevel, RegexOptions.IgnoreCase))
                {
                    // The name comes from GetNames, so this parse turns it back into its value.
                    if (Enum.TryParse(value, true, out EAccessLevel parseAccessLevel))
                        return parseAccessLevel;
                }
            }

            return default(EAccessLevel);
        }

        /// <summary>
        /// Maps the seven "EE_AL_" names to display words, e.g. "EE_AL_OEM" becomes "OEM". Null,
        /// empty or unprefixed text is returned unchanged, so "Dealer" stays "Dealer". Any other
        /// prefixed name throws ArgumentOutOfRangeException, which inside Connect reaches the outer
        /// handler and yields ERROR_UNKNOWN.
        /// </summary>
        public static string ConvertAccessLevel(string accessLevel)
        {
            if (string.IsNullOrEmpty(accessLevel) || !accessLevel.StartsWith("EE_AL_"))
            {
                return accessLevel;
            }

            return accessLevel switch
            {
                "EE_AL_USER"       => "User",
                "EE_AL_SERVICE"    => "Service",
                "EE_AL_DEALER"     => "Dealer",
                "EE_AL_SUBSIDIARY" => "Subsidiary",
                "EE_AL_OEM"        => "OEM",
                "EE_AL_FACTORY"    => "Factory",
                "EE_AL_DEVELOPER"  => "Developer",
                _                  => throw new ArgumentOutOfRangeException(nameof(accessLevel), accessLevel, null)
            };
        }

        /// <summary>
        /// Remote access is allowed only when the RemoteAccessEnable feature is both visible and
        /// enabled. ConnectAccessProvided receives the combined result before it is returned, so a
        /// refusal is reported as well as a grant.
        /// </summary>
        protected override bool CheckConnectAccessLevel()
        {
            var visibilityTranslator = App.ResolveInstance<FeatureVisibilityTranslator>();
            var enabledTranslator = App.ResolveInstance<FeatureEnabledTranslator>();
            const Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType type =
                Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.RemoteAccessEnable;
            var visibility = visibilityTranslator[type] == Visibility.Visible;
            var enabled = enabledTranslator[type];
            ConnectAccessProvided(visibility && enabled);
            return enabled && visibility;
        }

        /// <summary>
        /// Steps run in a fixed order: subscribe to disconnects, authenticate, set Connected, load
        /// system information, check feature access, raise the session event, gather topology and
        /// chair serials, write the cloud connection log, then create the programmer state machine
        /// handler. Cancellation is only seen at the explicit checks between steps, and a refused
        /// feature check also returns CANCEL_BY_USER.
        /// </summary>
        public async Task<EConConnectError> Connect(AppFunctionParams appFunctionParams)
        {
            try
            {
                // Removing before adding leaves a single subscription even when Connect runs again
                // on the same proxy.
                RemoteProxy.Interface.Disconnected -= SessionDisconnected;
                RemoteProxy.Interface.Disconnected += SessionDisconnected;

                SetConnectedState(ConnectState.Authentication);
                UserInfo localUserInfo = null;
                UserInfo remoteUserInfo = null;
                AuthenticationResult result;

                try
                {
                    // The local identity uses the first access entry's level (null when there are
                    // none), the first name with the last name appended after a space only when
                    // present, and marks the email as specified only for a non-empty login name.
                    localUserInfo = new UserInfo
                    {
                        UserId = _cloudService.CurrentUserDetails.Id.ToString(), 
                        AccessLevel = _cloudService.CurrentUserDetails.Access.FirstOrDefault()?.AccessLevel.ToString(), 
                        Name = _cloudService.CurrentUserDetails.FirstName + (!string.IsNullOrEmpty(_cloudService.CurrentUserDetails.LastName) ? $" {_cloudService.CurrentUserDetails.LastName}" : string.Empty), 
                        Email = _cloudService.CurrentUserCloudLogin.Username, 
                        EmailSpecified = !string.IsNullOrEmpty(_cloudService.CurrentUserCloudLogin.Username)
                    };
                    // Authenticate blocks until the remote user responds, so it runs on a pool
                    // thread after WaitingForUserEntry is raised; the preset value satisfies
                    // definite assignment for the lambda.
                    result = AuthenticationResult.AuthenticationSuccessful;
                    WaitingForUserEntry(this, EventArgs.Empty);
                    await Task.Run(() => { result = RemoteProxy.Interface.Authenticate(localUserInfo, out remoteUserInfo); });
                    // Reported after any returned result, including rejection; an exception from
                    // Authenticate skips it and goes to the catch below.
                    AuthenticationCompleted(true);

                    // A rejection by the remote user has its own code; every other non-success
                    // result is reported as WRONG_PASSWORD.
                    if (result == AuthenticationResult.AuthenticationRejectedByUser)
                    {
                        return EConConnectError.REJECTED_BY_USER;
                    }

                    if (result != AuthenticationResult.AuthenticationSuccessful)
                    {
                        EconLogger.Log.Error($"Authentication on server failed with error code: {result}");
                        return EConConnectError.WRONG_PASSWORD;
                    }

                    // remoteUserInfo was filled by the out parameter of Authenticate; its
                    // access-level text is turned into an enum value through ParseAccessLevel.
                    appFunctionParams.RemoteCloudUser = remoteUserInfo.Name;
                    appFunctionParams.RemoteAccessLevel = ParseAccessLevel(remoteUserInfo.AccessLevel);
                }
                catch (Exception ex)
                {
                    // Any failure while building the identity or authenticating, such as missing
                    // user details, ends the connect here with ERROR_UNKNOWN.
                    EconLogger.Log.Error(ex);
                    return EConConnectError.ERROR_UNKNOWN;
                }

                if (CancelConnection.IsCancellationRequested)
                    return EConConnectError.CANCEL_BY_USER;

                // Connected is set before system information is read over the remote Gobex
                // channel, and before the feature check can still refuse access.
                SetConnectedState(ConnectState.Connected);
                await LoadSystemInformation(RemoteProxy.Gobex);

                if (!CheckConnectAccessLevel())
                    return EConConnectError.CANCEL_BY_USER;

                if (CancelConnection.IsCancellationRequested)
                    return EConConnectError.CANCEL_BY_USER;

                SetConnectedState(ConnectState.LoadDeviceInfo);
                // Listeners receive NetTopoDevs as it stands after LoadSystemInformation.
                OnOnRemoteOpenSession(RemoteProxy, NetTopoDevs);

                if (CancelConnection.IsCancellationRequested)
                    return EConConnectError.CANCEL_BY_USER;
                
                // prepare connection log info
                var logicalMasterSn = string.Empty;
                var logicalMasterModel = string.Empty;
                var powerbaseSn = string.Empty;
                var powerbaseModel = string.Empty;
                var wheelchairSn = string.Empty;
                
                // With one topology device or none, the logical master and power base fields stay
                // empty strings in the log entry.
                if (NetTopoDevs != null && NetTopoDevs.Count > 1) // only collect connection log info for wheelchairs with topology
                {
                    var topoLogicalMaster = NetTopoDevs.GetLogicalMaster();
                    if (topoLogicalMaster != null)
                    {
                        // get logical master sn and model
                        var logicalMasterSn32 = topoLogicalMaster.HwVersion.SerialNumber;
                        // Serial numbers are padded with leading zeros to eight characters, e.g.
                        // 4711 becomes "00004711"; longer values stay unchanged. Model strings
                        // lose NUL characters at both ends.
                        logicalMasterSn = logicalMasterSn32.ToString().PadLeft(8, '0');
                        logicalMasterModel = topoLogicalMaster.HwVersion.ModelNumber.Trim('\0');
                    }

                    var topolPowerBases = NetTopoDevs.GetPowerBases().ToList();
                    if (topolPowerBases.Any())
                    {
                        // Only the first power base in the list is logged.
                        var powerBase = topolPowerBases.FirstOrDefault(); 
                        // this should be the only pb, but maybe add more in future..
                        // get power base sn and model
                        var powerbaseSn32 = powerBase.HwVersion.SerialNumber;
                        powerbaseSn = powerbaseSn32.ToString().PadLeft(8, '0');
                        powerbaseModel = powerBase.HwVersion.ModelNumber.Trim('\0');
                    }
                }
                
                // get chair serial
                try
                {
                    // A failed read is logged and leaves the serial empty, so it becomes "N/A"
                    // below instead of ending the connect.
                    wheelchairSn = await GobexHandler.GetInstance().ReadGobexStringAsync(unchecked((uint) Guids.GUID_X1_COMMON_CHAIR_SERIALNUMBER_1_RW));
                    wheelchairSn = wheelchairSn?.Trim('\0');
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e, "Failed to read chair serial number from the system!");
                }

                // Covers a null result as well as a value that was only NUL padding.
                if (string.IsNullOrEmpty(wheelchairSn))
                {
                    wheelchairSn = "N/A";
                }
                
                // store connection log on cloud...
                var newConnectionLogEntry = new ConnectionLogSessionCreate
                {
                    AccessLevelEconR = ConvertAccessLevel(remoteUserInfo.AccessLevel),
                    AccessLevelDorriFen = ConvertAccessLevel(localUserInfo.AccessLevel),
                    IpAddressEconR = "0.0.0.0", // not used any longer
                    IpAddressDorriFen = "0.0.0.0", // not used any longer
                    countryOfOriginDorriFen = Region.GetCurrentRegion(),
                    UserIdEconR = int.TryParse(remoteUserInfo.UserId, out var userIdremote) ? userIdremote.ToString() : "0",
                    UserIdDorriFen = localUserInfo.UserId,
                    LogicalMasterSn = logicalMasterSn,
                    LogicalMasterModel = logicalMasterModel,
                    PowerbaseSn = powerbaseSn,
                    PowerbaseModel = powerbaseModel,
                    WheelchairSn = wheelchairSn
                };
                
                // In the entry built above, both access levels pass through ConvertAccessLevel,
                // and the remote user ID is kept only when it parses as an integer, normalised by
                // the round trip: "007" becomes "7", "abc" becomes "0".
                EconLogger.Log.Trace("New Connection Log entry to store on cloud:");
                EconLogger.Log.Trace($"UserId-R = {newConnectionLogEntry.UserIdEconR} UserId-W = {newConnectionLogEntry.UserIdDorriFen} AccessLevel-R = {newConnectionLogEntry.AccessLevelEconR} AccessLevel-W = {newConnectionLogEntry.AccessLevelDorriFen}");
                EconLogger.Log.Trace($"IpAddrEconR = {newConnectionLogEntry.IpAddressEconR} IpAddrDorriFen = {newConnectionLogEntry.IpAddressDorriFen}");
                EconLogger.Log.Trace($"LogMasterSN = {newConnectionLogEntry.LogicalMasterSn} LogMasterModel = {newConnectionLogEntry.LogicalMasterModel}");
                EconLogger.Log.Trace($"PowerBaseSN = {newConnectionLogEntry.PowerbaseSn} PowerBaseModel = {newConnectionLogEntry.PowerbaseModel} WheelchairSN = {newConnectionLogEntry.WheelchairSn}");

                // The cloud log is written only in non-debug builds and when the local user's
                // first access level is not developer; otherwise SessionId is not set here.
                if (!EconConditional.IsDebug && _cloudService.CurrentUserDetails.Access.FirstOrDefault()?.AccessLevel != EAccessLevel.EE_AL_DEVELOPER)
                {
                    // If this doesn't work the old methods need to be called...
                    try
                    {
                        // create session ID
                        RemoteProxy.Interface.SessionId = await _cloudService.CreateConnectionLogSessionAsync(newConnectionLogEntry);
                        // SessionDisconnected later sends this ID to close the cloud log session.
                        EconLogger.Log.Trace($"SessionId = {RemoteProxy.Interface.SessionId}");
                    }
                    catch (Exception ex)
                    {
                        // Use old API call as fallback
                        EconLogger.Log.Error(ex);
                        // The fallback entry differs from the new one: access levels are sent
                        // unconverted, no country of origin is set and SessionID is the fixed text
                        // "0".
                        RemoteProxy.Interface.SessionId = null; // no session ID
                        // this means we call the connection log write on DorriFen side (no longer sent from EconR)
                        var connectionLog = new ConnectionLogEntry
                        {
                            AccessLevelEconR = remoteUserInfo.AccessLevel,
                            AccessLevelDorriFen = localUserInfo.AccessLevel,
                            IpAddressEconR =
                                "0.0.0.0", // not used any longer
                            IpAddressDorriFen =
                                "0.0.0.0", // not used any longer
                            UserIdEconR = int.TryParse(remoteUserInfo.UserId, out var userId)
                                ? userId.ToString()
                                : "0",
                            UserIdDorriFen = localUserInfo.UserId,
                            LogicalMasterSn = logicalMasterSn,
                            LogicalMasterModel = logicalMasterModel,
                            PowerbaseSn = powerbaseSn,
                            PowerbaseModel = powerbaseModel,
                            WheelchairSn = wheelchairSn,
                            SessionID = "0",
                        };

                        EconLogger.Log.Trace("New Connection Log entry to store on cloud (old API):");
                        EconLogger.Log.Trace($"UserId-R = {connectionLog.UserIdEconR} UserId-W = {connectionLog.UserIdDorriFen} AccessLevel-R = {connectionLog.AccessLevelEconR} AccessLevel-W = {connectionLog.AccessLevelDorriFen}");
                        EconLogger.Log.Trace($"IpAddrEconR = {connectionLog.IpAddressEconR} IpAddrDorriFen = {connectionLog.IpAddressDorriFen}");
                        EconLogger.Log.Trace($"LogMasterSN = {connectionLog.LogicalMasterSn} LogMasterModel = {connectionLog.LogicalMasterModel}");
                        EconLogger.Log.Trace($"PowerBaseSN = {connectionLog.PowerbaseSn} PowerBaseModel = {connectionLog.PowerbaseModel} WheelchairSN = {connectionLog.WheelchairSn}");
                        // An exception thrown here is not caught locally. It reaches the outer
                        // handler, which logs it, and Connect returns ERROR_UNKNOWN.
                        await _cloudService.AddConnectionLogEntryAsync(connectionLog);
                    }
                }
                else
                {
                    EconLogger.Log.Debug("Debug version or developer access -> skipping adding connection log to cloud server");
                }

                // The handler is created only after the log was written, or skipped;
                // ProgrammerStateMachineHandlerOnStateChanged reacts to its first state change.
                ProgrammerStateMachineHandlerCreate(DeviceAccess);

                logicalMasterSn=null;
                logicalMasterModel=null;
                powerbaseSn=null;
                powerbaseModel=null;
                wheelchairSn=null;
            }
            catch (Exception ex)
            {
                // Catches failures after authentication, including system-information loading, a
                // throwing ConvertAccessLevel and the fallback log write.
                EconLogger.Log.Error(ex);
                return EConConnectError.ERROR_UNKNOWN;
            }
            
            // Only a run without an unexpected failure ends here, so callers receive ERROR_OK.
            return EConConnectError.ERROR_OK;
        }

        /// <summary>
        /// This handler is async void, so an exception from EndConnectionLogSessionAsync is
        /// logged here instead of reaching the caller. The token is cancelled first so that running operations
        /// stop even if ending the log session fails.
        /// </summary>
        private async void SessionDisconnected(object sender, EventArgs e)
        {
            // Make sure we stop fw flashing or other operation on disconnect
            CancelConnection.Cancel();

            try
            {
                // Mark the end of this econ session
                var endSession = new ConnectionLogSessionEnd
                {
                    SessionID = RemoteProxy.Interface.SessionId,
                    ConnectionTermination = "SessionDisconnected"
                };
                // ConnectionTermination is fixed text; SessionID is whatever Connect last stored,
                // which is null after the fallback path.
                await _cloudService.EndConnectionLogSessionAsync(endSession);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }
        }

        public Task DoRefreshErrorHistory()
        {
            // A refresh passes true, while the initial load pipeline passes false to the same
            // loader.
            return StartLoadErrorFilesAsynchronous(true);
        }

        /// <summary>
        /// The broker host alias, as an https URI, is checked against the current brand process's
        /// web update URI; only when verified is the channel opened with the shared secret and
        /// connected.
        /// </summary>
        public async Task<EConConnectError> OpenConnection(Uri rabbitMqUri,
            string channelName, string sharedSecret, string refCertName)
        {
            var sendServerId = refCertName;

            EConConnectError result;

            var alias = rabbitMqUri.GetAlias();
            var verified = CertificateTools.CheckMessageBrokerCertificate(
                new Uri(App.ResolveInstance<IBrandAccessLevelService>().CurrentProcess.WebUpdateUri()),
                new Uri($"https://{alias}"));

            try
            {
                if (verified)
                {
                    RemoteProxy.Interface.OpenChannel(rabbitMqUri, channelName, sharedSecret);
                    result = await RemoteProxy.Interface.ConnectAsync();
                }
                else
                {
                    result = EConConnectError.CERT_NOT_VERIFIED;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                result = EConConnectError.ERROR_UNKNOWN;
            }

            // CERT_ERROR closes the channel and sets Disconnected but keeps the proxy; every other
            // failure, including CERT_NOT_VERIFIED and ERROR_UNKNOWN, sets Disconnected and
            // disposes the proxy. ERROR_OK leaves the state unchanged.
            if (result == EConConnectError.CERT_ERROR)
            {
                RemoteProxy.Interface.CloseChannel();
            }

            if (result == EConConnectError.CERT_ERROR)
            {
                SetConnectedState(ConnectState.Disconnected);
            }
            else if (result != EConConnectError.ERROR_OK)
            {
                SetConnectedState(ConnectState.Disconnected);
                RemoteProxy.Dispose();
            }

            return result;
        }

        protected override void ClearFileCache()
        {
            RemoteProxy.Interface.ClearFileCache();
        }

        /// <summary>
        /// Runs on a pool thread. The proxy argument only gates the read; GUIDs of all string-typed
        /// parameters are read in one bulk call through RemoteProxy. Each non-null value sets both
        /// ActualValue and ConnectValue and marks ConnectValid, while null values leave the
        /// parameter untouched. Exceptions are logged and raised as an error event, so the returned
        /// task completes normally.
        /// </summary>
        protected override Task GetAllStringsAsync(ICommunicationProxy proxy)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (proxy != null)
                    {
                        var paramList = DataModel.GetAllparamGuids();
                        var stringList = new List<uint>();
                        foreach (var item in paramList)
                        {
                            if (DataModel.GetParameterRef(item) is BaseParameter parameterdata &&
                                parameterdata.DataType == ParameterDataType.tString)
                            {
                                stringList.Add(item);
                            }
                        }

                        var utf8Strings = RemoteProxy.Interface.ReadGobexStringsBulk(stringList);
                        foreach (var keyValuePair in utf8Strings)
                        {
                            if (keyValuePair.Value != null)
                            {
                                if (DataModel.GetParameterRef(keyValuePair.Key) is BaseParameter parameterdata &&
                                    parameterdata.DataType == ParameterDataType.tString)
                                {
                                    if (parameterdata is StringParameter stringparameter)
                                    {
                                        stringparameter.ActualValue = keyValuePair.Value;
                                        stringparameter.ConnectValue = keyValuePair.Value;
                                        stringparameter.ConnectValid = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    InvokeErrorEvent("Exception in reading strings()!\r\n" + ex);
                }
            });
        }

        /// <summary>
        /// Returns at once; the stages run as chained continuations. Peers with protocol version
        /// above 2 are told when loading starts and when it finished. The chain's final task is not
        /// returned, so failures surface only through the OnlyOnFaulted stage.
        /// </summary>
        protected override void LoadDeviceMetaAsynchronous()
        {
            if (CancelConnection.IsCancellationRequested)
                return;
            if (RemoteProxy.Interface.ServerProtocolVersion > 2)
            {
                RemoteProxy.Interface.SendLoadMetaFilesMessage();
            }
            MetaInfosFromSystem()
                .ContinueWith(StartLoadMetaFiles, CancelConnection)
                .ContinueWith(LoadFilesToDictionary, CancelConnection)
                .ContinueWith(task =>
                {
                    // Only this first check tears the connection down and reports an error; the
                    // later checks just return and leave the state as it is.
                    if (CancelConnection.IsCancellationRequested)
                    {
                        SetConnectedState(ConnectState.Disconnected);
                        DeviceAccess.Gobex.CleanupConnection();
                        DeviceAccess.Dispose();
                        InvokeErrorEvent(AppResources.Txt_ErrorConnectio);
                        CleanUp();
                        return;
                    }

                    SetConnectedState(ConnectState.LoadParameterValues);

                    // Numeric values are loaded into DataModel first; strings follow through
                    // GetAllStringsAsync.
                    DeviceAccess.Gobex.DoLoadAllGobexValues(DataModel, null, null);

                    if (CancelConnection.IsCancellationRequested)
                        return;

                    // Wait blocks this continuation's thread so stages run in order.
                    // GetAllStringsAsync handles its own errors, but a fault in the seat,
                    // mapped-IO or battery loads rethrows here, faults this stage and triggers the
                    // error stage below.
                    GetAllStringsAsync(DeviceAccess).Wait();

                    if (DataModel != null)
                    {
                        // Mark ParameterValueHandler for remote device session.
                        global::Core.Logic.XPAHandler.ParameterValueHandler.DuplicateRootModelToContainer(DataModel, out var valueDataContainer);
                        global::Core.Logic.XPAHandler.ParameterValueHandler.ParameterValueData = valueDataContainer;
                    }

                    if (CancelConnection.IsCancellationRequested)
                        return;
                    SetConnectedState(ConnectState.LoadSeatConfig);
                    StartLoadSeatConfigAsynchronous().Wait();

                    if (CancelConnection.IsCancellationRequested)
                        return;
                    SetConnectedState(ConnectState.LoadMios);
                    StartLoadMioConfigAsynchronous().Wait();

                    if (CancelConnection.IsCancellationRequested)
                        return;
                    SetConnectedState(ConnectState.LoadBatteryStatistics);
                    StartLoadBatteryStatistics().Wait();

                    if (CancelConnection.IsCancellationRequested)
                        return;
                    SetConnectedState(ConnectState.LoadErrorList);
                    StartLoadErrorFilesAsynchronous(false).Wait();

                    if (CancelConnection.IsCancellationRequested)
                        return;

                    // Reached only without cancellation; all loaded data is handed over before
                    // Ready is set.
                    FirmwareDataLoaded(DataModel, MonitorModel, SeatConfig, LoadedMenuLevels, LoadedMonitorLevels,
                        SystemFunctionData, MioConfig, BatteryStatisticData, MetaStore);
                    SetConnectedState(ConnectState.Ready);

                    if (RemoteProxy.Interface.ServerProtocolVersion > 2)
                    {
                        RemoteProxy.Interface.SendMetaFilesLoadedMessage();
                    }
                })
                .ContinueWith(task =>
                {
                    // Runs only when the main stage threw. When that stage completes normally,
                    // this continuation is cancelled instead of running.
                    EconLogger.Log.Error(task.Exception);
                    SetConnectedState(ConnectState.Disconnected);
                    InvokeErrorEvent(AppResources.Txt_ErrorConnectio);
                }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Reads twelve meta-info strings in one bulk call and stores each under a fixed "connDlg."
        /// setting key for the meta-file stages that follow. Then the bulk size is set with the
        /// connection token, and the language task is returned as this stage's task.
        /// </summary>
        protected override Task MetaInfosFromSystem()
        {
            SetConnectedState(ConnectState.LoadFilesInfo);

            // unchecked lets GUID enum constants whose values fall outside the uint range convert
            // by bit pattern instead of failing to compile.
            var guids = unchecked(new List<uint>
            {
                (uint) Guids.GUID_CBELE_META_INFO_PARAM_RO,
                (uint) Guids.GUID_CBELE_META_INFO_TEXT_RO,
                (uint) Guids.GUID_CBELE_META_INFO_HELP_RO,
                (uint) Guids.GUID_CBELE_META_INFO_MENUTREE_RO,
                (uint) Guids.GUID_CBELE_META_INFO_MONITOR_RO,
                (uint) Guids.GUID_CBELE_META_INFO_MONITORTREE_RO,
                (uint) Guids.GUID_CBELE_META_INFO_PHOTOPATH_RO,
                (uint) Guids.GUID_CBELE_META_INFO_DEFAULTPARAM_RO,
                (uint) Guids.GUID_CBELE_META_INFO_SYSFUNCTION_RO,
                (uint) Guids.GUID_CBELE_META_INFO_SEATPRESETS_RO,
                (uint) Guids.GUID_CBELE_META_INFO_ERRORDATA_RO,
                (uint) Guids.GUID_CBELE_META_INFO_XFWLIST_RO
            });
            var infos = RemoteProxy.Interface.ReadGobexStringsBulk(guids);

            var str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_PARAM_RO)];
            ConfUtils.StoreStringSetting("connDlg.Param", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_TEXT_RO)];
            ConfUtils.StoreStringSetting("connDlg.Text", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_HELP_RO)];
            ConfUtils.StoreStringSetting("connDlg.Help", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_MENUTREE_RO)];
            ConfUtils.StoreStringSetting("connDlg.MenuTree", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_MONITOR_RO)];
            ConfUtils.StoreStringSetting("connDlg.MonitorMeta", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_MONITORTREE_RO)];
            ConfUtils.StoreStringSetting("connDlg.MonitorTree", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_PHOTOPATH_RO)];
            ConfUtils.StoreStringSetting("connDlg.PhotoPath", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_DEFAULTPARAM_RO)];
            ConfUtils.StoreStringSetting("connDlg.DefaultParam", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_SYSFUNCTION_RO)];
            ConfUtils.StoreStringSetting("connDlg.SystemFunctions", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_SEATPRESETS_RO)];
            ConfUtils.StoreStringSetting("connDlg.SeatPresets", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_ERRORDATA_RO)];
            ConfUtils.StoreStringSetting("connDlg.ErrorDataPath", str);
            str = infos[unchecked((uint) Guids.GUID_CBELE_META_INFO_XFWLIST_RO)];
            ConfUtils.StoreStringSetting("connDlg.XfwListPath", str);

            SetMaxBulkSize(null, CancelConnection.Token);

            return SetAvailableLanguages();
        }

        protected virtual void OnOnRemoteOpenSession(RemoteProxy proxy, List<X1NetTopoDevice> deviceInfo)
        {
            // Null-conditional, so nothing happens when no handler is attached.
            OnRemoteOpenSession?.Invoke(proxy, deviceInfo);
        }

        protected override void
            ProgrammerStateMachineHandlerOnStateChanged(global::Core.Logic.ProgrammerAccess.StateInfo stateInfo)
        {
            // Unsubscribing first makes this react to a single state change; the meta files are
            // then loaded with true.
            this.ProgrammerStateMachineHandler.OnStateChanged -=
                ProgrammerStateMachineHandlerOnStateChanged;
            LoadMetaFiles(true);
        }
        
        /// <summary>
        /// Starts from the configured language list and adds the remote language only when it is
        /// non-zero, differs from the local current language and is not already listed. Example:
        /// list {German}, current English, remote French gives {German, French}; remote English
        /// leaves {German}.
        /// </summary>
        protected override List<Jalvetia.Drarodex.Output.ELanguage> GetAdditionalLanguages()
        {
            var additionalLanguages = new List<Jalvetia.Drarodex.Output.ELanguage>();
            additionalLanguages.AddRange(ApplicationStettingsProvider.ApplicationSettings.XpaLanguages);
            
            // get the current remote language and add it to the additional languages if it's different from the current dorriFen language and not zero
            if (ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage != RemoteProxy.Interface.EconRLanguage && RemoteProxy.Interface.EconRLanguage != 0)
            {
                if (!additionalLanguages.Contains(RemoteProxy.Interface.EconRLanguage))
                {
                    additionalLanguages.Add(RemoteProxy.Interface.EconRLanguage);
                }
            }

            return additionalLanguages;
        }

        private uint GetGuid(Guids guidP1, int device)
        {
            // Every "1" in the enum name is replaced with the device number and the result parsed
            // back; Enum.Parse throws when no enum member has the new name.
            var guidStr = Enum.GetName(typeof(Guids), guidP1).Replace("1", device.ToString());
            return (uint) (Guids) Enum.Parse(typeof(Guids), guidStr);
        }

        /// <summary>
        /// Reads a byte array and deserializes it with protobuf-net. A null read or a
        /// deserialization failure returns default(T), which is null for classes; the failure is
        /// also logged and shown to the user. A faulted read rethrows through task.Result and
        /// faults the returned task.
        /// </summary>
        private Task<T> ReadFromSystem<T>(Guids guid) where T : IExtensible
        {
            return DeviceAccess.Gobex.ReadByteArrayFromSystemAsync((uint) guid).ContinueWith(task =>
            {
                T mio = default;
                var result = task.Result;
                if (result != null)
                {
                    try
                    {
                        mio = Serializer.Deserialize<T>(new MemoryStream(result));
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex);
                        EconEnvironment.EconMessage(NotificationType.Error, "Can not deserialize data!");
                    }
                }

                return mio;
            });
        }

        private async Task StartLoadBatteryStatistics()
        {
            // May be null after a failed or empty read, as ReadFromSystem returns the default
            // then.
            BatteryStatisticData = await ReadFromSystem<BatteryStatisticData>(Guids.GUID_CBELE_METADATA_DSC011_RO);
        }

        private async Task StartLoadMioConfigAsynchronous()
        {
            MioConfig = await ReadFromSystem<MappedIoConfig>(Guids.GUID_CBELE_METADATA_DSC010_RO);
        }

        private Task StartLoadSeatConfigAsynchronous()
        {
            // Unlike ReadFromSystem, SeatConfig is never left unset: on a null read or failed
            // deserialization an empty SeatConfig is created. Each path initialises against
            // MetaStore and TextContainer, so those must already be loaded, which the pipeline
            // order ensures.
            return DeviceAccess.Gobex.ReadByteArrayFromSystemAsync(unchecked((uint) Guids.GUID_CBELE_METADATA_DSC00F_RO))
                .ContinueWith(task =>
                {
                    var result = task.Result;
                    SeatConfig seat = null;
                    if (result != null)
                    {
                        try
                        {
                            seat = Serializer.Deserialize<SeatConfig>(new MemoryStream(result));
                            seat.InitializeDataModel(MetaStore, TextContainer);
                            SeatConfig = seat;
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex);
                            EconEnvironment.EconMessage(NotificationType.Error,
                                "Can not deserialize Seat Configuration!");
                            seat = new SeatConfig();
                            seat.InitializeDataModel(MetaStore, TextContainer);
                            SeatConfig = seat;
                        }
                    }
                    else
                    {
                        EconLogger.Log.Trace("Make empty seat config.");
                        seat = new SeatConfig();
                        seat.InitializeDataModel(MetaStore, TextContainer);
                        SeatConfig = seat;
                    }
                });
        }
    }
}
