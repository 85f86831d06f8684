namespace DORRIFEN.Logic;

using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.Cloud.DataObjects.Response.Push;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.Comm.Can;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaExport;
using Jalvetia.Econ.Core.Utilities.Logging;
using DORRIFEN.Core.Comm;
using Jalvetia.support.ex1AccessLib.core.Comm.CommWorkers;
using GalviTix.CanOpen;
using jalvetia_ex1_bbc_battery_statistic;
using prineNia;
using belviVel;
using Microsoft.Web.WebView2.Core;
using System.ComponentModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.Extensions.Events;
using DORRIFEN.Logic.VarType;
using DORRIFEN.Utilities;

/// <summary>
///   This class handles all the functionalities concerning reading and writing parameter values. It uses an instance of
///   the CanAccess class to provide its functionality.
/// </summary>
public sealed class GobexHandler : IDisposable, Jalvetia.Econ.Core.Logic.IGobexHandler, global::Core.Logic.ProgrammerAuthentication.IAuthenticationAccess
{
    /// <summary>
    /// Maximum number of parameters transferred in one bulk request.
    /// </summary>
    private const int DefaultBulkSize = 32;

    /// <summary>
    /// Object identifiers passed to the transports' binary and byte-array calls: MioConfigListGuid
    /// for the MIO mapping that DoWriteMioConfigAsync writes and reads back, SeatConfigGuid for the
    /// seat configuration and its size check, and BatterySoHSoCDataGuid for the Bluetooth battery
    /// statistic reset.
    /// </summary>
    internal const uint MioConfigListGuid = 2160918598u;
    internal const uint SeatConfigGuid = 2160918590u;
    internal const uint BatterySoHSoCDataGuid = 2160918599u;
    /// <summary>
    /// Inside this class the first two identifiers are used only to silence lock-timeout traces in
    /// LogGobexReadLockTimeout, and ActivErrorGuid is the block read by GetActivError.
    /// </summary>
    private const uint ProcessorArchitectureGuid = 2179006470u;
    private const uint ProductNumberGuid = 2179006466u;
    private const uint ActivErrorGuid = 2162819075u;

    /// <summary>
    /// Each constructor sets at most one of the three transport fields. CleanupConnection and
    /// Dispose set them back to null, after which IsAlive is false and most operations return their
    /// failure value or throw.
    /// </summary>
    private IBluetoothAccess? _btAccess;
    private ICanAccess? _canAccess;
    private RemoteClient? _remoteAccess;
    /// <summary>
    /// Copied from the CAN access when the handler is built and cleared in CleanupConnection.
    /// GobexAccessWorkerCompleted checks this field, not _canAccess, to decide whether the CAN
    /// result checks apply.
    /// </summary>
    private SdoSession? _sdoSession;

    /// <summary>
    /// The single shared instance. The first GetInstance overload to run fixes the transport, and
    /// Dispose resets it to null.
    /// </summary>
    private static GobexHandler? _gobexHandler;
    /// <summary>
    /// Guards all device access. It is created signaled, so the first waiter passes at once and
    /// every later one blocks until the holder's lease ends or CleanupConnection forces it signaled
    /// again.
    /// </summary>
    private readonly AutoResetEvent _gobexLock;

    private bool _disposed;
    /// <summary>
    /// Set by DisconnectedChanged and cleared by ConnectedChanged. DoWriteGobexValueAsync returns
    /// early while it is true, and CompleteGobexWrite skips starting another cleanup.
    /// </summary>
    private bool _disconnected;
    /// <summary>
    /// Token source of the Bluetooth file write in progress. StartWriteBtFileAsync sets it,
    /// CancelFileTransfer cancels it, and only the write that created it clears it again.
    /// </summary>
    private CancellationTokenSource? _cancelTokenSrc;
    private EventHandler<bool>? _gobexWriteCompleted;
    /// <summary>
    /// Handler of the latest single-parameter read. ReadGobexCompleted forwards every CAN,
    /// Bluetooth or remote read result to whatever handler is stored here at that moment.
    /// </summary>
    private RunWorkerCompletedEventHandler? _gobexReadCompleted;
    private BaseParameter? _parameter;
    private readonly IVarTypeService _varTypeService;

    /// <summary>
    /// Lock wait used by AcquireGobexLock and most direct TryAcquireGobexLock calls. The MIO and
    /// seat writes also reuse it as a 5000 ms delay before reading their data back.
    /// </summary>
    private const int DefaultGobexLockTimeoutMs = 5000;
    /// <summary>
    /// Upper bound on waiting for a single-value write callback or the battery statistic reset.
    /// After 30000 ms the operation is reported as failed, or, in DoWriteGobexValueAsync, only
    /// logged.
    /// </summary>
    private const int DefaultGobexCallbackTimeoutMs = 30000;
    /// <summary>
    /// Also bounds the whole-model load callbacks in DoLoadAllGobexValues, where the guard then
    /// reports a TimeoutException.
    /// </summary>
    private const int DefaultFileOperationTimeoutMs = 1200000; // 20 minutes for large file operations
    /// <summary>
    /// Wait for _cleanUpLock in CleanupConnection. When it expires the transports are left as they
    /// are, but the disconnect is still published.
    /// </summary>
    private const int CleanupLockTimeoutMs = 5000;

    /// <summary>
    /// Wraps TryAcquireGobexLock with the default 5000 ms wait and logs a warning on timeout.
    /// Callers treat a null lease as "skip this operation" and return their failure value.
    /// </summary>
    private GobexLockLease? AcquireGobexLock(string operationName)
    {
        var lease = TryAcquireGobexLock(DefaultGobexLockTimeoutMs, operationName);
        if (lease == null)
        {
            EconLogger.Log.Warn(FormattableString.Invariant($"Gobex lock acquisition timed out. Operation={operationName}, Timeout={DefaultGobexLockTimeoutMs}ms"));
        }

        return lease;
    }

    /// <summary>
    /// Returns a lease only when the wait succeeds within timeoutMs, and null otherwise. The lease
    /// carries the operation name, and callers dispose it, usually with using, to hand _gobexLock
    /// back.
    /// </summary>
    private GobexLockLease? TryAcquireGobexLock(int timeoutMs, string operationName)
    {
        return _gobexLock.WaitOneDebug(timeoutMs) ? new GobexLockLease(_gobexLock, operationName) : null;
    }

    /// <summary>
    /// Event invoked after Gobex operation is completed.
    /// Flag SUCESSS is passed as argument.
    /// </summary>
    public event GobexCompletedEvent? OnGobexCompleted;

    /// <summary>
    /// The Get instance.
    /// </summary>
    /// <param name="canAccess">The can access.</param>
    /// <returns>GobexHandler.</returns>
    public static GobexHandler GetInstance(ICanAccess canAccess)
    {
        // Returns the existing instance if there is one, so a canAccess passed after another
        // transport already created the instance is ignored; ??= assigns only while the field is
        // null.
        return _gobexHandler ??= new GobexHandler(canAccess);
    }

    public static GobexHandler GetInstance(IBluetoothAccess bluetoothAccess)
    {
        return _gobexHandler ??= new GobexHandler(bluetoothAccess);
    }

    public static GobexHandler GetInstance(RemoteClient remoteAccess)
    {
        return _gobexHandler ??= new GobexHandler(remoteAccess);
    }


    /// <summary>
    /// Returns null until a transport-specific overload has created the instance, and again after
    /// Dispose has cleared it.
    /// </summary>
    public static GobexHandler? GetInstance()
    {
        return _gobexHandler;
    }

    public RemoteClient? RemoteAccess
    {
        get => _remoteAccess;
    }

    /// <summary>
    /// Created signaled. It lets only one CleanupConnection call dispose the transports at a time.
    /// </summary>
    private readonly AutoResetEvent _cleanUpLock = new (true);

    /// <summary>
    ///   Initializes the <see cref = "GobexHandler" /> class.
    ///   Private constructor to make sure only one instance is ever created.
    /// </summary>
    private GobexHandler()
    {
        // _gobexLock must exist before any transport is attached, because every operation and
        // CleanupConnection wait on it.
        _gobexLock = new AutoResetEvent(true);
        _varTypeService = App.ResolveInstance<IVarTypeService>();
        // The aggregator or its events may be unresolved, hence the null-conditional calls.
        // Without these subscriptions _disconnected stays false.
        App.ResolveEventAggregator?.GetEvent<ConnectedEvent>()?.Subscribe(ConnectedChanged);
        App.ResolveEventAggregator?.GetEvent<DisconnectedEvent>()?.Subscribe(DisconnectedChanged);
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref = "GobexHandler" /> class.
    /// </summary>
    /// <param name="canAccess">An instance of the <see cref = "CanAccess" /> class.</param>
    private GobexHandler(ICanAccess canAccess) : this()
    {
        // A null argument leaves every transport field null, so the instance exists but IsAlive
        // returns false.
        if (canAccess == null)
            return;
        _canAccess = canAccess;
        // The session is cached here. Later checks on _sdoSession decide whether the CAN-specific
        // result handling runs.
        _sdoSession = canAccess.SdoSession;
        // Any status error reported by the CAN access tears the whole connection down through
        // DoDisconnect.
        _canAccess.OnStatusEror += DoDisconnect;
    }

    private GobexHandler(IBluetoothAccess bluetoothAccess) : this()
    {
        if (bluetoothAccess == null)
            return;
        _btAccess = bluetoothAccess;
        // Bluetooth fatal errors are only logged. Unlike the CAN status error, they do not start a
        // cleanup.
        _btAccess.CommunicationFatalError += OnBluetoothCommunicationFatalError;
    }

    private GobexHandler(RemoteClient remoteAccess) : this()
    {
        if (remoteAccess == null)
            return;
        // The remote client gets no error subscription. Its failures surface only through the
        // results of its own calls.
        _remoteAccess = remoteAccess;
    }

    private void ConnectedChanged(ConnectedEventArgs connectedEventArgs)
    {
        _disconnected = false;
    }

    private void DisconnectedChanged(DisconnectedEventArgs disconnectedEventArgs)
    {
        _disconnected = true;
    }

    /// <summary>
    /// Logs fatal transport errors reported by the Bluetooth access.
    /// </summary>
    private void OnBluetoothCommunicationFatalError(object? sender, string message)
    {
        EconLogger.Log.Error(message);
    }

    /// <summary>
    /// True whenever a Bluetooth access object is held, connected or not; IsAlive additionally
    /// requires IsConnectedTo.
    /// </summary>
    public bool IsBthActive => _btAccess != null;
    /// <summary>
    /// The write mio config async.
    /// </summary>
    /// <param name="mappedIoList">The mapped io list.</param>
    /// <returns>Task&lt;SystemWritingResponse&gt;.</returns>
    public Task<SystemWritingResponse> DoWriteMioConfigAsync(MappedIoConfig mappedIoList)
    {
        // The write, the delay and the read-back all run on one pool thread while holding the
        // lock. Because the delay equals the 5000 ms lock wait, other operations that arrive
        // meanwhile can time out.
        return Task.Run(async () =>
        {
            var ret = SystemWritingResponse.FAILURE;

            // A null lease means another operation kept the lock for 5000 ms. The method then
            // reports FAILURE without touching the device.
            using var lockLease = AcquireGobexLock(nameof(DoWriteMioConfigAsync));
            if (lockLease == null)
            {
                return ret;
            }

            try
            {
                // The mapping is serialized once. The same stream is both written and used as the
                // expected bytes of the read-back.
                MioMappingExporter.SerializeMioMapping(mappedIoList, out var mioMappingStream);
                var mioConfigs = Array.Empty<byte>();
                if (_remoteAccess == null)
                {
                    ICommunication? communication = null;
                    // CAN is chosen only when it has an SDO session, otherwise Bluetooth. With
                    // neither, the result is FAILURE and no completion event is raised.
                    if (_canAccess?.SdoSession != null)
                    {
                        communication = _canAccess;
                    }
                    else if (_btAccess != null)
                    {
                        communication = _btAccess;
                    }

                    if (communication == null)
                    {
                        return SystemWritingResponse.FAILURE;
                    }

                    ret = communication.DoWriteGobexBinary(MioConfigListGuid, mioMappingStream.ToArray(),
                                                           MioMappingWriteProgressCallback)
                            ? SystemWritingResponse.SUCCESS
                            : SystemWritingResponse.FAILURE;

                    // Gives the device 5000 ms before the verifying read; the outcome is decided
                    // by the comparison below, not by the write flag alone.
                    await Task.Delay(DefaultGobexLockTimeoutMs).ConfigureAwait(false);
                    if (ret == SystemWritingResponse.SUCCESS)
                        mioConfigs = communication.DoReadGobexBinary(MioConfigListGuid, null);

                    // The final result is the read-back comparison. For example, a 120-byte
                    // mapping that writes successfully but reads back with one byte changed, or
                    // reads back null, ends as FAILURE.
                    ret = mioConfigs != null && mioMappingStream.ToArray().SequenceEqual(mioConfigs)
                            ? SystemWritingResponse.SUCCESS
                            : SystemWritingResponse.FAILURE;
                    // Cancelled is set for every non-SUCCESS result, so OnGobexCompleted receives
                    // true only when the read-back matched.
                    OnWriteMioMappingCompleted(this,
                        new RunWorkerCompletedEventArgs(ret, null, ret != SystemWritingResponse.SUCCESS));
                    return ret;
                }


                // The remote client receives the unserialized mapping and does its own write. Its
                // result is reported through the same completion path.
                ret = await _remoteAccess.DoWriteMioConfigAsync(mappedIoList).ConfigureAwait(false);
                OnWriteMioMappingCompleted(this,
                    new RunWorkerCompletedEventArgs(ret, null, ret != SystemWritingResponse.SUCCESS));
            }
            catch (Exception e)
            {
                // Any exception, including one from serialization, is logged, shown to the user
                // and turned into FAILURE.
                EconLogger.Log.Error(e);
                EconEnvironment.EconMessage(NotificationType.Error,
                    $"Exception in {nameof(DoWriteMioConfigAsync)}()!\r\n{e.Message}");
                ret = SystemWritingResponse.FAILURE;
            }

            return ret;
        });
    }

    /// <summary>
    /// The on write mio mapping completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="runWorkerCompletedEventArgs">The run worker completed event args.</param>
    private void OnWriteMioMappingCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
    {
        // Inverts Cancelled. The write methods set Cancelled for every non-success result, so
        // subscribers get true only for success.
        OnGobexCompleted?.Invoke(!runWorkerCompletedEventArgs.Cancelled);
    }

    /// <summary>
    /// The MIO mapping write progress callback.
    /// </summary>
    private void MioMappingWriteProgressCallback(object sender, ProgressChangedEventArgs progressChangedEventArgs)
    {
    }
    /// <summary>
    /// The write seat config value async.
    /// </summary>
    /// <param name="seatConfig">The seat config.</param>
    /// <returns>Task&lt;SystemWritingResponse&gt;.</returns>
    public Task<SystemWritingResponse> DoWriteSeatConfigValueAsync(SeatConfig seatConfig)
    {
        // Follows the same sequence as DoWriteMioConfigAsync on one pool thread: lock, size check,
        // write, 5000 ms delay and read-back compare.
        return Task.Run(async () =>
        {
            var ret = SystemWritingResponse.FAILURE;

            using var lockLease = AcquireGobexLock(nameof(DoWriteSeatConfigValueAsync));
            if (lockLease == null)
            {
                return ret;
            }

            try
            {
                SeatExporter.SerializeSeatConfig(seatConfig, out var seatData);
                // CheckVarTypeSizes examines the serialized seat data keyed by SeatConfigGuid.
                // When it refuses, CANCELLED is returned before any transport is touched, and no
                // completion event is raised.
                if (!_varTypeService.CheckVarTypeSizes(new Dictionary<uint, MemoryStream> {{ SeatConfigGuid, seatData }}, true))
                {
                    return SystemWritingResponse.CANCELLED;
                }

                if (_remoteAccess == null)
                {
                    ICommunication? communication = null;
                    if (_canAccess?.SdoSession != null)
                    {
                        communication = _canAccess;
                    }
                    else if (_btAccess != null)
                    {
                        communication = _btAccess;
                    }

                    if (communication == null)
                    {
                        return SystemWritingResponse.FAILURE;
                    }

                    ret = communication.DoWriteGobexBinary(SeatConfigGuid, seatData.ToArray(),
                                                           SeatWriteProgressCallback)
                            ? SystemWritingResponse.SUCCESS
                            : SystemWritingResponse.FAILURE;
                    await Task.Delay(DefaultGobexLockTimeoutMs).ConfigureAwait(false);
                    // Starts as null, so a failed write leaves nothing to compare and the result
                    // stays FAILURE.
                    byte[]? seatConfigValues = null;
                    if (ret == SystemWritingResponse.SUCCESS)
                        seatConfigValues = communication.DoReadGobexBinary(SeatConfigGuid, null);

                    // SUCCESS requires the read-back bytes to equal the serialized bytes exactly,
                    // in length and content.
                    ret = seatConfigValues != null && seatData.ToArray().SequenceEqual(seatConfigValues)
                            ? SystemWritingResponse.SUCCESS
                            : SystemWritingResponse.FAILURE;
                    OnWriteSeatConfiguraitionCompleted(this,
                        new RunWorkerCompletedEventArgs(ret, null, ret != SystemWritingResponse.SUCCESS));
                    return ret;
                }


                ret = await _remoteAccess.DoWriteSeatConfigValueAsync(seatConfig).ConfigureAwait(false);
                OnWriteSeatConfiguraitionCompleted(this,
                    new RunWorkerCompletedEventArgs(ret, null, ret != SystemWritingResponse.SUCCESS));
            }
            catch (Exception e)
            {
                // Unlike the MIO write, an exception here also tears the connection down. ret
                // keeps whatever value it had when the exception occurred.
                EconLogger.Log.Error(e);
                EconEnvironment.EconMessage(NotificationType.Error,
                    $"Exception in DoWriteSeatConfigValue()!\r\n{e}");
                CleanupConnection();
            }

            return ret;
        });
    }

    /// <summary>
    /// The seat write progress callback.
    /// </summary>
    private void SeatWriteProgressCallback(object sender, ProgressChangedEventArgs progressChangedEventArgs)
    {
    }

    /// <summary>
    /// The on write seat configuraiton completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="runWorkerCompletedEventArgs">The run worker completed event args.</param>
    private void OnWriteSeatConfiguraitionCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
    {
        // Subscribers get true unless the args are marked cancelled, which the seat write does for
        // every non-success result.
        OnGobexCompleted?.Invoke(!runWorkerCompletedEventArgs.Cancelled);
    }
 /// <summary>
    /// The reset battery statistic config async.
    /// </summary>
    /// <param name="batteryStatisticData">The battery statistic data.</param>
    /// <returns>Task&lt;SystemWritingResponse&gt;.</returns>
    public Task<SystemWritingResponse> DoResetBatteryStatisticConfigAsync(BatteryStatisticData batteryStatisticData)
    {
        // The lock lease is held by the using declaration until this lambda returns, so it covers
        // the whole wait for the transport callback.
        return Task.Run(async () =>
        {
            var ret = SystemWritingResponse.FAILURE;

            using var lockLease = AcquireGobexLock(nameof(DoResetBatteryStatisticConfigAsync));
            if (lockLease == null)
            {
                return ret;
            }

            try
            {
                BatteryStatisticDataExporter.SerializeBatteryStatisticData(batteryStatisticData,
                    out var batteryStatisticDataStream);

                // Bridges the transport's completion callback to an awaitable.
                // RunContinuationsAsynchronously keeps the code after the await from running
                // inside the transport's callback thread.
                var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var operationStarted = false;

                // The CAN path requires an SDO session. The serialized statistic stream goes to
                // the CAN access's own reset routine.
                if (_canAccess?.SdoSession != null)
                {
                    operationStarted = true;
                    // The callback sets ret through the closure; only a result that is neither
                    // cancelled nor in error counts as SUCCESS. The finally signals completion
                    // even if the event handlers throw.
                    _canAccess.ResetBatteryStatistics((_, args) =>
                    {
                        try
                        {
                            OnResetBatteryStatisticCompleted(_, args);
                            if (!args.Cancelled && args.Error == null)
                            {
                                ret = SystemWritingResponse.SUCCESS;
                            }
                        }
                        finally
                        {
                            completion.TrySetResult(true);
                        }
                    }, ResetBatteryStatisticProgressCallback, batteryStatisticDataStream);
                }
                else if (_btAccess != null)
                {
                    operationStarted = true;
                    // Over Bluetooth the reset is a plain byte-array write of the serialized
                    // statistic to BatterySoHSoCDataGuid.
                    _btAccess.StartWriteByteArrayToAccessory(BatterySoHSoCDataGuid,
                                                             (_, args) =>
                                                             {
                                                                 try
                                                                 {
                                                                     OnResetBatteryStatisticCompleted(_, args);
                                                                     if (!args.Cancelled && args.Error == null)
                                                                     {
                                                                         ret = SystemWritingResponse.SUCCESS;
                                                                     }
                                                                 }
                                                                 finally
                                                                 {
                                                                     completion.TrySetResult(true);
                                                                 }
                                                             },
                                                             ResetBatteryStatisticProgressCallback,
                                                             batteryStatisticDataStream);
                }
                else if (_remoteAccess != null)
                {
                    operationStarted = true;
                    // The remote path completes inline, so completion is already set when the
                    // timeout race below starts, and that race returns at once.
                    ret = await _remoteAccess.DoResetBatteryStatisticConfigAsync(batteryStatisticData).ConfigureAwait(false);
                    OnResetBatteryStatisticCompleted(this,
                        new RunWorkerCompletedEventArgs(ret, null, ret != SystemWritingResponse.SUCCESS));
                    completion.TrySetResult(true);
                }

                // Without any transport nothing was started, and there is no callback to wait for.
                if (!operationStarted)
                {
                    EconLogger.Log.Trace("DoResetBatteryStatisticConfigAsync: no communication interface is available.");
                    return SystemWritingResponse.FAILURE;
                }

                // Races the callback against 30000 ms while the lock stays held.
                var finishedTask =
                    await Task.WhenAny(completion.Task, Task.Delay(DefaultGobexCallbackTimeoutMs)).ConfigureAwait(false);
                // On timeout the result is forced to FAILURE. A callback that arrives later can
                // still assign ret, but the value has already been returned.
                if (finishedTask != completion.Task)
                {
                    EconLogger.Log.Error(
                        FormattableString.Invariant(
                            $"Reset battery statistic timed out after {DefaultGobexCallbackTimeoutMs}ms."));
                    ret = SystemWritingResponse.FAILURE;
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                EconEnvironment.EconMessage(NotificationType.Error,
                    $"Exception in DoResetBatteryStatisticConfig()!\r\n{e.Message}");
                // Besides failing, an exception disconnects all transports through
                // CleanupConnection.
                ret = SystemWritingResponse.FAILURE;
                CleanupConnection();
            }

            return ret;
        });
    }

    /// <summary>
    /// The on reset battery statistic completed.
    /// </summary>
    private void OnResetBatteryStatisticCompleted(object? sender, RunWorkerCompletedEventArgs args)
    {
        // Shared by the transport callbacks and the remote path. OnGobexCompleted receives true
        // unless the args are marked cancelled.
        OnGobexCompleted?.Invoke(!args.Cancelled);
    }

    /// <summary>
    /// The battery statistic reset progress callback.
    /// </summary>
    private void ResetBatteryStatisticProgressCallback(object sender,
        ProgressChangedEventArgs progressChangedEventArgs)
    {
    }

    /// <summary>
    ///   This method is used for reading values in bulk over the Gobex.
    /// </summary>
    /// <param name="parameters">A list of <see cref = "BaseParameter" /> objects whose values should be read</param>
    /// <param name="progress">
    ///   <see cref = "ProgressChangedEventHandler" /> event handler in which progress is reported
    /// </param>
    /// <param name="completed">
    ///   <see cref = "System.EventHandler{T}" /> event handler in which completion is reported
    /// </param>
    public void DoReadGobexBulkValuesAsync(List<BaseParameter> parameters, ProgressChangedEventHandler? progress,
        EventHandler<Dictionary<uint, byte[]>>? completed)
    {
        // Mutates the caller's list: null entries are removed from it before cloning, so the
        // caller sees the shorter list afterwards.
        parameters.RemoveAll(parameter => parameter == null);
        // Clone the list so that it is independent from the one being modified by the caller...
        var parametersCopy = parameters.Select(parameter => parameter.Clone()).ToList();
        // The transport reads by the GUIDs of the clones. The values are written only into
        // the clones.
        Task.Run(() => ReadGobexBulk(parametersCopy, progress,
            (sender, readBulk) =>
            {
                // Each returned value is stored into the first clone with the same Guid through
                // ModelRoot.SetGobexValue. A key with no matching clone, or a null value, is only
                // logged.
                foreach (var paramKeyPair in readBulk)
                {
                    var param = parametersCopy.FirstOrDefault(parameter => parameter.Guid == paramKeyPair.Key);
                    if (param != null && paramKeyPair.Value != null)
                    {
                        ModelRoot.SetGobexValue(param, paramKeyPair.Value);
                    }
                    else
                    {
                        EconLogger.Log.Error("Set parameter is null.");
                    }
                }

                // The completion reports every clone, read or not, keyed by Guid with its current
                // value bytes; clones whose read failed keep the value they were cloned with.
                // ToDictionary throws on a repeated Guid, so the list must not hold two parameters
                // with the same Guid.
                completed?.Invoke(sender, parametersCopy.ToDictionary(parameter => parameter.Guid, parameter => parameter.GetValueBytes()));
            }));
    }

    /// <summary>
    /// CAN is chosen without checking its SDO session, otherwise Bluetooth, and both read by a list
    /// of Guids. The remote client, tested by its own if, reads from the parameter objects
    /// themselves.
    /// </summary>
    private void ReadGobexBulk(List<BaseParameter> parameters, ProgressChangedEventHandler? progress,
        EventHandler<Dictionary<uint, byte[]>>? completed)
    {
        try
        {
            if (_canAccess != null)
            {
                ReadGobexBulkOverCan(parameters.Select(parameter => parameter.Guid).ToList(), progress, completed);
            }
            else if (_btAccess != null)
            {
                ReadGobexBulkOverBluetooth(parameters.Select(parameter => parameter.Guid).ToList(), progress, completed);
            }
            if (_remoteAccess != null)
            {
                ReadGobexBulkOverRemoteAccess(parameters, progress, completed);
            }

        }
        catch (Exception e)
        {
            // An exception from any of the reads is logged, and completed receives an empty
            // dictionary.
            EconLogger.Log.Error(e);
            completed?.Invoke(this, new Dictionary<uint, byte[]>());
        }
    }

    /// <summary>
    /// Holds the lock only while the remote bulk read is started; progress and completion come from
    /// the remote client. On lock timeout completed is never called.
    /// </summary>
    private void ReadGobexBulkOverRemoteAccess(List<BaseParameter> parameters, ProgressChangedEventHandler? progress,
        EventHandler<Dictionary<uint, byte[]>>? completed)
    {
        using var lockLease = TryAcquireGobexLock(DefaultGobexLockTimeoutMs, nameof(ReadGobexBulkOverRemoteAccess));
        if (lockLease == null)
        {
            EconLogger.Log.Trace(nameof(ReadGobexBulkOverRemoteAccess) + ": Gobex lock timed out.");
            return;
        }

        _remoteAccess!.DoReadGobexBulkValuesAsync(parameters, progress, completed);
    }

    /// <summary>
    /// Reads in chunks of DefaultBulkSize and takes and releases the lock per chunk, since the
    /// using declaration ends with each loop pass. With 70 Guids the chunks are 32, 32 and 6, and
    /// progress reports 0, 45 and 91 percent from the count finished before each chunk; 100 is
    /// never reported here.
    /// </summary>
    private void ReadGobexBulkOverBluetooth(List<uint> parameters, ProgressChangedEventHandler? progress,
        EventHandler<Dictionary<uint, byte[]>>? completed)
    {
        var readBulk = new Dictionary<uint, byte[]>();
        for (var itemsToRead = 0; itemsToRead < parameters.Count; )
        {
            using var lockLease = TryAcquireGobexLock(DefaultGobexLockTimeoutMs, nameof(ReadGobexBulkOverBluetooth));
            // A lock timeout stops further chunks, and completed still runs with the values read
            // so far.
            if (lockLease == null)
            {
                EconLogger.Log.Trace(nameof(ReadGobexBulkOverBluetooth) + ": Gobex lock timed out.");
                break;
            }
            var toRead = parameters.Count - itemsToRead;
            toRead = toRead <= DefaultBulkSize ? toRead : DefaultBulkSize;
            var bulk = parameters.GetRange(itemsToRead, toRead);

            foreach (var paramKeyPair in _btAccess!.GetGobexValues(bulk, null))
            {
                // Dictionary.Add throws on a Guid already present, and ReadGobexBulk turns that
                // into an empty result.
                readBulk.Add(paramKeyPair.Key, paramKeyPair.Value);
            }

            var progressPercentage = itemsToRead * 100 / parameters.Count;
            progress?.Invoke(this, new ProgressChangedEventArgs(progressPercentage, null));
            itemsToRead += toRead;
        }

        completed?.Invoke(this, readBulk);
    }

    /// <summary>
    /// Takes the lock once for all chunks, with a short 350 ms wait. On timeout completed gets an
    /// empty dictionary at once.
    /// </summary>
    private void ReadGobexBulkOverCan(List<uint> parameters, ProgressChangedEventHandler? progress,
        EventHandler<Dictionary<uint, byte[]>>? completed)
    {
        var readBulk = new Dictionary<uint, byte[]>();
        using var lockLease = TryAcquireGobexLock(350, nameof(ReadGobexBulkOverCan));
        if (lockLease == null)
        {
            EconLogger.Log.Debug(nameof(ReadGobexBulkOverCan) + ": Gobex lock timed out.");
            completed?.Invoke(this, readBulk);
            return;
        }
        for (var itemsToRead = 0; itemsToRead < parameters.Count;)
        {
            var toRead = parameters.Count - itemsToRead;
            toRead = toRead <= DefaultBulkSize ? toRead : DefaultBulkSize;
            var bulk = parameters.GetRange(itemsToRead, toRead);

            // Repeated keys, within a chunk or across chunks, keep their first value.
            foreach (var paramKeyPair in _canAccess!.GetGobexValues(bulk, null))
            {
                if (!readBulk.ContainsKey(paramKeyPair.Key))
                {
                    readBulk.Add(paramKeyPair.Key, paramKeyPair.Value);
                }
            }

            if (parameters.Count < readBulk.Count)
            {
                // Stop when more values came back than were requested.
                break;
            }
            // A 10 ms pause between chunk requests.
            Thread.Sleep(10);
            // Computed in floating point from the count already finished: with 70 Guids the
            // reports are 0, 45 and 91 percent (100/70 × 64 = 91.4, truncated).
            var progressPercentage = (int)(100d / parameters.Count * itemsToRead);
            if (progress != null)
            {
                progress(this, new ProgressChangedEventArgs(progressPercentage, null));
            }
            itemsToRead += toRead;
        }

        if (completed != null)
        {
            completed(this, readBulk);
        }
    }

    /// <summary>
    ///   This method is used for writing values in bulk over the Gobex.
    ///   Please note that the param value of <see cref = "BaseParameter.PendingWriteValue" /> needs to be set up before calling this method
    /// </summary>
    /// <param name="parameters">A list of <see cref = "BaseParameter" /> objects whose values should be written</param>
    /// <param name="progress">
    ///   <see cref = "ProgressChangedEventHandler" /> event handler in which progress is reported
    /// </param>
    /// <param name="completed">
    ///   <see cref = "RunWorkerCompletedEventArgs" /> event handler in which completion is reported
    /// </param>
    public async Task DoWriteGobexBulkValuesAsync(List<BaseParameter> parameters, ProgressChangedEventHandler? progress, RunWorkerCompletedEventHandler? completed)
    {
        try
        {
            // Keyed by Guid, so only the first parameter with each Guid is prepared and written,
            // and later duplicates are skipped.
            var paramValues = new Dictionary<uint, uint>();
            foreach (var parameter in parameters)
            {
                if (!paramValues.ContainsKey(parameter.Guid))
                {
                    // Float32 parameters scale their own pending value. Every other type has its
                    // pending value replaced by ActualValue before conversion, so the value
                    // written is the current ActualValue.
                    if (parameter is Float32Parameter floatParameter)
                        floatParameter.ScalePendingValue();
                    else
                        parameter.PendingWriteValue = parameter.ActualValue;
                    paramValues.Add(parameter.Guid, parameter.PendingWriteValueAsUInt());
                }
            }

            // The three transport blocks are separate ifs, each taking and releasing the lock on
            // its own. A write over one transport does not stop the next block when that field is
            // also set.
            if (_canAccess != null && _canAccess.SdoSession != null)
            {
                using var lockLease = AcquireGobexLock(nameof(DoWriteGobexBulkValuesAsync));
                if (lockLease != null)
                {
                    // The CAN write is called on the current thread, and the lease ends when this
                    // block is left.
                    _canAccess.WriteGobexValues(paramValues, progress, completed);
                }
            }

            if (_btAccess != null)
            {
                using var lockLease = AcquireGobexLock(nameof(DoWriteGobexBulkValuesAsync));
                if (lockLease != null)
                {
                    // The Bluetooth write runs on a pool thread and is awaited, so the lease is
                    // held until it returns.
                    await Task.Run(() => _btAccess.WriteGobexValues(paramValues, progress, completed)).ConfigureAwait(false);
                }
            }

            if (_remoteAccess != null)
            {
                using var lockLease = AcquireGobexLock(nameof(DoWriteGobexBulkValuesAsync));
                if (lockLease != null)
                {
                    // The remote client receives the original parameter list, not the prepared
                    // Guid-to-value map.
                    await _remoteAccess.DoWriteGobexBulkValuesAsync(parameters, progress, completed).ConfigureAwait(false);
                }
            }
        }
        catch (Exception ex)
        {
            EconLogger.Log.Error(ex);
            // Exceptions are reported as a completed event with result false, not cancelled and
            // without an error.
            completed?.Invoke(this, new RunWorkerCompletedEventArgs(false, null, false));
        }
    }

    /// <summary>
    /// The do write gobex value.
    /// </summary>
    /// <param name="param">The param.</param>
    /// <param name="completed">The completed.</param>
    public void DoWriteGobexValue(BaseParameter param, EventHandler<bool>? completed)
    {
        // These fields hold only the most recent call's handler and parameter. The callbacks below
        // report through this call's own handler and parameter instead.
        _gobexWriteCompleted = completed;
        // Everything from here on runs on a pool thread. DoWriteGobexValue itself returns at once,
        // and the result arrives only through completed.
        _parameter = param;
        Task.Run(() =>
        {
            bool success = false;
            // WriteValuePending stays true until one of the completion paths below clears it.
            param.WriteValuePending = true;

            // The lease is not disposed here. It passes to the callback guard, which holds it
            // until a transport callback or the 30000 ms timeout.
            var lockLease = TryAcquireGobexLock(DefaultGobexLockTimeoutMs, nameof(DoWriteGobexValue));
            if (lockLease == null)
            {
                param.WriteValuePending = false;
                EconLogger.Log.Debug(FormattableString.Invariant($"Gobex write lock timed out: {param.Guid}"));
                completed?.Invoke(this, false);
                return;
            }

            // If no callback arrives in time, the guard's action clears the pending flag and
            // reports false.
            var callbackGuard = new GobexCallbackLockGuard(lockLease, nameof(DoWriteGobexValue),
                                                                 DefaultGobexCallbackTimeoutMs, () =>
                                                                 {
                                                                     param.WriteValuePending = false;
                                                                     completed?.Invoke(this, false);
                                                                 });

            try
            {
                if (_canAccess != null && _canAccess.SdoSession != null)
                {
                    _canAccess.DoWriteGobexValue(param, (sender, args) =>
                    {
                        // TryComplete decides between this callback and the guard's timeout. When
                        // it returns false the outcome was already reported, and nothing more is
                        // done.
                        if (!callbackGuard.TryComplete())
                        {
                            return;
                        }

                        CompleteGobexWrite(sender, args, param, completed);
                    }, null);
                }
                else if (_btAccess != null)
                {
                    _btAccess.DoWriteGobexValue(param, (sender, args) =>
                    {
                        if (!callbackGuard.TryComplete())
                        {
                            return;
                        }

                        CompleteGobexWrite(sender, args, param, completed);
                    }, null);
                }
                else if (_remoteAccess != null)
                {
                    _remoteAccess.DoWriteGobexValue(param, (sender, args) =>
                    {
                        if (!callbackGuard.TryComplete())
                        {
                            return;
                        }

                        // The remote callback's bool is a failure flag, so false means success.
                        success = !args;
                        GobexAccessWorkerCompleted(sender, new RunWorkerCompletedEventArgs(success, null, !success));
                        completed?.Invoke(this, success);
                        param.WriteValuePending = false;
                    });
                }
                else
                {
                    // With no transport the guard is disposed at once, and false is reported.
                    callbackGuard.Dispose();
                    param.WriteValuePending = false;
                    completed?.Invoke(this, false);
                }
            }
            catch (Exception e)
            {
                // A throwing transport call ends the same way as a missing transport.
                callbackGuard.Dispose();
                param.WriteValuePending = false;
                EconLogger.Log.Error(e);
                completed?.Invoke(this, false);
            }
        });
    }

    /// <summary>
    /// Adapts a bool outcome to RunWorkerCompletedEventArgs. False becomes a cancelled result, so
    /// the shared checks treat it as a failure.
    /// </summary>
    private void RemoteWriteGobexCompleted(object sender, bool result)
    {
        WriteGobexCompleted(sender, new RunWorkerCompletedEventArgs(result, null, !result));
    }

    /// <summary>
    /// Takes the stored handler and clears the field before completing, so a second call finds no
    /// handler. The parameter field is passed on as it is.
    /// </summary>
    private void WriteGobexCompleted(object? sender, RunWorkerCompletedEventArgs args)
    {
        var completed = _gobexWriteCompleted;
        _gobexWriteCompleted = null;
        CompleteGobexWrite(sender, args, _parameter, completed);
    }

    /// <summary>
    /// Runs the shared transport checks, which also raise OnGobexCompleted. It then reports to
    /// completed and clears WriteValuePending.
    /// </summary>
    private void CompleteGobexWrite(object? sender, RunWorkerCompletedEventArgs args, BaseParameter? param,
        EventHandler<bool>? completed)
    {
        var accessOk = GobexAccessWorkerCompleted(sender, args);
        // A failed access while still connected disconnects every transport. Once the disconnect
        // has been published _disconnected is true, and later failures skip this step.
        if (!accessOk && !_disconnected)
        {
            EconLogger.Log.Error("Error While Accessing Gobex in Accessory --- Gobex write/read Values");
            CleanupConnection();
        }

        // The CAN check passes any sender that is not a BackgroundGobexWorker, so a refused or
        // failed write is also judged by the args.
        var result = accessOk && !args.Cancelled && args.Error == null;

        completed?.Invoke(this, result);
        if (param is not null)
        {
            param.WriteValuePending = false;
        }
    }

    /// <summary>
    /// The do write gobex value async.
    /// </summary>
    /// <param name="param">The param.</param>
    /// <returns>Task.</returns>
    public Task DoWriteGobexValueAsync(BaseParameter param)
    {
        return Task.Run(() =>
        {
            // While disconnected, the task completes at once without writing or reporting
            // anything.
            if (_disconnected)
            {
                return;
            }

            using var lockLease = TryAcquireGobexLock(DefaultGobexLockTimeoutMs, nameof(DoWriteGobexValueAsync));
            if (lockLease == null)
            {
                EconLogger.Log.Debug(FormattableString.Invariant(
                                         $"Gobex write lock timed out: {param.Guid}"));
                return;
            }

            // Signals that the transport callback has run. The outcome is not returned;
            // GobexAccessWorkerCompleted reports it through OnGobexCompleted.
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                if (_canAccess != null && _canAccess.SdoSession != null)
                {
                    _canAccess.DoWriteGobexValue(param, (sender, args) =>
                    {
                        try
                        {
                            GobexAccessWorkerCompleted(sender, args);
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex);
                        }
                        finally
                        {
                            completion.TrySetResult(true);
                        }
                    }, null);
                }
                else if (_btAccess != null)
                {
                    _btAccess.DoWriteGobexValue(param, (sender, args) =>
                    {
                        try
                        {
                            GobexAccessWorkerCompleted(sender, args);
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex);
                        }
                        finally
                        {
                            completion.TrySetResult(true);
                        }
                    }, null);
                }
                else if (_remoteAccess != null)
                {
                    // Completion is reported once the remote write has finished, with its outcome.
                    _remoteAccess.DoWriteGobexValueAsync(param).ContinueWith(writeTask =>
                    {
                        try
                        {
                            // The order matters: Result is read only when the task neither faulted
                            // nor was cancelled, because reading Result of a faulted task would
                            // throw.
                            var failed = writeTask.IsFaulted || writeTask.IsCanceled || !writeTask.Result;
                            GobexAccessWorkerCompleted(this, new RunWorkerCompletedEventArgs(param, writeTask.Exception?.GetBaseException(), failed));
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex);
                        }
                        finally
                        {
                            completion.TrySetResult(true);
                        }
                    }, TaskScheduler.Default);
                }
                else
                {
                    // With no transport the completion is set at once, so the wait below returns
                    // immediately.
                    completion.TrySetResult(false);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                completion.TrySetResult(false);
            }

            // Blocks this pool thread, still holding the lock, for up to 30000 ms. A timeout is
            // only logged, and the returned task completes normally either way.
            if (!completion.Task.Wait(DefaultGobexCallbackTimeoutMs))
            {
                EconLogger.Log.Error(
                    FormattableString.Invariant(
                        $"Gobex write callback timed out. Guid={param.Guid}, Timeout={DefaultGobexCallbackTimeoutMs}ms"));
            }
        });
    }

    /// <summary>
    /// The cancel last read value.
    /// </summary>
    /// <returns>bool.</returns>
    private bool CancelLastReadValue()
    {
        // Returns false only when no transport exists. Otherwise it asks each available transport
        // to cancel its last read and returns true.
        if (_canAccess == null && _btAccess == null && _remoteAccess == null) return false;
        if (_canAccess != null && _canAccess.SdoSession != null)
        {
            _canAccess.CancelLastParamRead();
        }

        _btAccess?.CancelLastParamRead();
        _remoteAccess?.CancelLastParamread();
        return true;
    }

    /// <summary>
    /// The do read gobex value.
    /// </summary>
    /// <param name="param">The param.</param>
    /// <param name="completedHandler">The completed handler.</param>
    private void DoReadGobexValue(BaseParameter param, RunWorkerCompletedEventHandler completedHandler)
    {
        try
        {
            // Stored before the read starts, because ReadGobexCompleted, not this method, invokes
            // it. The public DoReadGobexValue holds the lock, so one read uses the field at a
            // time.
            _gobexReadCompleted = completedHandler;
            // Each constructor sets only one transport field, so in practice one of these reads
            // starts.
            if (_canAccess != null && _canAccess.SdoSession != null)
            {
                _canAccess.DoReadGobexValue(param, ReadGobexCompleted, null);
            }

            _btAccess?.DoReadGobexValue(param, ReadGobexCompleted, null);

            if (_remoteAccess != null)
            {
                // The remote read is synchronous, with a fixed 700 ms timeout. Its returned
                // parameter is passed on as the Result, so the callback copies it like a transport
                // result.
                param = _remoteAccess.DoReadGobexValue(param, 700);
                var args = new RunWorkerCompletedEventArgs(param, null, false);
                ReadGobexCompleted(this, args);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and traced, but the handler is not called, so the caller's
            // wait runs into its timeout.
            var messageText = "Exception in DoReadGobexValue()!\r\n" + ex.Message;
            if (ex.InnerException is not null)
                messageText += ", InnerException: " + ex.InnerException.Message;
            
            EconLogger.Log.Error(ex, messageText);
            EconEnvironment.EconMessage(NotificationType.Trace, $"{messageText}");
        }
    }

    /// <summary>
    /// The read gobex completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The args.</param>
    private void ReadGobexCompleted(object? sender, RunWorkerCompletedEventArgs args)
    {
        // The shared checks run first and raise OnGobexCompleted; the stored handler then receives
        // the same args.
        GobexAccessWorkerCompleted(sender, args);
        _gobexReadCompleted?.Invoke(sender, args);
    }

    /// <summary>
    /// The do read gobex value async.
    /// </summary>
    /// <param name="param">The param.</param>
    /// <returns>Task&lt;BaseParameter&gt;.</returns>
    public Task<BaseParameter> DoReadGobexValueAsync(BaseParameter param)
    {
        return Task.Run(() =>
        {
            // Uses the default 350 ms timeout; the task yields null when the read fails.
            return DoReadGobexValue(param);
        });
    }

    /// <summary>
    /// The do read gobex value.
    /// </summary>
    /// <param name="param">The param.</param>
    /// <param name="timeout">The timeout.</param>
    /// <returns>BaseParameter.</returns>
    public BaseParameter? DoReadGobexValue(BaseParameter param, int timeout = 350)
    {
        BaseParameter? ret = null;
        // Marks the parameter busy for the whole call; the finally clears the mark on every return
        // path.
        param.ReadValuePending = true;
        try
        {
            // With no live transport the call returns null at once.
            if (!IsAlive())
            {
                LogGobexReadLockTimeout(param);
                return null;
            }

            using var lockLease = TryAcquireGobexLock(timeout, nameof(DoReadGobexValue));

            if (lockLease == null)
            {
                LogGobexReadLockTimeout(param);
                return null;
            }

            // From here ret is the caller's own parameter. The callback copies the read value into
            // it and sets ret to null on failure.
            ret = param;
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            DoReadGobexValue(param, (sender, args) =>
            {
                try
                {
                    if (!args.Cancelled && args.Error == null)
                    {
                        // A result that is not a BaseParameter leaves param unchanged and still
                        // counts as success.
                        if (args.Result is BaseParameter result)
                        {
                            CopyGobexParameterValue(result, param);
                        }
                    }
                    else
                    {
                        EconLogger.Log.Trace(FormattableString.Invariant(
                                                 $"Read Gobex value was cancelled. Param guid: {param.Guid}"));
                        ret = null;
                    }
                }
                catch (Exception ex)
                {
                    ret = null;
                    EconLogger.Log.Error(ex);
                }
                finally
                {
                    completion.TrySetResult(true);
                }
            });

            // Leaves 20 ms of the caller's timeout unused: a 350 ms timeout waits 330 ms, and any
            // timeout at or below 21 ms waits 1 ms.
            var waitTimeout = Math.Max(1, timeout - 20);
            if (!completion.Task.Wait(waitTimeout))
            {
                EconLogger.Log.Trace(FormattableString.Invariant(
                                         $"Timeout response - read parameter: {param.Guid}, timeout: {timeout}ms"));
                // After a timeout the transports are asked to cancel. The call then waits again,
                // at least 250 ms (350 ms for the default), for the callback to finish.
                if (CancelLastReadValue())
                {
                    var cancellationTimeout = Math.Max(250, timeout);
                    if (!completion.Task.Wait(cancellationTimeout))
                    {
                        EconLogger.Log.Error(
                            FormattableString.Invariant(
                                $"Gobex read cancellation callback timed out. Guid={param.Guid}, Timeout={cancellationTimeout}ms"));
                    }
                }

                // A read that timed out yields null, even if the callback arrived during the
                // cancellation wait.
                ret = null;
            }

        }
        finally
        {
            param.ReadValuePending = false;
        }

        return ret;
    }

    /// <summary>
    /// Copies only ActualValue, and only when both objects are the subclass matching the source's
    /// DataType (Enum, Float32, Int32 or String). Any other type, or a mismatch, leaves destination
    /// unchanged.
    /// </summary>
    private static void CopyGobexParameterValue(BaseParameter source, BaseParameter destination)
    {
        if (source.DataType == ParameterDataType.Enum)
        {
            if (destination is EnumParameter destinationEnum && source is EnumParameter sourceEnum)
            {
                destinationEnum.ActualValue = sourceEnum.ActualValue;
            }

            return;
        }

        if (source.DataType == ParameterDataType.Float32)
        {
            if (destination is Float32Parameter destinationFloat && source is Float32Parameter sourceFloat)
            {
                destinationFloat.ActualValue = sourceFloat.ActualValue;
            }

            return;
        }

        if (source.DataType == ParameterDataType.Int32)
        {
            if (destination is Int32Parameter destinationInt && source is Int32Parameter sourceInt)
            {
                destinationInt.ActualValue = sourceInt.ActualValue;
            }

            return;
        }

        if (source.DataType == ParameterDataType.String &&
            destination is StringParameter destinationString && source is StringParameter sourceString)
        {
            destinationString.ActualValue = sourceString.ActualValue;
        }
    }

    /// <summary>
    /// The two listed Guids produce no trace when their read cannot start; every other Guid is
    /// traced.
    /// </summary>
    private static void LogGobexReadLockTimeout(BaseParameter param)
    {
        if (param.Guid != ProcessorArchitectureGuid && param.Guid != ProductNumberGuid)
            EconLogger.Log.Trace(FormattableString.Invariant(
                                     $"Gobex read lock timed out: {param.Guid}"));
    }

    /// <summary>
    /// The do load all gobex values.
    /// </summary>
    /// <param name="dataModel">The data model.</param>
    /// <param name="progress">The progress.</param>
    /// <param name="completed">The completed.</param>
    public void DoLoadAllGobexValues(ModelRoot dataModel, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
    {
        // Lease and guard are declared outside the branches so the catch can release whichever was
        // created.
        GobexLockLease? lockLease = null;
        GobexCallbackLockGuard? callbackGuard = null;
        try
        {
            if (_canAccess != null && _canAccess.SdoSession != null)
            {
                // The lease is not disposed on the success path; the guard holds it until the load
                // callback arrives or 20 minutes pass.
                lockLease = AcquireGobexLock(nameof(DoLoadAllGobexValues));
                if (lockLease == null)
                {
                    return; // just skip the Gobex read process
                }
                // On timeout completed receives a cancelled result carrying a TimeoutException.
                callbackGuard = new GobexCallbackLockGuard(lockLease, nameof(DoLoadAllGobexValues),
                                                           DefaultFileOperationTimeoutMs, () =>
                                                           {
                                                               completed?.Invoke(this,
                                                                            new RunWorkerCompletedEventArgs(null,
                                                                                new TimeoutException(
                                                                                    "DoLoadAllGobexValues CAN callback timed out."),
                                                                                true));
                                                           });

                _canAccess.DoLoadGobexValues((sender, args) =>
                {
                    // Only the first of the callback and the timeout reports; a callback that
                    // arrives after the timeout is dropped.
                    if (!callbackGuard.TryComplete())
                    {
                        return;
                    }

                    GobexAccessWorkerCompleted(sender, args);
                    completed?.Invoke(sender, args);
                }, progress, dataModel);
            }
            else if (_btAccess != null)
            {
                lockLease = AcquireGobexLock(nameof(DoLoadAllGobexValues));
                if (lockLease == null)
                {
                    return; // just skip the Gobex read process
                }
                callbackGuard = new GobexCallbackLockGuard(lockLease, nameof(DoLoadAllGobexValues),
                                                           DefaultFileOperationTimeoutMs, () =>
                                                           {
                                                               completed?.Invoke(this,
                                                                            new RunWorkerCompletedEventArgs(null,
                                                                                new TimeoutException(
                                                                                    "DoLoadAllGobexValues Bluetooth callback timed out."),
                                                                                true));
                                                           });

                _btAccess.DoLoadGobexValues((sender, args) =>
                {
                    if (!callbackGuard.TryComplete())
                    {
                        return;
                    }

                    GobexAccessWorkerCompleted(sender, args);
                    completed?.Invoke(sender, args);
                }, progress, dataModel);
            }
            else if (_remoteAccess != null)
            {
                // For remote, the lease covers only starting the load and ends as soon as the
                // remote DoLoadAllGobexValues call returns.
                using (lockLease = AcquireGobexLock(nameof(DoLoadAllGobexValues)))
                {
                    if (lockLease != null)
                    {
                        _remoteAccess.DoLoadAllGobexValues(dataModel, progress, completed);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Releases whatever was taken before the failure. completed is not called when an
            // exception occurs.
            callbackGuard?.Dispose();
            lockLease?.Dispose();
            var messageText = "Exception in DoLoadAllGobexValues()!\r\n" + e.Message;
            if (e.InnerException is not null)
                messageText += ", InnerException: " + e.InnerException.Message;

            EconLogger.Log.Error(e, messageText);
        }
    }

    /// <summary>
    /// The cleanup connection.
    /// </summary>
    public void CleanupConnection()
    {
        GobexLockLease? lockLease = null;
        var cleanupLockAcquired = false;
        var gobexLockTimedOut = false;

        try
        {
            // The Gobex lock is taken first, so no operation is mid-transfer when the transports
            // are disposed. If it cannot be had within 5000 ms, the cleanup proceeds anyway.
            lockLease = TryAcquireGobexLock(DefaultGobexLockTimeoutMs, nameof(CleanupConnection));
            if (lockLease == null)
            {
                EconLogger.Log.Warn(FormattableString.Invariant(
                                        $"CleanupConnection could not acquire the Gobex lock within {DefaultGobexLockTimeoutMs}ms. The communication objects will be disposed and the lock will then be reset."));
                gobexLockTimedOut = true;
            }

            // Only one cleanup runs at a time. A caller that cannot get this lock within 5000 ms
            // returns, but still passes through the finally below.
            cleanupLockAcquired = _cleanUpLock.WaitOneDebug(CleanupLockTimeoutMs);
            if (!cleanupLockAcquired)
            {
                EconLogger.Log.Warn(FormattableString.Invariant(
                                        $"CleanupConnection could not acquire the cleanup lock within {CleanupLockTimeoutMs}ms."));
                return;
            }

            if (_canAccess != null)
            {
                // The CAN access is cleaned up and disposed, and both it and the cached SDO
                // session are cleared.
                _canAccess.ConnectionCleanup();
                _canAccess.Dispose();
                _canAccess = null;
                _sdoSession = null;
            }

            // The Bluetooth and remote fields are cleared before their objects are cleaned up, so
            // code reading the fields during disposal already sees null.
            var btAccess = _btAccess;
            _btAccess = null;
            btAccess?.ConnectionCleanup();
            btAccess?.Dispose();

            var remote = _remoteAccess;
            _remoteAccess = null;
            remote?.Dispose();
            
        }
        catch (Exception ex)
        {
            EconLogger.Log.Error(ex, "Exception while cleaning up the communication connection.");
        }
        finally
        {
            // _cleanUpLock is released only when this call took it.
            if (cleanupLockAcquired)
            {
                _cleanUpLock.SetDebug();
            }

            // A held lease is returned normally. If the wait timed out, the lock is set signaled
            // directly, so blocked and later operations can continue after the forced cleanup.
            if (lockLease != null)
            {
                lockLease.Dispose();
            }
            else if (gobexLockTimedOut)
            {
                try
                {
                    _gobexLock.SetDebug();
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex, "Failed to reset the Gobex lock after forced cleanup.");
                }
            }

            // The disconnect is published on every path, including when the cleanup lock was not
            // taken. DisconnectedChanged sets _disconnected from this event, which in turn stops
            // CompleteGobexWrite from starting another cleanup.
            App.ResolveEventAggregator?.GetEvent<DisconnectedEvent>().Publish(new DisconnectedEventArgs { ApplicationLevel = false});
        }
    }

    /// <summary>
    /// The do disconnect.
    /// </summary>
    /// <param name="aMessage">The message.</param>
    private void DoDisconnect(string? aMessage)
    {
        // The CAN status error message is ignored; the connection is simply cleaned up.
        CleanupConnection();
    }

    /// <summary>
    /// The gobex access worker completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    /// <returns>bool.</returns>
    private bool GobexAccessWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
    {
        var success = false;
        try
        {
            // The choice follows the cached SDO session: with a CAN session the CAN checks apply,
            // otherwise Bluetooth and remote both use the args-only check.
            if (_sdoSession != null)
            {
                success = OnGobexAccessOverCanWorkerCompleted(sender, e);
            }
            else if (_btAccess != null)
            {
                success = OnGobexAccessOverBthWorkerCompleted(e);
            }
            else if (_remoteAccess != null)
            {
                success = OnGobexAccessOverBthWorkerCompleted(e); // it will be whatever it got passed direct. There is no need for the Sdo object
            }
            // OnGobexCompleted is raised on every call that does not throw, with false when no
            // transport is set.
            OnGobexCompleted?.Invoke(success);
        }
        catch(Exception ex)
        {
            EconLogger.Log.Error(ex, "Exception in Gobex access worker completed!");
        }

        // The trace is written for every failed access, reads included.
        if (!success)
        {
            EconLogger.Log.Trace("EGobex Write NOT successfull");
        }
        
        return success;
    }

    /// <summary>
    /// The on gobex access over BTH worker completed.
    /// </summary>
    /// <param name="args">The args.</param>
    /// <returns>bool.</returns>
    private bool OnGobexAccessOverBthWorkerCompleted(RunWorkerCompletedEventArgs args)
    {
        // Success means the args carry no error and are not cancelled; either one yields false.
        if (args.Error != null)
        {
            EconLogger.Log.Error(args.Error, "Exception in background Gobex worker!");
            return false;
        }
        
        if (args.Cancelled)
        {
            if (args.Error != null)
            {
                EconLogger.Log.Error(args.Error, FormattableString.Invariant(
                                         $"Operation did not complete! Error: {args.Error?.Message}"));
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// The on gobex access over can worker completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The args.</param>
    /// <returns>bool.</returns>
    private bool OnGobexAccessOverCanWorkerCompleted(object? sender, RunWorkerCompletedEventArgs args)
    {
        // Only results sent by a BackgroundGobexWorker are examined, and any other sender passes.
        if (sender is BackgroundGobexWorker worker)
        {
            var gobex = worker.Executor;
            if (args.Error != null)
            {
                // SDO errors are logged as warnings with the port stack's text for the result
                // code; any other error is logged as an error.
                if (args.Error is JalvetiaSdoIoException exception)
                {
                    var result = PortStack.GetPortSdoErrorText(exception.Result);
                    EconLogger.Log.Warn(FormattableString.Invariant(
                                            $"JalvetiaSdoIoException. Gobex write failed! Port Stack result: {result}"));
                }
                else
                {
                    EconLogger.Log.Error(args.Error, "Exception in background Gobex worker!");
                }

                return false;
            }
            // A worker whose executor could not ping the device counts as failed.
            if (!gobex.PingOk)
            {
                EconLogger.Log.Trace("Gobex write: could not ping the target device!");
                return false;
            }
            // An entry status equal to any of the four listed values also counts as failure.
            if (gobex.EntryStatus != null
                && (gobex.EntryStatus == GobexStatus.Failed
                || gobex.EntryStatus == GobexStatus.Ok
                || gobex.EntryStatus == GobexStatus.Data
                || gobex.EntryStatus == GobexStatus.Abort))
            {
                EconLogger.Log.Warn("Gobex write: the target was still in entry status BUSY or DATA-IO!");
                return false;
            }
            if (args.Cancelled)
            {
                var errorMessage = "";
                if (gobex.ErrorInfo != null)
                {
                    // The log text combines the error info in base 10 with Status, falling back to
                    // EntryStatus when Status is null.
                    errorMessage += FormattableString.Invariant($"ErrorInfo: {Convert.ToString((long)gobex.ErrorInfo, 10)}");
                }

                var status = gobex.EntryStatus;
                if (gobex.Status != null)
                {
                    status = gobex.Status;
                }

                if(status != null)
                {
                    errorMessage += FormattableString.Invariant($" Status: {status}");
                }

                EconLogger.Log.Error(FormattableString.Invariant(
                                         $"Gobex write: operation did not complete! Error status: {errorMessage}"));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The read gobex string.
    /// </summary>
    /// <param name="guid">The guid.</param>
    /// <returns>string.</returns>
    public string? ReadGobexString(uint guid)
    {
        string? str = null;

        using var lockLease = AcquireGobexLock(nameof(ReadGobexString));
        if (lockLease == null)
            return null;

        try
        {            
            // CAN reads a string directly. Bluetooth reads binary and decodes it, and is used only
            // while IsConnectedTo reports a connection.
            if (_sdoSession != null && _canAccess != null)
            {                
                str = _canAccess.DoReadGobexString(guid);
            }
            else if (_btAccess != null && _btAccess.IsConnectedTo())
            {
                str = BytesToStringConverted(_btAccess.DoReadGobexBinary(guid, null));
            }
            else if (_remoteAccess != null)
            {
                str = _remoteAccess.ReadGobexString(guid);
            }
        }
        catch (Exception e)
        {
            EconLogger.Log.Error(e);
        }

        // Trailing NUL characters are stripped, so "ABC" followed by two NULs becomes "ABC". The
        // result is null when the lock timed out, no transport answered, or a read threw.
        return str?.TrimEnd('\0');
    }

    /// <summary>
    /// The read gobex string async.
    /// </summary>
    /// <param name="guid">The guid.</param>
    /// <returns>Task&lt;System.String?&gt;.</returns>
    public Task<string?> ReadGobexStringAsync(uint guid)
    {
        // Runs on a dedicated LongRunning task. The Guid travels as the boxed task state and is
        // unboxed back to uint.
        var task = new Task<string?>((theGuid) => ReadGobexString((uint)theGuid!), guid, TaskCreationOptions.LongRunning);                
        task.Start();
        return task;
    }

    /// <summary>
    /// The bytes to string converted.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    /// <returns>string.</returns>
    private static string BytesToStringConverted(byte[] bytes)
    {
        var str = string.Empty;
        // Null or empty input gives an empty string.
        if (bytes == null || bytes.Length <= 0)
            return str;
        using (var memoryStream = new MemoryStream(bytes))
        {
            // StreamReader decodes as UTF-8 unless the bytes start with a byte order mark naming
            // another encoding.
            using (var streamReader = new StreamReader(memoryStream))
            {
                str = streamReader.ReadToEnd();
            }
        }
        return str;
    }
    /// <summary>
    /// The read file async.
    /// </summary>
    /// <param name="listPath">The list path.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>Task&lt;System.Byte[]&gt;.</returns>
    public Task<byte[]> ReadFileAsync(string listPath, EventHandler<int>? progress = null, bool useCaching = false)
    {
        if (_sdoSession != null && _canAccess != null)
        {
            // The lease is not disposed on return; the continuation below releases it when the
            // file task ends. A lock timeout falls through to the exception at the end of the
            // method.
            var lockLease = AcquireGobexLock(nameof(ReadFileAsync));
            if (lockLease == null)
            {
                // Continue flow without this Task
            }
            else
            {
                try
                {
                    // The error and progress handlers are attached only for this transfer and
                    // removed in the continuation.
                    _canAccess.ErrorMessage += FileReadAccessErrorHandler;
                    _canAccess.TransferProgress += progress;
                    var task = _canAccess.DoReadFile(listPath, useCaching);
                    task.ContinueWith(task =>
                            {
                                try
                                {
                                    // If CleanupConnection cleared _canAccess while the file was
                                    // being read, the handlers are not detached.
                                    if (_canAccess != null)
                                    {
                                        _canAccess.TransferProgress -= progress;
                                        _canAccess.ErrorMessage -= FileReadAccessErrorHandler;
                                    }
                                }
                                catch (Exception e)
                                {
                                    EconLogger.Log.Error(e);
                                }
                                finally
                                {
                                    lockLease.Dispose();
                                }
                            }, TaskScheduler.Default);
                    // The caller gets the read task itself, not the continuation, so handler
                    // removal and lock release may finish after the caller resumes.
                    return task;
                }
                catch (Exception e)
                {
                    lockLease.Dispose();
                    EconLogger.Log.Error(e);
                }
            }
        }
        else if (_btAccess != null && _btAccess.IsConnectedTo())
        {
            // Adapts the int progress handler to the Bluetooth ProgressChangedEventHandler by
            // passing on the percentage.
            try { return ReadBthFileAsync(listPath, (_, args) => progress?.Invoke(_, args.ProgressPercentage), useCaching); }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
        }
        else if (_remoteAccess != null)
        {
            // For remote, the lease covers only starting the read.
            using (var lockLease = AcquireGobexLock(nameof(ReadFileAsync)))
            {
                if (lockLease != null)
                {
                    return _remoteAccess.ReadFileAsync(listPath, progress, useCaching);
                }
            }
        }

        // Reached with no usable transport, on a CAN lock timeout, or after a logged start
        // exception.
        throw new Exception("There's no communication interface open!");
    }

    /// <summary>
    /// The file read access error handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="errorMessage">The error message.</param>
    private void FileReadAccessErrorHandler(object? sender, string errorMessage)
    {
        // Messages without a sender are ignored.
        if (sender != null)
            EconLogger.Log.Error(errorMessage);
    }

    /// <summary>
    /// The read BTH file async.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>Task&lt;System.Byte[]&gt;.</returns>
    private Task<byte[]> ReadBthFileAsync(string path,ProgressChangedEventHandler? progress, bool useCaching)
    {
        // This token source is local to the read, so CancelFileTransfer, which cancels
        // _cancelTokenSrc, does not reach it. Only the 20-minute timeout below cancels it.
        var cancelTokenSource = new CancellationTokenSource();
        return Task.Run(() =>
        {
            // The empty array is the result for lock timeout, missing transport, cancellation, or
            // a result that is not a MemoryStream.
            byte[]? result = Array.Empty<byte>();
            using var lockLease = AcquireGobexLock(nameof(ReadBthFileAsync));
            if (lockLease == null)
            {
                return result;
            }
            try
            {
                EconLogger.Log.Trace(FormattableString.Invariant(
                                         $"Start Reading File {path} on thread: {Thread.CurrentThread.ManagedThreadId}"));
                if (_btAccess == null)
                {
                    return result;
                }

                var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _btAccess.StartReadFile(path, progress, (_, args) =>
                {
                    try
                    {
                        // A null, cancelled or empty result leaves the empty array in place; the
                        // finally still signals the waiter.
                        if ((args == null) || args.Cancelled || args.Result is null)
                        {
                            EconLogger.Log.Trace(FormattableString.Invariant($"Can not read file: {path}"));
                            return;
                        }
                        var resultStream = args.Result as MemoryStream;
                        if (resultStream is not null)
                        {
                            result = resultStream.ToArray();
                        }
                    }
                    finally
                    {
                        completion.TrySetResult(true);
                    }
                }, cancelTokenSource.Token, useCaching);

                // Waits up to 20 minutes with the lock held. On timeout the transfer's token is
                // cancelled, and the result as set so far is returned.
                if (!completion.Task.Wait(DefaultFileOperationTimeoutMs))
                {
                    EconLogger.Log.Error(FormattableString.Invariant(
                                             $"Bluetooth file read timed out. Path={path}, Timeout={DefaultFileOperationTimeoutMs}ms"));
                    cancelTokenSource.Cancel();
                }
            }
            finally
            {
                cancelTokenSource.Dispose();
            }

            return result;
        }, cancelTokenSource.Token);
    }


    /// <summary>
    /// Deletes over the first available transport while holding the lock. It returns false on lock
    /// timeout, with no transport, or on an exception.
    /// </summary>
    public Task<bool> DeleteFileAsync(string listPath)
    {
        return Task.Run(async () =>
        {
            var ret = false;
            using var lockLease = AcquireGobexLock(nameof(DeleteFileAsync));
            if (lockLease == null)
            {
                return false;
            }
            try
            {
                if (_sdoSession != null && _canAccess != null)
                {
                    ret = _canAccess.DeleteFile(listPath);
                }
                else if (_btAccess != null)
                {
                    ret = _btAccess.DeleteFile(listPath);
                }
                else if (_remoteAccess != null)
                {
                    ret = await _remoteAccess.DeleteFileAsync(listPath).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }

            return ret;
        });
    }
        
    /// <summary>
    /// The write file async.
    /// </summary>
    /// <param name="listPath">The list path.</param>
    /// <param name="xfwListData">The xfw list data.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>Task&lt;bool&gt;.</returns>
    public Task<bool> WriteFileAsync(string listPath, byte[] xfwListData, EventHandler<int>? progress = null)
    {
        // CAN requires an SDO session. The lock is taken inside the started task, not here.
        if (_sdoSession != null && _canAccess != null)
        {
            try
            {
                return  StartWriteCanFileAsync(listPath, xfwListData, progress);
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
        }
        else if (_btAccess != null)
        {
            try
            {
                // The data is wrapped in a MemoryStream, and the int progress handler is adapted
                // to the Bluetooth progress event.
                return StartWriteBtFileAsync(new MemoryStream(xfwListData), listPath, (_, args) => progress?.Invoke(_, args.ProgressPercentage));
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
        }
        else if (_remoteAccess != null)
        {
            using (var lockLease = AcquireGobexLock(nameof(WriteFileAsync)))
            {
                if (lockLease != null)
                {
                    return _remoteAccess.WriteFileAsync(listPath, xfwListData, progress);
                }
            }
        }
        // Reached with no transport, on a remote lock timeout, or after a logged start exception.
        throw new Exception("There's no available communication interface!");
    }

    /// <summary>
    /// The do cancel file transfer.
    /// </summary>
    public void CancelFileTransfer()
    {
        if (_sdoSession != null && _canAccess != null)
        {

            try
            {
                // Over CAN the transfer on the logical master device is cancelled, and the method
                // returns.
                _canAccess.DoCancelFileTransfer(_canAccess.LogicalMasterDev);
                return;
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
        }
        else if (_btAccess != null)
        {
            try
            {
                // Cancels the token of the current Bluetooth write, if any. The finally disposes
                // that source whether or not Cancel succeeded.
                _cancelTokenSrc?.Cancel();
                return;
            }
            catch (AggregateException ex1)
            {
                EconLogger.Log.Error(ex1);
            } 
            catch (ObjectDisposedException ex2)
            {
                EconLogger.Log.Error(ex2);
            }
            finally
            {
                _cancelTokenSrc?.Dispose();
            }

        }

        // Reached when no CAN or Bluetooth access is set, including a remote-only connection, or
        // after a logged cancellation exception.
        throw new Exception("There's no available communication interface!");
    }
        
    /// <summary>
    /// The start write CAN file async.
    /// </summary>
    /// <param name="listPath">The list path.</param>
    /// <param name="xfwListData">The xfw list data.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>Task&lt;System.Boolean&gt;.</returns>
    private Task<bool> StartWriteCanFileAsync(string listPath, byte[] xfwListData, EventHandler<int>? progress)
    {
        // Progress is attached only while DoWriteFile runs, and the finally detaches it even if
        // the write throws.
        return Task.Run(() =>
        {
            using var lockLease = AcquireGobexLock(nameof(StartWriteCanFileAsync));
            if (lockLease == null)
            {
                return false;
            }
            try
            {
                _canAccess!.TransferProgress += progress;
                return _canAccess.DoWriteFile(listPath, xfwListData, _canAccess.LogicalMasterDev);
            }
            finally
            {
                _canAccess!.TransferProgress -= progress;
            }
        });
    }
            
    /// <summary>
    /// The remove directory.
    /// </summary>
    /// <param name="directory">The directory.</param>
    /// <returns>Task&lt;System.Boolean&gt;.</returns>
    public Task<bool> RemoveDirectory(string directory)
    {
        // There is no exception handling here, so a transport exception faults the returned task.
        // CAN is used whenever its access object exists, without the SDO session check.
        return Task.Run(async () =>
        {
            var ret = false;
            using var lockLease = AcquireGobexLock(nameof(RemoveDirectory));
            if (lockLease == null)
            {
                return false;
            }
            if (_canAccess != null)
            {
                ret = _canAccess.RemoveDirectory(directory);
            }
            else if (_btAccess != null)
            {
                ret = _btAccess.RemoveDirectory(directory);
            }
            else if (_remoteAccess != null)
            {
                ret = await _remoteAccess.RemoveDirectory(directory).ConfigureAwait(false);
            }

            return ret;
        });
    }

    /// <summary>
    /// The start write BTH file async.
    /// </summary>
    /// <param name="dataStream">The data stream.</param>
    /// <param name="path">The path.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>Task&lt;bool&gt;.</returns>
    private Task<bool> StartWriteBtFileAsync(Stream dataStream, string path,
        ProgressChangedEventHandler? progress)
    {
        // Published in the shared field so CancelFileTransfer can cancel this write. The local
        // copy makes the finally below act on this write's source even if a newer write replaces
        // the field.
        _cancelTokenSrc = new CancellationTokenSource();
        var cancelTokenSource = _cancelTokenSrc;
        return Task.Run(() =>
        {
            bool ret = false;
            using var lockLease = AcquireGobexLock(nameof(StartWriteBtFileAsync));
            if (lockLease == null)
            {
                return false;
            }
            try
            {
                var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _btAccess!.StartWriteFile(dataStream, path, progress, (_, args) =>
                {
                    // Success means the callback got args that are not cancelled; Error is not
                    // examined.
                    ret = args != null && !args.Cancelled;
                    completion.TrySetResult(true);
                }, cancelTokenSource.Token);

                // Waits up to 20 minutes with the lock held, then cancels the transfer and reports
                // false.
                if (!completion.Task.Wait(DefaultFileOperationTimeoutMs))
                {
                    EconLogger.Log.Error(FormattableString.Invariant(
                                             $"Bluetooth file write timed out. Path={path}, Timeout={DefaultFileOperationTimeoutMs}ms"));
                    cancelTokenSource.Cancel();
                    ret = false;
                }
            }
            finally
            {
                cancelTokenSource.Dispose();
                // Clears the shared field only when it still points at this write's source.
                if (ReferenceEquals(_cancelTokenSrc, cancelTokenSource))
                {
                    _cancelTokenSrc = null;
                }
            }

            return ret;
        }, cancelTokenSource.Token);
    }

    /// <summary>
    /// The is directory existing.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>Task&lt;System.Boolean&gt;.</returns>
    public Task<bool> IsDirectoryExisting(string filePath)
    {
        return Task.Run(async () =>
        {
            var doesExist = false;
            using var lockLease = AcquireGobexLock(nameof(IsDirectoryExisting));
            if (lockLease == null)
            {
                return false;
            }
            try
            {
                // Bluetooth is used only while connected. False covers lock timeout, no transport,
                // a missing directory and an exception.
                if (_sdoSession != null && _canAccess != null)
                {
                    doesExist = _canAccess.DoDirectoryExist(filePath, _canAccess.LogicalMasterDev);
                }
                else if (_btAccess != null && _btAccess.IsConnectedTo())
                {
                    doesExist = _btAccess.DoDirectoryExist(filePath);
                }
                else if (_remoteAccess != null) {
                    doesExist = await _remoteAccess.IsDirectoryExisting(filePath).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }

            return doesExist;
        });
    }

    /// <summary>
    /// The is file existing.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>Task&lt;System.Boolean&gt;.</returns>
    public Task<bool> IsFileExisting(string filePath)
    {
        return Task.Run(async () =>
        {
            var doesExist = false;
            using var lockLease = AcquireGobexLock(nameof(IsFileExisting));
            if (lockLease == null)
            {
                return false;
            }
            try
            {
                // CAN checks on the logical master device. The result is logged at debug level
                // whatever the outcome.
                if (_sdoSession != null && _canAccess != null)
                {
                    doesExist = _canAccess.DoFileExist(filePath, _canAccess.LogicalMasterDev);
                }
                else if (_btAccess != null && _btAccess.IsConnectedTo())
                {
                    doesExist = _btAccess.DoDirectoryExist(filePath);
                }
                else if(_remoteAccess != null) {
                    doesExist = await _remoteAccess.IsFileExisting(filePath).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }

            EconLogger.Log.Debug(FormattableString.Invariant($"File: {filePath} IsFileExisting: {doesExist}"));
            return doesExist;
        });
    }

    /// <summary>
    /// The get activ error.
    /// </summary>
    /// <returns>Task&lt;System.Byte[]&gt;.</returns>
    public Task<byte[]> GetActivError()
    {
        // Reads the binary block at ActivErrorGuid through ReadByteArrayFromSystemAsync.
        return ReadByteArrayFromSystemAsync(ActivErrorGuid);
    }

    /// <summary>
    /// The read byte array from system async.
    /// </summary>
    /// <param name="guid">The guid.</param>
    /// <returns>Task&lt;System.Byte[]&gt;.</returns>
    public Task<byte[]> ReadByteArrayFromSystemAsync(uint guid)
    {
        // Runs the synchronous read on a pool thread, so its exceptions fault the task.
        return Task.Run(() => ReadByteArrayFromSystem(guid));
    }

    /// <summary>
    /// The read byte array from system.
    /// </summary>
    /// <param name="guid">The guid.</param>
    /// <returns>byte[].</returns>
    public byte[] ReadByteArrayFromSystem(uint guid)
    {
        // Returns an empty array when the lock times out or no usable transport exists. Exceptions
        // are not caught.
        var ret = Array.Empty<byte>();
        using var lockLease = AcquireGobexLock(nameof(ReadByteArrayFromSystem));
        if (lockLease == null)
        {
            return ret;
        }
        if (_canAccess != null && _sdoSession != null)
        {
            ret = _canAccess.DoReadGobexBinary(guid, null);
        }
        else if (_btAccess != null && _btAccess.IsConnectedTo())
        {
            ret = _btAccess.DoReadGobexBinary(guid, null);
        }
        else if (_remoteAccess != null)
        {
            ret = _remoteAccess.ReadByteArrayFromSystem(guid);
        }

        return ret;
    }

    /// <summary>
    /// The write byte array to system.
    /// </summary>
    /// <param name="guid">The guid.</param>
    /// <param name="data">The data.</param>
    /// <returns>Task&lt;bool&gt;.</returns>
    public Task<bool> WriteByteArrayToSystem(uint guid, byte[] data)
    {
        return Task.Run(async () =>
        {
            var ret = false;
            using var lockLease = AcquireGobexLock(nameof(WriteByteArrayToSystem));
            if (lockLease == null)
            {
                return false;
            }
            // Uses the same transport choice as ReadByteArrayFromSystem. It gives false for lock
            // timeout or no transport, and exceptions fault the task.
            if (_canAccess != null && _sdoSession != null)
            {
                ret = _canAccess.DoWriteGobexBinary(guid, data, null);
            }
            else if (_btAccess != null && _btAccess.IsConnectedTo())
            {
                ret = _btAccess.DoWriteGobexBinary(guid, data, null);
            }
            else if (_remoteAccess != null)
            {
                ret = await _remoteAccess!.WriteByteArrayToSystem(guid, data).ConfigureAwait(false);
            }

            return ret;
        });
    }

    /// <summary>
    /// The make directory.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>Task&lt;System.Boolean&gt;.</returns>
    public Task<bool> MakeDirectory(string filePath)
    {
        return Task.Run(async () =>
        {
            var dirCreate = false;
            using var lockLease = AcquireGobexLock(nameof(MakeDirectory));
            if (lockLease == null)
            {
                return false;
            }
            try
            {
                if (_sdoSession != null && _canAccess != null)
                {
                    // Creates the directory while holding the lock. Bluetooth is used here without
                    // a connection check, and any exception leaves the result false.
                    dirCreate = _canAccess.DoMakeDirectory(filePath, _canAccess.LogicalMasterDev);
                }
                else if (_btAccess != null)
                {
                    dirCreate = _btAccess.DoMakeDirectory(filePath);
                }
                else if(_remoteAccess != null) {
                    dirCreate = await _remoteAccess.MakeDirectory(filePath).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }

            return dirCreate;
        });
    }

    /// <summary>
    /// The dispose.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The dispose.
    /// </summary>
    /// <param name="disposing">The disposing.</param>
    private void Dispose(bool disposing)
    {
        // The flag is set first, so repeated Dispose calls do nothing.
        if (!_disposed)
        {
            _disposed = true;
            
            // CleanupConnection normally disposes and clears all transports already. The block
            // below then finds them null and acts only if cleanup left one in place, as when it
            // could not take the cleanup lock.
            CleanupConnection();

            if (disposing)
            {
                _btAccess?.Dispose();
                _btAccess = null;

                _canAccess?.Dispose();
                _canAccess = null;

                _remoteAccess?.Dispose();
                _remoteAccess = null;
            }

            // Removes every subscriber from OnGobexCompleted, so the handler keeps no references
            // to them.
            if (OnGobexCompleted != null)
            {
                foreach (var obj in OnGobexCompleted.GetInvocationList())
                {
                    OnGobexCompleted -= (GobexCompletedEvent)obj;
                }
            }

            // Clears the static instance so the next GetInstance call builds a fresh handler.
            _gobexHandler = null;
        }
    }

    /// <summary>
    /// The set monitor value pdos.
    /// </summary>
    /// <param name="pdos">The pdos.</param>
    /// <returns>Task.</returns>
    public Task SetMonitorValuePdos(uint[] pdos)
    {
        // The work item signals this event when it finishes, and the returned task blocks a pool
        // thread until then.
        var synchronisation = new AutoResetEvent(false);

        ThreadPool.QueueUserWorkItem(syncObject =>
        {
            var eventSync = syncObject as AutoResetEvent;
            try
            {
                using var lockLease = AcquireGobexLock(nameof(SetMonitorValuePdos));
                if (lockLease == null)
                {
                    return;
                }
                // Only CAN or a connected Bluetooth access is used. With a remote client or no
                // transport, nothing is sent.
                if (_canAccess != null)
                {
                    _canAccess.SetMonitorValuePdos(pdos);
                }
                else if (_btAccess != null && _btAccess.IsConnectedTo())
                {
                    _btAccess.SetMonitorValuePdos(pdos);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
            finally
            {
                // Set in the finally so the returned task completes even on lock timeout or
                // exception.
                eventSync?.Set();
            }
        }, synchronisation);

        return Task.Run(() => synchronisation.WaitOne());
    }

    /// <summary>
    /// The get monitor values.
    /// </summary>
    /// <param name="monitors">The monitors.</param>
    /// <returns>Task&lt;bool&gt;.</returns>
    public Task<bool> GetMonitorValues(List<KeyValueObject> monitors)
    {
        // The work item writes ret, and the returned task reads it after the event is set.
        bool ret = false;
        var synchronisation = new AutoResetEvent(false);

        // The async lambda runs as a fire-and-forget callback. Its finally, which sets the event,
        // runs only after the remote await has finished.
        ThreadPool.QueueUserWorkItem(async syncObject =>
        {
            var eventSync = syncObject as AutoResetEvent;
            try
            {
                // Waits only 50 ms for the lock; on timeout the result is false.
                using var lockLease = TryAcquireGobexLock(50, nameof(GetMonitorValues));
                if (lockLease == null)
                {
                    return;
                }
                // The bulk size comes from the connDlg.MaxBulkSize setting and falls back to
                // DefaultBulkSize (32).
                ConfUtils.LoadIntegerSetting("connDlg.MaxBulkSize", out var maxBulkSize, DefaultBulkSize);
                if (_canAccess != null)
                {
                    _canAccess.GetMonitorValues(monitors, maxBulkSize);
                    // For CAN and Bluetooth, true means only that the call returned without
                    // throwing; the values are written into the monitors list.
                    ret = true;
                }
                else if (_btAccess != null)
                {
                    _btAccess.GetMonitorValues(monitors, maxBulkSize);
                    ret = true;
                }
                else if (_remoteAccess != null)
                {
                    var result = await _remoteAccess.GetMonitorValues(monitors).ConfigureAwait(false);
                    ret = result;
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
            finally
            {
                eventSync?.Set();
            }
        }, synchronisation);

        return Task.Run(() =>
        {
            synchronisation.WaitOne();
            return ret;
        });
    }

    /// <summary>
    /// The get monitor value.
    /// </summary>
    /// <param name="monitorGuid">The monitor guid.</param>
    /// <param name="value">The value.</param>
    /// <returns>Task&lt;bool&gt;.</returns>
    public Task<bool> GetMonitorValue(uint monitorGuid, byte[] value)
    {
        uint timeVal;
        bool ret = false;
        var synchronisation = new AutoResetEvent(false);

        ThreadPool.QueueUserWorkItem(syncObject =>
        {
            var eventSync = syncObject as AutoResetEvent;
            try
            {
                using var lockLease = TryAcquireGobexLock(50, nameof(GetMonitorValue));
                if (lockLease == null)
                {
                    return;
                }
                if (_canAccess != null)
                {
                    // The timestamp from CAN and Bluetooth is discarded. ret is true whenever the
                    // transport call returned without throwing.
                    _canAccess.GetMonitorValue(monitorGuid, value, out timeVal);
                    ret = true;
                }
                else if (_btAccess != null)
                {
                    _btAccess.GetMonitorValue(monitorGuid, value, out timeVal);
                    ret = true;
                }
                else if (_remoteAccess != null)
                {
                    _remoteAccess.GetMonitorValue(monitorGuid, value);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
            finally
            {
                eventSync?.Set();
            }
        }, synchronisation);

        return Task.Run(() =>
        {
            synchronisation.WaitOne();
            return ret;
        });
    }

    /// <summary>
    /// The get monitor object entries.
    /// </summary>
    /// <param name="notStaticMonitors">The not static monitors.</param>
    /// <returns>Task&lt;List&lt;KeyValueObject&gt;&gt;.</returns>
    public Task<List<KeyValueObject>> GetMonitorObjectEntries(List<BaseMonitorValue> notStaticMonitors)
    {
        // Filled by the work item. The returned task reads this variable after the event, so a
        // replacement list made in the catch below is what the caller gets.
        List<KeyValueObject> data = new();
        var synchronisation = new AutoResetEvent(false);

        ThreadPool.QueueUserWorkItem(syncObject =>
        {
            var eventSync = syncObject as AutoResetEvent;
            try
            {
                using var lockLease = TryAcquireGobexLock(50, nameof(GetMonitorObjectEntries));
                if (lockLease == null)
                {
                    return;
                }
                if (_canAccess != null)
                {
                    try
                    {
                        foreach (var baseMonitorValue in notStaticMonitors)
                        {
                            // Each monitor gets a buffer of its dataSize bytes, filled by the CAN
                            // object read.
                            var value = new byte[baseMonitorValue.dataSize];
                            _canAccess.GetObjectEntry(baseMonitorValue, value, out _);
                            data.Add(new KeyValueObject
                                     {
                                         Key = baseMonitorValue.Guid,
                                         Value = value
                                     });
                        }
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        // One failing entry discards all entries read so far, and the caller
                        // receives an empty list.
                        data = new List<KeyValueObject>();
                    }
                }
                else if (_btAccess != null)
                {
                    // Bluetooth gets zero-filled buffers for each monitor first, which one
                    // GetObjectEntries call then fills.
                    foreach (var baseMonitorValue in notStaticMonitors)
                    {
                        data.Add(new KeyValueObject
                                 {
                                     Key = baseMonitorValue.Guid,
                                     Value = new byte[baseMonitorValue.dataSize]
                                 });
                    }
                    _btAccess.GetObjectEntries(notStaticMonitors, data);
               }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
            finally
            {
                eventSync?.Set();
            }
        }, synchronisation);

        return Task.Run(() =>
        {
            synchronisation.WaitOne();
            return data;
        });
    }

    /// <summary>
    /// The get monitor object entry.
    /// </summary>
    /// <param name="baseMonitor">The base monitor.</param>
    /// <param name="data">The data.</param>
    /// <returns>Task&lt;int&gt;.</returns>
    public Task<int> GetMonitorObjectEntry(BaseMonitorValue baseMonitor, byte[] data)
    {
        uint size = 0;
        // Stays 0 when the lock is not obtained within 50 ms or when no CAN or Bluetooth access is
        // set.
        int ret = 0;
        var synchronisation = new AutoResetEvent(false);

        ThreadPool.QueueUserWorkItem(syncObject =>
        {
            var eventSync = syncObject as AutoResetEvent;
            try
            {
                using var lockLease = TryAcquireGobexLock(50, nameof(GetMonitorObjectEntry));
                if (lockLease == null)
                {
                    return;
                }
                if (_canAccess != null)
                {
                    try
                    {
                        // Returns the CAN status of the read into data; an exception gives -1.
                        ret = _canAccess.GetObjectEntry(baseMonitor, data, out size);
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        ret = -1;
                    }
                }
                else if (_btAccess != null)
                {
                    // A Bluetooth exception is caught by the outer handler and leaves ret at 0.
                    ret = _btAccess.GetObjectEntry(baseMonitor, data, out size);
                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }
            finally
            {
                eventSync?.Set();
            }
        }, synchronisation);

        return Task.Run(() =>
        {
            synchronisation.WaitOne();
            return ret;
        });
    }
    /// <summary>
    /// The open rt pdo connection.
    /// </summary>
    /// <param name="pdoId">The pdo id.</param>
    /// <param name="cobId">The cob id.</param>
    /// <param name="mapCount">The map count.</param>
    /// <param name="mappingSets">The mapping sets.</param>
    /// <returns>int.</returns>
    public int OpenRtPdoConnection(int pdoId, uint cobId, int mapCount, uint[] mappingSets)
    {
        // CAN only. The result is 0 for a lock timeout or another transport, -1 when the CAN call
        // throws, and otherwise the CAN result.
        int ret = 0;
        using var lockLease = AcquireGobexLock(nameof(OpenRtPdoConnection));
        if (lockLease == null)
        {
            return ret;
        }
        if (_canAccess != null)
        {
            try
            {
                ret = _canAccess.OpenRtPdoConnection(pdoId, cobId, mapCount, mappingSets);
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                ret = -1;
            }
        }

        return ret;
    }

    /// <summary>
    /// The close rt pdo connection.
    /// </summary>
    /// <param name="pdoNumber">The pdo number.</param>
    /// <returns>int.</returns>
    public int CloseRtPdoConnection(int pdoNumber)
    {
        // CAN only. The result is 0 for a lock timeout or another transport, -1 when the CAN call
        // throws, and otherwise the CAN result.
        int ret = 0;
        using var lockLease = AcquireGobexLock(nameof(CloseRtPdoConnection));
        if (lockLease == null)
        {
            return ret;
        }
        if (_canAccess != null)
        {
            try
            {
                ret = _canAccess.CloseRtPdoConnection(pdoNumber);
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                ret = -1;
            }
        }

        return ret;
    }

    /// <summary>
    /// Completion of a write made for the user authentication; true when written.
    /// </summary>
    public event EventHandler<bool>? OnWriteParamCompleted;

    public BaseParameter ReadParameterValue(BaseParameter aParam)
    {
        // DoReadGobexValue returns null on lock timeout, read failure or no connection. The
        // null-forgiving operator passes that null on to the caller unchanged.
        return DoReadGobexValue(aParam)!;
    }

    public void WriteParameterValue(BaseParameter aParam)
    {
        // The result of each write is forwarded to OnWriteParamCompleted. Only the bool is passed,
        // not the parameter it belongs to.
        DoWriteGobexValue(aParam, (sender, success) => OnWriteParamCompleted?.Invoke(this, success));
    }

    public bool IsAlive()
    {
        // A CAN access or remote client counts as alive as soon as its object is held; Bluetooth
        // also requires IsConnectedTo.
        return _canAccess != null || (_btAccess != null && _btAccess.IsConnectedTo()) || _remoteAccess != null;
    }
}
