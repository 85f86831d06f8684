/*
 * Runs a parameter clone to a connected device as a modal progress dialog. Once loaded, it starts
 * a background task that picks the parameters to clone from the source and target models, writes
 * them through the Gobex handler, reads them back to verify and then writes the cloning logs. The
 * caller sets the source and target models and one of the two parameter list setters before the
 * window loads, since WindowLoaded starts the task. Subscribers of OnCloningDone get the outcome,
 * and they are detached after the first report. A device disconnect sets the shared _cancel flag,
 * which silences progress updates and keeps the task from closing the dialog with a result.
 */
using DORRIFEN.DataTypes.Events.Comm;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Extensions.Parameter;
using Core.Logic.XPAHandler;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Logic;

namespace DORRIFEN.Views.ParameterCloning
{
    /// <summary>
    /// Interaction logic for ImportCloneDialog.xaml
    /// </summary>
    public partial class ImportCloneDialog
    {
        /// <summary>
        /// Win32 index of the window style value and the style bit for the title bar's system menu,
        /// both used by WindowLoaded.
        /// </summary>
        private const int GwlStyle = -16;
        private const int WsSysmenu = 0x80000;
        private ModelRoot _sourceMeta;
        private ModelRoot _targetMeta;
        private readonly List<BaseParameter> _parameterList = new List<BaseParameter>();
        private List<BaseParameter> _listOfParamsToClone = new List<BaseParameter>();
        private readonly List<X1NetTopoDevice> _deviceList;
        /// <summary>
        /// Set only by DoAbort; the background task reads it to skip progress updates, to suppress
        /// its failure report and to leave the dialog open for the abort to close.
        /// </summary>
        private bool _cancel;

        /// <summary>
        /// Calls in this class report (false, true) for a failed or unverified write, (true, true)
        /// when parameters were cloned, (true, false) when the clone list came out empty and
        /// (false, false) after a disconnect; failedList carries the GUIDs and display names that
        /// failed verification, or null.
        /// </summary>
        public delegate void CloningDoneDelegate(bool? aSuccessState, bool? paramsSuccess, Dictionary<uint, string> failedList);
        public event CloningDoneDelegate OnCloningDone;

        #region P/Invoke declarations

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        public ImportCloneDialog(List<X1NetTopoDevice> deviceList)
        {
            _deviceList = deviceList;
            InitializeComponent();
            Message.Text = AppResources.Txt_WriteToDevice;
        }

        public ModelRoot SetSourceData
        {
            set
            {
                _sourceMeta = value;
            }
        }

        public ModelRoot SetTargetData
        {
            set
            {
                _targetMeta = value;
            }
        }

        /// <summary>
        /// Raises the event and then removes every handler, so each subscriber hears only the first
        /// outcome; a later call, such as the failure report that can follow an abort, reaches no
        /// one.
        /// </summary>
        private void CloningDone(bool successful, bool paramSuccessful, Dictionary<uint, string> list = null)
        {
            OnCloningDone?.Invoke(successful, paramSuccessful, list);
            if (OnCloningDone != null)
            {
                foreach (Delegate d in OnCloningDone.GetInvocationList())
                {
                    OnCloningDone -= (CloningDoneDelegate)d;
                }
            }
        }

        public List<MenuModelNode> SetParameterList
        {
            set
            {
                _parameterList.Clear();
                var parameters = new List<BaseParameter>();
                // Flattens all nodes' parameters, then keeps the first parameter for each GUID, so
                // nodes holding G1,G2 and G2,G3 give G1,G2,G3; the lookup scans the list once per
                // parameter.
                foreach (var node in value)
                {
                    parameters.AddRange(node.GetAllParameters());
                }
                foreach (var baseParameter in parameters)
                {
                    var existingParameter =
                        _parameterList.Find((parameter) => parameter.Guid == baseParameter.Guid);

                    if (existingParameter == null)
                    {
                        _parameterList.Add(baseParameter);
                    }
                }
            }
        }

        public List<BaseParameter> SetPatchParameterList
        {
            set
            {
                // Takes the given list as it is, without removing duplicate GUIDs; like
                // SetParameterList, it replaces whatever either setter stored before.
                _parameterList.Clear();
                _parameterList.AddRange(value);
            }
        }

        /// <summary>
        /// Passed to CloningHelper.PrepareCloningList when the clone list is built.
        /// </summary>
        public bool IncludeNonClonable { get; set; }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            var handle = new WindowInteropHelper(this).Handle;
            // Clearing the WS_SYSMENU bit from the style removes the title bar's system menu and
            // its close button while the dialog runs.
            SetWindowLong(handle, GwlStyle, GetWindowLong(handle, GwlStyle) & ~WsSysmenu);
            // The logger is reset and pointed at the user data folder before the write starts,
            // because WriteLogToFile uses it at the end of a successful run.
            CloningLogger.ResetLog();
            CloningLogger.UserAppDataPath = EconEnvironment.EconUserAppDataPath;
            WriteAllValues();

            // From here on a disconnect aborts the running clone through DoAbort.
            App.ResolveEventAggregator.GetEvent<DisconnectedEvent>().Subscribe(DisconnectedChanged);
        }

        private void WriteAllValues()
        {
            SetProgress(0);
            // The write runs on a thread pool thread because it blocks on wait handles; afterwards
            // the dialog closes with DialogResult true after success or a reported failure, but
            // not after an abort, which closes it itself.
            Task.Run(async () =>
            {
                try
                {
                    await WriteParameter();
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    // Once a disconnect has set _cancel, failures from the broken connection are
                    // expected. They are only logged, so the aborted run ends quietly. Any other
                    // failure is reported as an unsuccessful clone and the dialog then closes.
                    if (!_cancel)
                    {
                        CloningDone(false, true);
                    }
                }
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (!_cancel)
                    {
                        DialogResult = true;
                        Close();
                    }
                });
            });
        }

        private async Task WriteParameter()
        {
            var ok = false;
            if (_parameterList is not null)
            {
                // Each model's GUIDs are resolved to its parameters; a null GUID list gives a null
                // list here.
                var sourceParameters = _sourceMeta.GetAllparamGuids()
                    ?.Select(guid =>
                    {
                        _sourceMeta.GetParameter(guid, out var parameter);
                        return parameter as BaseParameter;
                    })
                    .ToList();
                var targetParameters = _targetMeta.GetAllparamGuids()
                    ?.Select(guid =>
                    {
                        _targetMeta.GetParameter(guid, out var parameter);
                        return parameter as BaseParameter;
                    })
                    .ToList();
                // Only the GUIDs of the chosen parameters are passed, and the helper decides from
                // them and both models what is written; its result becomes the list used for
                // verifying and logging.
                _listOfParamsToClone = CloningHelper.PrepareCloningList(_parameterList.Select((parameter) => parameter.Guid).ToList(), sourceParameters, targetParameters, IncludeNonClonable);

                var continueEvent = new AutoResetEvent(false);
                // Small parameters go in one bulk write whose progress fills 0 to 50 percent, so
                // 60 reported shows as 30; the completion callback stores the result in ok and
                // releases the wait below.
                await GobexHandler.GetInstance().DoWriteGobexBulkValuesAsync(_listOfParamsToClone.Where((parameter) => parameter.DataType is not ParameterDataType.string2048 and not ParameterDataType.file_long2048).ToList(),
                (sender, args) =>
                {
                    if (!_cancel)
                    {
                        SetProgress(args.ProgressPercentage / 2);
                    }
                }, (sender, args) =>
                {
                    ok = (bool)args.Result;
                    continueEvent.Set();
                });
                continueEvent.WaitOne();

                // Handle all large parameters (max one at a time on the gobi connection due to on device memory limits)
                var largeBaseParams = _listOfParamsToClone.Where((parameter) => parameter.DataType is ParameterDataType.string2048 or ParameterDataType.file_long2048);
                // These are written whatever the bulk result was, with one awaited call per
                // parameter.
                foreach (var parameter in largeBaseParams)
                {
                    var param = parameter as StringParameter;
                    if (param is not null && string.IsNullOrEmpty(param.ActualValue))
                    {
                        // Gobex doesn't handle strings with null-length actual value, so we set it as " " in this special case
                        param.ActualValue = " ";
                    }

                    await GobexHandler.GetInstance().DoWriteGobexValueAsync(parameter).ConfigureAwait(false);
                }

                Dictionary<uint, string> failedList = null;
                // Read-back runs only when the bulk write succeeded; otherwise failedList stays
                // null in the report.
                if (ok)
                {
                    ok = VerifyParameter(out failedList);
                }

                // A cancelled run reports failure here too, but after an abort CloningDone has no
                // handlers left to reach.
                if (_cancel || !ok)
                {
                    CloningDone(false, true, failedList);
                    return;
                }
                
                WriteLogToFile();

                // An empty clone list still counts as success, with the second flag false.
                if (_listOfParamsToClone.Count > 0)
                {
                    CloningDone(true, true);
                }
                else
                {
                    CloningDone(true, false);
                }
            }
        }

        /// <summary>
        /// Reads back every cloned parameter and compares it with what was written, collecting the
        /// GUID and display name of each mismatch; it returns false if any value differs. It blocks
        /// on the bulk read callback and on dispatcher calls, so it runs on the background task,
        /// not the UI thread.
        /// </summary>
        bool VerifyParameter(out Dictionary<uint, string> failedList)
        {
            failedList = new Dictionary<uint, string>();
            var verifyOk = true;
            Application.Current.Dispatcher.Invoke(() => Message.Text = AppResources.Txt_VerifyOnDevice);
            var continueEvent = new AutoResetEvent(false);
            if (_listOfParamsToClone is not null)
            {
                Dictionary<uint, byte[]> bulkValues = null;
                var clonableParameters = new List<BaseParameter>();
                var clonableGobexParams = new List<BaseParameter>();
                var largeStringParameters = new List<StringParameter>();
                foreach (var param in _listOfParamsToClone)
                {
                    if (param.DataType is not ParameterDataType.string2048 and not ParameterDataType.file_long2048)
                    {
                        clonableParameters.Add(param);
                        clonableGobexParams.Add(param);
                    }
                    else
                    {
                        largeStringParameters.Add(param as StringParameter);
                    }
                }

                // Bulk read progress maps onto 50 to 100 percent, so 60 reported shows as 80; the
                // callback hands over a GUID-to-bytes map and releases the wait.
                GobexHandler.GetInstance().DoReadGobexBulkValuesAsync(clonableParameters, (sender, args) =>
                {
                    if (!_cancel)
                    {
                        SetProgress((args.ProgressPercentage / 2) + 50);
                    }
                }, (sender, args) =>
                {
                    bulkValues = args;
                    continueEvent.Set();
                });
                continueEvent.WaitOne();
                // The bar is set back to 75 so that the large string reads fill the last quarter.
                SetProgress(75);
                foreach (var baseParameter in clonableGobexParams)
                {
                    // Only the first four bytes of each read value are compared, as an unsigned
                    // integer, with the pending write value; a GUID missing from the map throws
                    // KeyNotFoundException.
                    var newValue = BitConverter.ToUInt32(bulkValues[baseParameter.Guid], 0);
                    var expected = baseParameter?.PendingWriteValueAsUInt();
                    if (expected != newValue)
                    {
                        verifyOk = false;

                        EconLogger.Log.Warn($"Verify failed: Guid = {baseParameter.Guid} ({baseParameter.ActLangDisplayName}), expectedValue = {expected}, readValue = {newValue}");
                        failedList.Add(baseParameter.Guid, baseParameter.ActLangDisplayName);
                    }
                }

                // Handle all large parameters (max one at a time on the gobi connection due to on device memory limits)
                if (largeStringParameters.Count > 0)
                {
                    var returnedParameters = new List<StringParameter>();
                    // Integer division: 3 strings give a step of 8 each and reach 99 before the
                    // final SetProgress(100), while more than 25 strings give a step of 0.
                    var progressStep = 25 / largeStringParameters.Count;
                    foreach (var param in largeStringParameters)
                    {
                        // Each string is read on its own with a timeout of 350, one at a time, as
                        // with the writes.
                        returnedParameters.Add(GobexHandler.GetInstance().DoReadGobexValue(param, timeout: 350) as StringParameter);
                    }

                    foreach (var stringParam in largeStringParameters)
                    {
                        // Matches by GUID; First throws if no returned parameter has that GUID.
                        var newValue = returnedParameters.Where((parameter) => parameter.Guid == stringParam.Guid).First();
                        if (!stringParam.ActualValue.Equals(newValue.ActualValue))
                        {
                            EconLogger.Log.Trace($"Verify failed: Guid = {stringParam.Guid} ({stringParam.ActLangDisplayName}), expectedValue = {stringParam}, readValue = {newValue}");
                            failedList.Add(stringParam.Guid, stringParam.ActLangDisplayName);
                            verifyOk = false;
                        }

                        AddProgress(progressStep);
                    }
                }
            }

            SetProgress(100);
            return verifyOk;
        }

        private void AddProgress(int value)
        {
            // Adds to the current value on the UI thread, capped at 100.
            this.Dispatcher?.Invoke(new Action(() => CloneProgressBar.Value = Math.Min(100, CloneProgressBar.Value + value)));
        }

        private void SetProgress(int progress)
        {
            // Sets the bar on the UI thread, capped at 100, and waits for it, so a caller on the
            // background task blocks until the update is applied.
            this.Dispatcher?.Invoke(new Action(() => CloneProgressBar.Value = Math.Min(100, progress)));
        }

        private void WriteLogToFile()
        {
            // Needs at least two entries in the device list, the second an X1TopoDevice, because
            // its software version is read; an exception here propagates to WriteAllValues, which
            // reports a failed clone.
            CloningLogger.WriteOwnerDetailFile(new OwnerDetails()
            {
                Time = DateTime.Now,
                Programmer = App.Title,
                ProgrammerSwVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                ParamsToClone = (uint)_parameterList.Count,
                ParamsCloned = (uint)_listOfParamsToClone.Count,
                SystemLmSwVersion = $"{((X1TopoDevice)_deviceList[1]).MainApplicationSwVersion.Major}.{((X1TopoDevice)_deviceList[1]).MainApplicationSwVersion.Minor}",
                ProgrammerAccessLevel = App.ResolveInstance<Logic.Branded.BrandManager>().CurrentAccessLevel
            });

            List<string> targetsFileWritten = null;

            // A failure while writing the log files is only logged, and the clone still reports
            // success.
            try
            {
                targetsFileWritten = CloningLogger.WriteLogFiles();
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e, "Unable to write cloning logfiles");
            }

            if (targetsFileWritten is null)
            {
                return;
            }

            foreach (var target in targetsFileWritten)
            {
                EconLogger.Log.Trace(target);
            }
        }
        /// <summary>
        /// Handles every disconnect while the dialog is subscribed.
        /// </summary>
        private void DisconnectedChanged(DisconnectedEventArgs disconnectedEventArgs)
        {
            DoAbort();
        }

        /// <summary>
        /// Runs once, because the _cancel check makes repeated disconnects do nothing. The flag
        /// stops the background task from updating progress or closing the dialog, and any later
        /// report it makes finds no handlers. The close is queued on the UI thread, and the abort
        /// is reported as (false, false).
        /// </summary>
        private void DoAbort()
        {
            if (!_cancel)
            {
                _parameterList?.Clear();
                _listOfParamsToClone?.Clear();
                _cancel = true;
                Application.Current.Dispatcher.InvokeAsync(Close);
                CloningDone(false, false);
            }
        }
    }
}
