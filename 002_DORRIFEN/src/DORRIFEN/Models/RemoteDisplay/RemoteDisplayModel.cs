/*
 * Drives a native remote display simulator for a connected device. The constructor picks a
 * portrait or landscape layout and the matching RemoteDisplayImport from the device type.
 * InitializeDisplaySimulatorAsync binds the native library to a window, and
 * StartDisplaySimulatorCapturingAsync runs a background loop. Each pass of the loop reads a view
 * table through GobexHandler, hands it to the native library, screenshots the simulator window
 * into DisplaySimulatorContent, and refreshes the configuration when the table flags a change. A
 * configuration refresh downloads the language text file, then blocks on a ManualResetEvent until
 * the bulk-read callback sets it. A static semaphore, taken at initialization and released when
 * the loop ends, keeps to one simulator at a time across instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DORRIFEN.Logic;
using jalvetia.x1menutree.v00;
using eldezo;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Drarodex.Output;
using Jalvetia.Drarodex.Output.DrarodexApi.Gobex;
using ProtoBuf;

namespace DORRIFEN.Models.RemoteDisplay
{
    public class RemoteDisplayModel : BaseModel, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance. With an initial count of 1, a second
        /// InitializeDisplaySimulatorAsync waits until the first instance's capture loop has ended.
        /// </summary>
        private static readonly SemaphoreSlim _lifecycleGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Assigned on each constructor iteration, so it holds the matched device's GUID, or the
        /// last device's GUID if none matched, or 0 for an empty list. It is passed to the native
        /// Init.
        /// </summary>
        private readonly UInt32 _deviceTypeGuid;
        private readonly RemoteDisplayImport? _remoteDisplayImport;
        /// <summary>
        /// Created only when an import exists. UpdateConfiguration resets it and
        /// ConfigReadCompleted sets it, so it marks the end of one bulk read.
        /// </summary>
        private readonly ManualResetEvent? _configurationUpdateEvent;
        /// <summary>
        /// Zero until InitializeDisplaySimulatorAsync runs. While it is zero, the capture pass
        /// takes no screenshot and does no window check.
        /// </summary>
        private nint _DisplaySimulatorWindowHandler;
        /// <summary>
        /// Holds the previous pass's viewConfigHasChanged, so a refresh happens only on a
        /// false-to-true change.
        /// </summary>
        private bool _lastViewChangeStatus;
        /// <summary>
        /// Limits the empty-view-table warning to one per run of empty reads. It is cleared as soon
        /// as data arrives.
        /// </summary>
        private bool _emptyFrameLogged;
        private Orientation _DisplaySimulatorOrientation;
        private int _DisplaySimulatorWidth;
        private int _DisplaySimulatorHeight;
        private bool _disposed;
        private int _lifecycleGateHeldInt; // 0/1 - tracks whether the static lifecycle gate is held

        private Task? _captureTask;
        private CancellationTokenSource? _displaySimulatorCapturingStopTokenSource;
        private const int _displaySimulatorPollIntervalMs = 500; // polling interval of the capture loop
        /// <summary>
        /// Set just before the first capture pass. Screenshots are skipped until _logoHoldMs has
        /// passed from this time, so the initial logo stays visible.
        /// </summary>
        private DateTime _captureStartUtc;
        /// <summary>
        /// With a 500 ms poll, roughly the first four passes (about 0, 500, 1000 and 1500 ms) keep
        /// the logo, and capturing starts at about 2000 ms.
        /// </summary>
        private const int _logoHoldMs = 2000;

        /// <summary>
        /// Scans the devices in order and stops at the first whose type GUID falls in one of the
        /// known groups; that group sets the orientation and the import variant. If nothing
        /// matches, no import and no event are created, and InitializeDisplaySimulatorAsync later
        /// returns false.
        /// </summary>
        public RemoteDisplayModel(List<X1NetTopoDevice> netTopoDevices)
        {
            // Determine if the device requires landscape or portrait mode.
            DisplaySimulatorOrientation = Orientation.Vertical;
            foreach (X1NetTopoDevice item in netTopoDevices)
            {
                _deviceTypeGuid = item.HwVersion.DeviceTypeGuid;
                if (_deviceTypeGuid == 2147549200 || _deviceTypeGuid == 2147549194 || _deviceTypeGuid == 2147549209)
                {
                    DisplaySimulatorOrientation = Orientation.Vertical;
                    _remoteDisplayImport = new RemoteDisplayImport(RemoteDisplayImportTypeEnum.RemoteDisplayImportPrideHcAd);
                    break;
                }
                // This group and the pair further down are the horizontal ones, and only they
                // trace the detected GUID.
                if (_deviceTypeGuid == 2147549224 || _deviceTypeGuid == 2147586118)
                {
                    EconLogger.Log.Trace($"Landscape display detected. GUID: {item.HwVersion.DeviceTypeGuid}");
                    DisplaySimulatorOrientation = Orientation.Horizontal;
                    _remoteDisplayImport = new RemoteDisplayImport(RemoteDisplayImportTypeEnum.RemoteDisplayImportPrideHcs);
                    break;
                }
                if (_deviceTypeGuid == 2148716548)
                {
                    DisplaySimulatorOrientation = Orientation.Vertical;
                    _remoteDisplayImport = new RemoteDisplayImport(RemoteDisplayImportTypeEnum.RemoteDisplayImportDm);
                    break;
                }
                if (_deviceTypeGuid == 2148700200 || _deviceTypeGuid == 2148700230)
                {
                    EconLogger.Log.Trace($"Landscape display detected. GUID: {item.HwVersion.DeviceTypeGuid}");
                    DisplaySimulatorOrientation = Orientation.Horizontal;
                    _remoteDisplayImport = new RemoteDisplayImport(RemoteDisplayImportTypeEnum.RemoteDisplayImportHcs);
                    break;
                }
            }

            // The event exists only alongside an import. UpdateConfiguration dereferences it
            // without a null check, so it relies on an import having been found.
            if (_remoteDisplayImport != null)
            {
                _configurationUpdateEvent = new ManualResetEvent(false);
            }
            else
            {
                EconLogger.Log.Error("No remote display DLL interface found!");
            }
        }

        /// <summary>
        /// Starts as the application logo from the resource assembly. Captured screenshots replace
        /// it once the hold time has passed, and it keeps its last image whenever a capture yields
        /// nothing.
        /// </summary>
        private BitmapImage _displaySimulatorContent = new BitmapImage(new Uri("pack://application:,,,/EconResource;component/Images/ApplicationLogo.png"));

        /// <summary>
        /// Local cache folder for the downloaded language text. The same path is also handed to the
        /// native library as ASCII bytes.
        /// </summary>
        string LangTextPath => EconEnvironment.EconRemoteDisplayCachePath;

        /// <summary>
        /// The setter also fixes the capture size: 240×320 for vertical and 320×240 for horizontal.
        /// Width and height have no setters of their own, so orientation is the only way to change
        /// them.
        /// </summary>
        public Orientation DisplaySimulatorOrientation
        {
            get => _DisplaySimulatorOrientation;
            set
            {
                _DisplaySimulatorOrientation = value;
                if (Orientation.Vertical == value)
                {
                    _DisplaySimulatorWidth = 240;
                    _DisplaySimulatorHeight = 320;
                }
                else
                {
                    _DisplaySimulatorWidth = 320;
                    _DisplaySimulatorHeight = 240;
                }
            }
        }

        public int DisplaySimulatorWidth
        {
            get => _DisplaySimulatorWidth;
        }

        public int DisplaySimulatorHeight
        {
            get => _DisplaySimulatorHeight;
        }

        /// <summary>
        /// Idempotent. It disposes only the configuration event and suppresses the finalizer; the
        /// capture loop is stopped through StopDisplaySimulatorCapturingAsync, and the gate is
        /// released in the loop's finally block.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _configurationUpdateEvent?.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~RemoteDisplayModel()
        {
            _configurationUpdateEvent?.Dispose();
        }

        /// <summary>
        /// Synchronous: it downloads the text file, then blocks the calling thread for up to 5 s
        /// while waiting for the bulk-read callback. Exceptions are logged and swallowed, so
        /// failures show up only in the log.
        /// </summary>
        public void RefreshConfiguration(bool forceUpdate)
        {
            try
            {
                EconLogger.Log.Trace("Start configuration update...");

                DownloadTextFile(forceUpdate);

                EconLogger.Log.Trace("Text file downloaded...");

                // False means the 5 s wait ran out. The callback can still arrive later and apply
                // its configuration to the native library.
                if (this.UpdateConfiguration() == true)
                {
                    EconLogger.Log.Trace("Configuration update finished...");
                }
                else
                {
                    EconLogger.Log.Trace("Configuration update timeout before finished!");
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Exception while configuration update!");
            }
        }

        /// <summary>
        /// Reads the device's current language, maps it to a code, and copies the device file
        /// msglang.&lt;code&gt; into the local cache folder. An existing cached copy is kept unless
        /// forceUpdate is set.
        /// </summary>
        private void DownloadTextFile(bool forceUpdate)
        {
            ELanguage lang = (ELanguage)ReadGobexEnum(Guids.FsmDiLanguage);
            string langCode = ProtoApplicationContext.GetLanguageCode(lang);

            string filePathToRead = @"\\local\internal\msglang." + langCode;
            EconLogger.Log.Trace("Download text file for language " + langCode + " from path: " + filePathToRead);

            string filePathToWrite = LangTextPath;
            if (!Directory.Exists(filePathToWrite))
            {
                Directory.CreateDirectory(filePathToWrite);
            }
            filePathToWrite = Path.Combine(filePathToWrite, "msglang." + langCode);
            EconLogger.Log.Trace("Download text file for language " + langCode + " to path: " + filePathToWrite);
            // Both operands of the non-short-circuit | are plain bools, so the result is the same
            // as with ||. The file is downloaded when it is missing or a refresh is forced.
            if (!File.Exists(filePathToWrite) | forceUpdate)
            {
                GobexHandler? gh = GobexHandler.GetInstance();
                if (gh is not null)
                {
                    EconLogger.Log.Trace("Read file async started");
                    Task<byte[]> read = gh.ReadFileAsync(filePathToRead, null, true);
                    // Blocks on the async read. Inside the capture loop this runs on the Task.Run
                    // worker thread. A read exception propagates up to RefreshConfiguration's
                    // catch.
                    byte[] response = read.GetAwaiter().GetResult();
                    EconLogger.Log.Trace("Read file async finished");

                    try
                    {
                        EconLogger.Log.Trace("Write bytes started");
                        // A failed local write is logged here. The download is then skipped, and
                        // the configuration request still goes ahead.
                        File.WriteAllBytes(filePathToWrite, response);
                        EconLogger.Log.Trace("Write bytes finished");
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex, "Exception while writing text file.");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a throwaway Int32 parameter descriptor for the GUID and reads it, passing 350 to
        /// DoReadGobexValue. It returns 0 when there is no handler, no reply, or a reply of another
        /// parameter type.
        /// </summary>
        private int ReadGobexInt(Guids guid)
        {
            Int32Parameter item = new Int32Parameter()
            {
                DataType = ParameterDataType.Int32,
                Guid = (UInt32)guid,
                Int32ParamTypeRef = new Int32ParameterType(),
            };
            var returnParam = GobexHandler.GetInstance()?.DoReadGobexValue(item, 350);
            return (returnParam as Int32Parameter)?.ActualValue ?? 0;
        }

        private int ReadGobexEnum(Guids guid)
        {
            var enumParameter = new EnumParameter
            {
                DataType = ParameterDataType.Enum,
                Guid = (UInt32)guid,
                EnumParamTypeRef = new EnumParameterType()
            };

            // Same read pattern as ReadGobexInt, but it is unwrapped as an enum.
            var returnParam = GobexHandler.GetInstance()?.DoReadGobexValue(enumParameter, 350);
            // A null reply or any non-enum reply gives 0, and DownloadTextFile maps that value to
            // a language code like any other.
            if (returnParam is not EnumParameter)
                return 0;

            return (int)((EnumParameter)returnParam).ActualValue;
        }

        private bool UpdateConfiguration()
        {
            EconLogger.Log.Trace("Get configuration from system...");

            // The reset must come before the bulk read starts, so a Set left over from an earlier
            // read cannot end this wait early.
            _configurationUpdateEvent!.Reset();
            // Each GUID here reaches DispConfig only through a matching branch in
            // ConfigReadCompleted, so adding a parameter means editing both places.
            List<uint> cfgParameters = new List<uint>()
            {
                2160722100u,
                2160591956u,
                2160591957u,
                2160984093u,
                2160722109u,
                2160591680u,
                2160591683u,
                2160722108u,
                2160722094u,
                2160722107u,
                2160722095u,
                2160722104u,
                2160722334u,
                2160722103u,
                2160722105u,
                2160722106u,
                2160722096u,
                2160722102u,
                2160723002u,
            };
            this.ReadGobexBulkValues(cfgParameters);

            // Waits up to 5000 ms for ConfigReadCompleted to set the event. If GobexHandler has no
            // instance, no callback ever fires and this returns false after the full wait.
            return _configurationUpdateEvent.WaitOne((5000));
        }

        /// <summary>
        /// Resolves each GUID to its parameter definition in the current data model and drops any
        /// that are not found. The one exception is 2160984093, which gets a fresh enum descriptor
        /// when the model lacks it. The resulting list is read in bulk, and ConfigReadCompleted
        /// receives the results.
        /// </summary>
        private void ReadGobexBulkValues(IEnumerable<uint> parameters)
        {
            var modelRoot = XpaDataContainerBase.Current()?.Modelroot;
            var parameterList = new List<BaseParameter>();
            // A null sequence is treated as empty, which leads to a bulk read of zero parameters.
            foreach (var item in parameters ?? [])
            {
                var baseParameter = modelRoot?.GetParameterRef(item) as BaseParameter;
                if (item == 2160984093u && baseParameter == null)
                {
                    baseParameter = new EnumParameter()
                    {
                        DataType = ParameterDataType.Enum,
                        Guid = 2160984093u,
                        EnumParamTypeRef = new EnumParameterType(),
                    };
                }

                if (baseParameter != null)
                {
                    parameterList.Add(baseParameter);
                }
            }

            GobexHandler.GetInstance()?.DoReadGobexBulkValuesAsync(parameterList, ProgressChanged, ConfigReadCompleted);
        }

        private void ProgressChanged(object? sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            EconLogger.Log.Trace($"Read gobex bulk values progress: {e.ProgressPercentage}%");
        }

        /// <summary>
        /// Passes the cache path to the native library, then fills a DispConfig from whichever
        /// GUIDs came back. Each value is decoded from its leading 4 bytes as an int or a float, in
        /// machine byte order. Absent keys keep DispConfig's defaults.
        /// </summary>
        private void ConfigReadCompleted(object? sender, Dictionary<uint, byte[]?> dictionary)
        {
            try
            {
                EconLogger.Log.Trace("Configuration received from the system, set text path... ");
                // The length passed is the string's char count, which equals the ASCII byte count
                // because ASCII encoding gives one byte per char.
                _remoteDisplayImport!.SetTextPath(Encoding.ASCII.GetBytes(this.LangTextPath), LangTextPath.Length);

                var config = new DispConfig();
                if (dictionary.ContainsKey(2160722100u))
                {
                    // A null or shorter-than-4-byte value throws here or in any later branch. That
                    // skips SetConfig for the whole batch, and the failure is only logged.
                    config.batteryIndicator = BitConverter.ToInt32(dictionary[2160722100u]!, 0);
                }

                if (dictionary.ContainsKey(2160591956u))
                {
                    config.brightnessDay = BitConverter.ToSingle(dictionary[2160591956u]!, 0);
                }

                if (dictionary.ContainsKey(2160591957u))
                {
                    config.brightnessNight = BitConverter.ToSingle(dictionary[2160591957u]!, 0);
                }

                if (dictionary.ContainsKey(2160984093u))
                {
                    config.currentBackground = BitConverter.ToInt32(dictionary[2160984093u]!, 0);
                }

                if (dictionary.ContainsKey(2160722109u))
                {
                    config.dayNight = BitConverter.ToInt32(dictionary[2160722109u]!, 0);
                }

                if (dictionary.ContainsKey(2160591680u))
                {
                    config.dayNightThreshold = BitConverter.ToSingle(dictionary[2160591680u]!, 0);
                }

                if (dictionary.ContainsKey(2160591683u))
                {
                    config.dimmingDelay = BitConverter.ToSingle(dictionary[2160591683u]!, 0);
                }

                if (dictionary.ContainsKey(2160722108u))
                {
                    config.footrestOperationIndication = BitConverter.ToInt32(dictionary[2160722108u]!, 0);
                }

                if (dictionary.ContainsKey(2160722094u))
                {
                    config.language = BitConverter.ToInt32(dictionary[2160722094u]!, 0);
                    ReadGobexEnum(Guids.FsmDiLanguage);
                }

                if (dictionary.ContainsKey(2160722107u))
                {
                    config.liftOperationIndication = BitConverter.ToInt32(dictionary[2160722107u]!, 0);
                }

                if (dictionary.ContainsKey(2160722095u))
                {
                    config.measurementSystem = BitConverter.ToInt32(dictionary[2160722095u]!, 0);
                }

                if (dictionary.ContainsKey(2160722104u))
                {
                    config.mileageIndicator = BitConverter.ToInt32(dictionary[2160722104u]!, 0);
                }

                if (dictionary.ContainsKey(2160722334u))
                {
                    config.screenBackground = BitConverter.ToInt32(dictionary[2160722334u]!, 0);
                }

                if (dictionary.ContainsKey(2160722103u))
                {
                    config.speedIndicator = BitConverter.ToInt32(dictionary[2160722103u]!, 0);
                }

                if (dictionary.ContainsKey(2160722105u))
                {
                    config.speedPot = BitConverter.ToInt32(dictionary[2160722105u]!, 0);
                }

                if (dictionary.ContainsKey(2160722106u))
                {
                    config.tiltAndReclineOperationIndication =
                        BitConverter.ToInt32(dictionary[2160722106u]!, 0);
                }

                if (dictionary.ContainsKey(2160722096u))
                {
                    config.timeFormat = BitConverter.ToInt32(dictionary[2160722096u]!, 0);
                }

                if (dictionary.ContainsKey(2160722102u))
                {
                    config.timeIndicator = BitConverter.ToInt32(dictionary[2160722102u]!, 0);
                }

                if (dictionary.ContainsKey(2160723002u))
                {
                    config.tripOdometer = BitConverter.ToInt32(dictionary[2160723002u]!, 0);
                }

                // Reached only if every decode above succeeded, so the native library gets either
                // the full batch or nothing from this read.
                _remoteDisplayImport!.SetConfig(config);
                EconLogger.Log.Trace("New configuration written to library... ");
            }
            catch (Exception exception)
            {
                EconLogger.Log.Error(exception, "Failed to load configuration from system!");
            }
            finally
            {
                // Set in finally, so the waiter in UpdateConfiguration wakes after success and
                // after failure alike.
                _configurationUpdateEvent?.Set();
            }
        }

        // Idempotent: releases the static lifecycle gate exactly once.
        private void ReleaseLifecycleGateIfHeld()
        {
            // Exchange reads and clears the flag atomically, so two callers cannot both see 1 and
            // release the semaphore twice.
            if (Interlocked.Exchange(ref _lifecycleGateHeldInt, 0) == 1)
            {
                _lifecycleGate.Release();
            }
        }

        /// <summary>
        /// Returns false without touching the gate when no import exists. Otherwise it waits for
        /// the static gate, marks it held, stores the window handle and calls native Init with the
        /// device GUID and the poll interval.
        /// </summary>
        public async Task<bool> InitializeDisplaySimulatorAsync(nint hwnd, nint hinstance)
        {
            if (_remoteDisplayImport == null) return false;

            // Enforce one DisplaySimulator at a time globally.
            await _lifecycleGate.WaitAsync().ConfigureAwait(true);
            // Marked after the wait succeeds, so ReleaseLifecycleGateIfHeld at the end of the
            // capture loop knows there is a count to return.
            Interlocked.Exchange(ref _lifecycleGateHeldInt, 1);

            _DisplaySimulatorWindowHandler = hwnd;

            _remoteDisplayImport.Init(hwnd, hinstance, _deviceTypeGuid, 0, 0, _displaySimulatorPollIntervalMs, _displaySimulatorPollIntervalMs);

            EconLogger.Log.Trace($"Display simulator initialized (hwnd=0x{hwnd.ToInt64():X}).");
            return true;
        }

        /// <summary>
        /// Starts the capture loop on a thread-pool task and returns that task. The task ends after
        /// cancellation is seen, having closed the native library and released the gate. Each call
        /// creates a new token source.
        /// </summary>
        public Task StartDisplaySimulatorCapturingAsync()
        {
            EconLogger.Log.Trace("Start display simulator capturing..."); 
            _displaySimulatorCapturingStopTokenSource = new CancellationTokenSource();
            CancellationToken token = _displaySimulatorCapturingStopTokenSource.Token;
            _captureTask = Task.Run(() =>
            {
                try
                {
                    int libVersion = _remoteDisplayImport!.GetViewVersion();
                    EconLogger.Log.Trace($"Remote display library Version: {libVersion}");

                    int displayControlSwVersion = this.ReadGobexInt(Guids.FsmDiBatteryService);
                    EconLogger.Log.Trace($"Connected system version: {displayControlSwVersion}");

                    // Set to true before the forced refresh, so a view table that already reports
                    // a change does not trigger a second refresh right away.
                    _lastViewChangeStatus = true;
                    // Blocks this worker thread for up to the 5 s configuration wait before the
                    // first capture pass.
                    this.RefreshConfiguration(true);

                    _captureStartUtc = DateTime.UtcNow;
                    // Cancellation is checked after each capture pass. A stop request therefore
                    // waits up to one 500 ms sleep plus one pass before the native Close.
                    while (true)
                    {
                        this.CaptureDisplaySimulator();
                        if (token.IsCancellationRequested)
                        {
                            _remoteDisplayImport.Close();
                            return;
                        }
                        Thread.Sleep(_displaySimulatorPollIntervalMs);
                    }
                }
                finally
                {
                    EconLogger.Log.Trace("Display simulator capturing stopped.");
                    // Runs on every exit from the delegate, including an exception from the native
                    // version call, so the next simulator can initialize.
                    ReleaseLifecycleGateIfHeld();
                }
            }, token);
            return _captureTask;
        }

        /// <summary>
        /// Cancels the loop and awaits it, so Close and the gate release have happened before this
        /// returns. Loop exceptions are logged rather than rethrown. The token source is then
        /// disposed and cleared, so the next Start creates a fresh one.
        /// </summary>
        public async Task StopDisplaySimulatorCapturingAsync()
        {
            EconLogger.Log.Trace("Stop display simulator capturing...");
            _displaySimulatorCapturingStopTokenSource?.Cancel();

            if (_captureTask != null)
            {
                try
                {
                    await _captureTask.ConfigureAwait(true);
                }
                catch (OperationCanceledException)
                {
                    // Expected on cancellation
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex, "Exception while stopping display simulator capturing.");
                }
                finally
                {
                    _captureTask = null;
                }
            }

            _displaySimulatorCapturingStopTokenSource?.Dispose();
            _displaySimulatorCapturingStopTokenSource = null;
        }

        /// <summary>
        /// One poll pass: read the view-table bytes, check that they parse as a ViewTable, give the
        /// raw bytes to the native library, take a screenshot after the logo hold, and refresh the
        /// configuration on a rising change flag. Every failure is logged and ends or shortens the
        /// pass; no exception escapes to the loop.
        /// </summary>
        private void CaptureDisplaySimulator()
        {
            if (_displaySimulatorCapturingStopTokenSource?.IsCancellationRequested == true)
                return;

            try
            {
                //Update View table
                var gh = GobexHandler.GetInstance();
                if (gh == null)
                {
                    EconLogger.Log.Warn("Gobex instance not available - cannot read view table.");
                    return;
                }

                byte[]? viewTableData = gh.ReadByteArrayFromSystem(2162819076u);
                // Empty or missing data ends the pass early, so the last displayed frame stays in
                // place.
                if (viewTableData == null || viewTableData.Length == 0)
                {
                    if (!_emptyFrameLogged)
                    {
                        EconLogger.Log.Warn(
                            $"No view table data received (length={viewTableData?.Length ?? -1}) - keeping last frame.");
                        _emptyFrameLogged = true;
                    }
                    return;
                }
                _emptyFrameLogged = false;

                ViewTable? vt;
                try
                {
                    // The parse serves two purposes: it validates the bytes and it supplies
                    // viewConfigHasChanged. The native library receives the raw bytes, not the
                    // parsed object, and a parse failure returns before any native call.
                    vt = ProtoBuf.Serializer.Deserialize<ViewTable>(new MemoryStream(viewTableData));
                }
                catch (Exception protoEx)
                {
                    EconLogger.Log.Error(protoEx,
                        $"Failed to deserialize view table (length={viewTableData.Length}, " +
                        $"first16=[{BitConverter.ToString(viewTableData, 0, Math.Min(16, viewTableData.Length))}]).");
                    return;
                }

                // token might have been canceled in the meantime - avoid calls into to native Dll
                if (_displaySimulatorCapturingStopTokenSource?.IsCancellationRequested == true)
                    return;

                try
                {
                    // A native failure is logged, and the pass still goes on to the screenshot and
                    // change detection.
                    _remoteDisplayImport!.UpdateViewTable(viewTableData, viewTableData.Length);
                }
                catch (Exception nativeEx)
                {
                    EconLogger.Log.Error(nativeEx,
                        $"Native UpdateViewTable failed (length={viewTableData.Length}, " +
                        $"first16=[{BitConverter.ToString(viewTableData, 0, Math.Min(16, viewTableData.Length))}]).");
                }

                //Update display screenshot
                if (_DisplaySimulatorWindowHandler != IntPtr.Zero && NativeMethods.IsWindow(_DisplaySimulatorWindowHandler))
                {
                    // Skip capturing for at least _logoHoldMs after the capture loop started;
                    // after that we capture whatever the native side is currently rendering.
                    if ((DateTime.UtcNow - _captureStartUtc).TotalMilliseconds >= _logoHoldMs)
                    {
                        BitmapImage? screen = CaptureDisplaySimulatorScreen();
                        if (screen != null)
                            DisplaySimulatorContent = screen;
                    }
                }
                else if (_DisplaySimulatorWindowHandler != IntPtr.Zero)
                {
                    // Emulator window closed without explicit StopDisplaySimulatorCapturingAsync — cancel the loop.
                    EconLogger.Log.Warn("Display window handle is no longer valid - cancelling capture.");
                    _displaySimulatorCapturingStopTokenSource?.Cancel();
                }

                //Configuration has been changed
                if ((vt!.viewConfigHasChanged == true) && _lastViewChangeStatus == false)
                {
                    this.RefreshConfiguration(false);
                }

                _lastViewChangeStatus = vt.viewConfigHasChanged;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Exception while capturing display simulator!");
            }
        }

        /// <summary>
        /// Converts the GDI+ bitmap to a WPF BitmapImage through an in-memory PNG. OnLoad decodes
        /// the image during EndInit, so the stream can be disposed afterwards. Freeze lets the UI
        /// thread use an image that was created on the capture thread.
        /// </summary>
        private BitmapImage? CaptureDisplaySimulatorScreen()
        {
            BitmapImage? resultImage = null;

            using (var bitmap = PrintWindowToBitmap(_DisplaySimulatorWindowHandler))
            {
                if (bitmap != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        ms.Position = 0;
                        resultImage = new BitmapImage();
                        resultImage.BeginInit();
                        resultImage.CacheOption = BitmapCacheOption.OnLoad;
                        resultImage.StreamSource = ms;
                        resultImage.EndInit();
                        resultImage.Freeze();
                    }
                }
            }

            return resultImage;
        }

        /// <summary>
        /// Renders the simulator window into a bitmap sized by orientation (240×320 or 320×240). It
        /// returns null when the handle is not a window or when both PrintWindow modes fail. The
        /// caller owns and disposes the returned bitmap.
        /// </summary>
        private System.Drawing.Bitmap? PrintWindowToBitmap(nint hwnd)
        {
            if (!NativeMethods.IsWindow(hwnd))
                return null;

            const uint GW_CHILD = 5u;
            const int PW_RENDERFULLCONTENT = 2;
            const int PW_CLIENTONLY = 1;

            var bitmap = new System.Drawing.Bitmap(_DisplaySimulatorWidth, _DisplaySimulatorHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var graphics = System.Drawing.Graphics.FromImage(bitmap);
            nint hdc = graphics.GetHdc();

            // The native library may create a child window and draw there
            var child = NativeMethods.GetWindow(_DisplaySimulatorWindowHandler!, GW_CHILD);
            // Prefers the first child window, if any, because the native drawing may live there
            // rather than in the top-level window.
            nint target = (child != IntPtr.Zero) ? child : hwnd;

            // Tries full-content rendering first and falls back to client-area-only rendering when
            // that fails.
            bool succeeded = NativeMethods.PrintWindow(target, hdc, PW_RENDERFULLCONTENT);
            if (!succeeded)
            {
                // fallback for client-area-only drawing surfaces
                succeeded = NativeMethods.PrintWindow(target, hdc, PW_CLIENTONLY);
            }

            // The device context must be released before the bitmap is saved or disposed, because
            // GDI+ rejects use of the Graphics while its HDC is held.
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();

            if (!succeeded)
            {
                var err = Marshal.GetLastWin32Error();
                EconLogger.Log.Warn(
                    $"PrintWindow failed. target=0x{target.ToInt64():X} (child=0x{child.ToInt64():X}, " +
                    $"top=0x{hwnd.ToInt64():X}), IsWindow(target)={NativeMethods.IsWindow(target)}, lastErr={err}");
                bitmap.Dispose();
                return null;
            }

            return bitmap;
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment without comparing values. It is assigned from
        /// the capture thread, with images that have already been frozen.
        /// </summary>
        public BitmapImage DisplaySimulatorContent
        {
            get => _displaySimulatorContent;
            set
            {
                _displaySimulatorContent = value;
                this.RaisePropertyChanged(nameof(DisplaySimulatorContent));
            }
        }
    }
}
