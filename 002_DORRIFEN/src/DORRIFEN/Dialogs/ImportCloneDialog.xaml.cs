/*
 * Modal dialog that, as soon as it loads, writes a prepared set of parameters to a connected
 * device on a background task, reads them back to verify them, and on full success writes cloning
 * log files. Callers must set SetSourceData, SetTargetData and either SetParameterList or
 * SetPatchParameterList before the window loads, because loading starts the write at once. The
 * outcome goes to OnCloningDone at most once per subscription, along with a map of the parameters
 * that failed verification. A disconnect event aborts the run through DoAbort, which sets _cancel.
 * That flag stops progress updates and keeps the dialog from closing with a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Extensions.Parameter;
using Core.Logic.XPAHandler;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using LogFactory = Jalvetia.Econ.Core.Utilities.Logging.EconLogger;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Interaction logic for ImportCloneDialog.xaml
    /// </summary>
    public partial class ImportCloneDialog
    {
        /// <summary>
        /// GWL_STYLE index and WS_SYSMENU bit (0x80000) for the Win32 window-style calls. Clearing
        /// the bit removes the title-bar system menu and its close button.
        /// </summary>
        private const int GwlStyle = -16;
        private const int WsSysmenu = 524288;
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        private List<MenuModelNode> _modelNodesList;

        /// <summary>
        /// Cleared after its first invocation, so a later failure or abort does not notify
        /// listeners a second time.
        /// </summary>
        public event CloningDoneDelegate OnCloningDone;

        private ModelRoot _sourceMeta;
        public ModelRoot SetSourceData
        {
            set => _sourceMeta = value;
        }
        private ModelRoot _targetMeta;
        public ModelRoot SetTargetData
        {
            set => _targetMeta = value;
        }
        

        /// <summary>
        /// Invokes and then nulls the event. A second call, such as WriteParameter finishing after
        /// DoAbort has already reported, therefore reaches no one.
        /// </summary>
        private void CloningDone(bool successful, Dictionary<uint, String> list = null)
        {
            OnCloningDone?.Invoke(successful, list);
            OnCloningDone = null;
        }

        /// <summary>
        /// Collects the parameters of every node into _parameterList and keeps only the first one
        /// with each Guid. For example, nodes yielding Guids 5, 7, 5 give a list of 5, 7.
        /// </summary>
        public List<MenuModelNode> SetParameterList
        {
            set
            {
                _modelNodesList = value;
                _parameterList.Clear();
                // Convert BaseParameters to EditBaseParameters
                var paramList = new List<BaseParameter>();
                foreach (var modelNode in _modelNodesList)
                    paramList.AddRange(modelNode.GetAllParameters());

                foreach (var baseParameter in paramList)
                {
                    if (_parameterList.Find(parameter => parameter.Guid == baseParameter.Guid) == null)
                        _parameterList.Add(baseParameter);
                }

            }
        }

        /// <summary>
        /// Replaces the list with the given parameters as they are, with no duplicate filtering,
        /// unlike SetParameterList.
        /// </summary>
        public List<BaseParameter> SetPatchParameterList
        {
            set
            {
                _parameterList.Clear();
                _parameterList.AddRange(value);
            }
        }

        /// <summary>
        /// The reference never changes; only its contents are replaced. WriteParameter uses only
        /// the Guids of its entries.
        /// </summary>
        private readonly List<BaseParameter> _parameterList = new List<BaseParameter>();
        /// <summary>
        /// Filled by CloningHelper.PrepareCloningList. It decides what is written, verified and
        /// counted as cloned in the log.
        /// </summary>
        private List<BaseParameter> _listOfParamsToClone = new List<BaseParameter>();
        /// <summary>
        /// Passed straight through to CloningHelper.PrepareCloningList.
        /// </summary>
        public bool IncludeNonClonable { get; set; }

        /// <summary>
        /// WriteLogToFile reads index 1, so logging needs at least two devices in this list.
        /// </summary>
        private readonly List<X1NetTopoDevice> _deviceList;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ImportCloneDialog" /> class.
        /// </summary>
        public ImportCloneDialog(List<X1NetTopoDevice> deviceList)
        {
            _deviceList = deviceList;
            InitializeComponent();
            Message.Text = AppResources.Txt_WriteToDevice;
        }

        /// <summary>
        /// Set only by DoAbort and never reset. It is read from the background task and from the
        /// progress callbacks.
        /// </summary>
        private bool _cancel;

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists only once the window has loaded, which is why the style
            // change happens here and not in the constructor.
            var hwnd = new WindowInteropHelper(this).Handle;
            var nIndex = GetWindowLong(hwnd, GwlStyle);
            SetWindowLong(hwnd, GwlStyle, nIndex & ~WsSysmenu);

            // The logger is reset before any writes, so the log files hold only this run.
            CloningLogger.ResetLog();
            CloningLogger.UserAppDataPath = EconEnvironment.EconUserAppDataPath;
            WriteAllValues();

            App.ResolveEventAggregator.GetEvent<DisconnectedEvent>().Subscribe(DisconnectedChanged);
        }

        /// <summary>
        /// Runs WriteParameter on the thread pool so its blocking WaitOne calls do not freeze the
        /// UI thread. Closing the window is marshalled back to the dispatcher.
        /// </summary>
        private void WriteAllValues()
        {
            SetProgress(0);

            Task.Run(async () =>
            {
                try
                {
                    await WriteParameter();
                }
                catch (Exception ex)
                {
                    LogFactory.Log.Error(ex);
                    // After an abort, errors are logged and swallowed; without an abort the
                    // failure is reported to listeners and the dialog closes with a false result.
                    if (!_cancel)
                    {
                        CloningDone(false);
                        await Application.Current.Dispatcher.InvokeAsync(
                            () =>
                            {
                                DialogResult = false;
                                Close();
                            });
                        return;
                    }
                }

                // Reached on success, and also after a swallowed exception once an abort has
                // happened. In the abort case DoAbort has already closed the window, so nothing is
                // done here.
                await Application.Current.Dispatcher.InvokeAsync(
                    () =>
                    {
                        if (!_cancel)
                        {
                            DialogResult = true;
                            Close();
                        }
                    });
            });
        }

        /// <summary>
        /// Writes the shown parameters to device
        /// Verifies if all parameters could be written
        /// Write Verification Logfile 
        /// </summary>
        private async Task WriteParameter()
        {
            // Stays false unless the bulk write's completion callback reports true. The individual
            // string writes never change it.
            var ok = false;

            if (_parameterList != null)
            {
                // Resolves every Guid of the source model to its parameter object. If
                // GetAllparamGuids returns null, sourceParams becomes null.
                var sourceParams = _sourceMeta.GetAllparamGuids()?.Select(guid =>
                {
                    _sourceMeta.GetParameter(guid, out var baseParameter);
                    return baseParameter as BaseParameter;
                }).ToList();

                var targetParams = _targetMeta.GetAllparamGuids()?.Select(guid =>
                {
                    _targetMeta.GetParameter(guid, out var baseParameter);
                    return baseParameter as BaseParameter;
                }).ToList();

                // Only the Guids of _parameterList are used. The parameter objects that are
                // actually written come from PrepareCloningList.
                _listOfParamsToClone = CloningHelper.PrepareCloningList(_parameterList.Select(parameter => parameter.Guid).ToList(), sourceParams, targetParams, IncludeNonClonable);
                    
                // The completion callback signals this event, and WaitOne blocks the background
                // thread until it does, whatever the awaited call has done by then.
                using (var continueEvent = new AutoResetEvent(false))
                {
                    await GobexHandler.GetInstance().DoWriteGobexBulkValuesAsync(
                            _listOfParamsToClone.Where(parameter =>
                                    parameter.DataType != ParameterDataType.EnumString &&
                                    parameter.DataType != ParameterDataType.String).ToList(),
                            (sender, args) =>
                            {
                                if (!_cancel)
                                {
                                    // The write phase fills the bar from 0 to 50: a reported 60%
                                    // shows as 30.
                                    SetProgress(args.ProgressPercentage / 2);
                                }
                            },
                            ((sender, args) =>
                            {
                                ok = (bool)args.Result;
                                continueEvent.Set();
                            }));
                    continueEvent.WaitOne();
                }

                // String and enum-string parameters are left out of the bulk write and written one
                // by one afterwards.
                foreach (var param in _listOfParamsToClone.Where(parameter =>
                                parameter.DataType == ParameterDataType.EnumString ||
                                parameter.DataType == ParameterDataType.String))
                {
                    // A null or empty string is replaced by a single space before it is written.
                    // Verification then expects " " back from the device.
                    if (param is StringParameter stringParameter && string.IsNullOrEmpty(stringParameter.ActualValue))
                    {
                        stringParameter.ActualValue = " ";
                    }

                    await GobexHandler.GetInstance().DoWriteGobexValueAsync(param)
                        .ConfigureAwait(false);
                }
                // Stays null when the bulk write failed. In that case verification is skipped and
                // listeners get a null map.
                Dictionary<uint, string> failedList1 = null;
                if (ok)
                    ok = VerifyParameter(out failedList1);

                // Cancel or any failure reports false without writing log files. Log files are
                // written only on full success.
                if (_cancel || !ok)
                {
                    CloningDone(false, failedList1);
                    return;
                }
                WriteLogToFile();
                CloningDone(true);
            }
        }

        /// <summary>
        /// Reads back the non-string parameters in one bulk call and the strings one at a time,
        /// then compares them with the written values. Mismatches go into failedList as Guid to
        /// display name, and any mismatch makes the result false. Because it runs on the background
        /// thread, UI changes go through the dispatcher.
        /// </summary>
        private bool VerifyParameter(out Dictionary<uint, string> failedList)
        {
            failedList = new Dictionary<uint, string>();
            var verifyOk = true;

            Application.Current.Dispatcher.Invoke(() =>
            {
                Message.Text = AppResources.Txt_VerifyOnDevice;
            });

            using (var continueEvent = new AutoResetEvent(false))
            {
                if (_listOfParamsToClone != null)
                {
                    Dictionary<uint, byte[]> vals = null;
                    var nonStringParams = new List<BaseParameter>();
                    // Receives exactly the same items as nonStringParams. It is the list that is
                    // compared after the bulk read.
                    var allParams = new List<BaseParameter>();
                    var stringList = new List<StringParameter>();
                    foreach (var parameter in _listOfParamsToClone)
                    {
                        if (parameter.DataType != ParameterDataType.EnumString &&
                            parameter.DataType != ParameterDataType.String)
                        {
                            nonStringParams.Add(parameter);
                            allParams.Add(parameter);
                        }
                        else
                        {
                            stringList.Add(parameter as StringParameter);
                        }
                    }

                    // The read phase maps progress to 50–100, then the bar is set to 75 once the
                    // read completes.
                    GobexHandler.GetInstance().DoReadGobexBulkValuesAsync(nonStringParams,
                        (sender, args) =>
                        {
                            if (!_cancel)
                            {
                                SetProgress((args.ProgressPercentage / 2) + 50);
                            }
                        },
                        (sender, args) =>
                        {
                            vals = args;
                            continueEvent.Set();
                        });
                    continueEvent.WaitOne();
                    SetProgress(75);
                    foreach (var parameter in allParams)
                    {                  
                        // Takes the first four bytes returned for the Guid as a uint, for example
                        // bytes 01 00 00 00 give 1 on a little-endian machine. Every parameter's
                        // Guid must be present in vals.
                        var readUintValue = BitConverter.ToUInt32(vals[parameter.Guid], 0);

                        if (readUintValue != parameter?.PendingWriteValueAsUInt())
                        {
                            verifyOk = false;
                            LogFactory.Log.Warn($"Verify failed: Guid = {parameter.Guid} ({parameter.ActLangDisplayName}), expectedValue = {parameter?.PendingWriteValueAsUInt()}, readValue = {readUintValue}");
                            failedList.Add(parameter.Guid, parameter.ActLangDisplayName);
                        }
                    }

                    if (stringList.Count != 0)
                    {
                        var readStrL = new List<StringParameter>();
                        // Integer division shares 25 points among the strings. Three strings get 8
                        // each, 24 in all, and more than 25 strings get 0, before SetProgress(100)
                        // at the end.
                        var percent = 25 / stringList.Count;
                        foreach (var s in stringList)
                        {
                            // One blocking read per string, all done before any comparison.
                            readStrL.Add(
                            GobexHandler.GetInstance().DoReadGobexValue(s, 350) as StringParameter);
                        }

                        foreach (var stringParam in stringList)
                        {
                            // Pairs each written string with its read-back result by Guid. First()
                            // throws if no result matches.
                            var readStr = readStrL.Where(parameter => parameter.Guid == stringParam.Guid).First();
                            // Exact ordinal equality, so differences in case or whitespace count
                            // as failures.
                            if (!stringParam.ActualValue.Equals(readStr.ActualValue))
                            {
                                LogFactory.Log.Trace($"Verify failed: Guid = {stringParam.Guid} ({stringParam.ActLangDisplayName}), expectedValue = {stringParam}, readValue = {readStr}");
                                failedList.Add(stringParam.Guid, stringParam.ActLangDisplayName);
                                verifyOk = false;
                            }
                            AddProgress(percent);
                        }
                    }
                }
                // Set to 100 whatever the verification outcome.
                SetProgress(100);
            }
            return verifyOk;
        }

        /// <summary>
        /// Adds to the bar's current value and caps it at 100. Dispatcher.Invoke blocks the calling
        /// background thread until the UI updates.
        /// </summary>
        private void AddProgress(int value)
        {
            this.Dispatcher?.Invoke(() =>
            {
                CloneProgressBar.Value = Math.Min(100, CloneProgressBar.Value + value);
            });
        }

        /// <summary>
        /// Caps at 100 but passes lower values through unchanged.
        /// </summary>
        private void SetProgress(int progress)
        {
            this.Dispatcher?.Invoke(() =>
            {
                CloneProgressBar.Value = Math.Min(100, progress);
            });
        }

        /// <summary>
        /// Records owner details with ParamsToClone as the requested count and ParamsCloned as the
        /// prepared count. It then writes the log files and traces the messages they return. A
        /// failure while writing the files is logged and not rethrown.
        /// </summary>
        private void WriteLogToFile()
        {
            CloningLogger.WriteOwnerDetailFile(new OwnerDetails
            {
                Time = DateTime.Now,
                Programmer = App.Title,
                ProgrammerSwVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                ParamsToClone = (uint)_parameterList.Count,
                ParamsCloned = (uint)_listOfParamsToClone.Count,
                SystemLmSwVersion =
                    $"{_deviceList[1].MainApplicationSwVersion.Major}.{_deviceList[1].MainApplicationSwVersion.Minor}",
                ProgrammerAccessLevel = App.ResolveInstance<BrandManager>().CurrentAccessLevel
            });

            List<string> logMessages = null;
            try
            {
                logMessages = CloningLogger.WriteLogFiles();
            }
            catch (Exception e)
            {
                LogFactory.Log.Error(e, "Unable to write cloning logfiles");
            }

            // Null means WriteLogFiles threw, so there is nothing to trace.
            if (logMessages == null) return;

            foreach (var message in logMessages)
            {
                LogFactory.Log.Trace(message);
            }
        }

        /// <summary>
        /// Any disconnect notification aborts the run, whatever its arguments hold.
        /// </summary>
        private void DisconnectedChanged(DisconnectedEventArgs disconnectedEventArgs)
        {
            DoAbort();
        }

        /// <summary>
        /// Takes effect only once. It empties both lists, sets _cancel, closes the window
        /// asynchronously and reports failure with no failed-parameter map.
        /// </summary>
        private void DoAbort()
        {
            if (!_cancel)
            {
                _parameterList?.Clear();
                _listOfParamsToClone?.Clear();
                _cancel = true;

                Application.Current.Dispatcher.InvokeAsync(Close);
                CloningDone(false);
            }
        }

        /// <summary>
        /// failedList may be null, after an abort or a failed bulk write.
        /// </summary>
        public delegate void CloningDoneDelegate(bool? aSuccessState, Dictionary<uint, string> failedList);
    }
}
