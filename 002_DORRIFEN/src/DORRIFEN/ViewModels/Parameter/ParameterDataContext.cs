/*
 * A view model that shows one Int32, Float32 or string parameter to the UI as text, as a float, as
 * an integer, and with its limits as text. Edits come in through StringValue, FloatValue,
 * IntegerValue, the increment and decrement commands, and the undo methods. Each edit snaps or
 * writes the value into ActualValue and the pending write value, sets Modified by comparing the
 * result with ConnectValue, and raises property notifications. Text input and the limit texts read
 * a copy produced by GetPatched rather than the bound Parameter. Listeners learn of edits through
 * OnParameterHasChanged. A single _init flag makes the first FloatValue or IntegerValue assignment
 * do nothing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DORRIFEN.Controls;
using DORRIFEN.Controls.Interface;
using DORRIFEN.DataTypes.Enums;
using DORRIFEN.DataTypes.Enums.Dialogs;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Extensions.Parameter;
using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Prism.Commands;

namespace DORRIFEN.ViewModels.Parameter
{
    public class ParameterDataContext : BaseParameterViewModel
    {
        /// <summary>
        /// True until the first assignment to FloatValue or IntegerValue. That assignment only
        /// clears the flag and is otherwise ignored. Both setters share the flag, so if FloatValue
        /// consumes it, the first IntegerValue assignment is applied normally.
        /// </summary>
        private bool _init = true;
        /// <summary>
        /// While this is true, the FloatValue setter does not raise OnParameterHasChanged.
        /// </summary>
        private bool _isInEditMode;
        /// <summary>
        /// Float values that differ by at most 1e-6 count as equal. For example, 2.0000005 and 2.0
        /// are treated as the same value.
        /// </summary>
        public const double ZeroDelta = 0.000001;

        /// <summary>
        /// Backing field for Modified. Setting Modified raises "Modified", and the
        /// OnPropertyChanged override reacts to that name.
        /// </summary>
        private ValueModifiedState _modified;

        /// <summary>
        /// Both commands stay executable at all times, because their Can methods return true.
        /// </summary>
        public ParameterDataContext() {
            IncrementActualValueCommand = new DelegateCommand(IncrementActualValue, CanIncrementActualValue);
            DecrementActualValueCommand = new DelegateCommand(DecrementActualValue, CanDecrementActualValue);
        }


        /// <summary>
        /// The parameter value in the data context
        /// </summary>
        public override BaseParameter Parameter {
            get { return base.Parameter; }
            set {
                // Detaches from the old parameter so its changes no longer drive this context.
                if (base.Parameter != null) {
                    base.Parameter.PropertyChanged -= ActualValueChanged;
                }

                if (value != null) {
                    // The handler is removed before it is added, so assigning the same parameter
                    // twice still leaves only one subscription.
                    value.PropertyChanged -= ActualValueChanged;
                    value.PropertyChanged += ActualValueChanged;
                }

                base.Parameter = value;
                OnAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The display name for the parameter
        /// </summary>
        public override string ParameterName {
            get {
                // Returned for parameters that are neither Int32 nor Float32, and for a Float32
                // parameter with no type reference.
                var result = "Not found";
                if (Parameter is Int32Parameter intP) {
                    var intType = intP.Int32ParamTypeRef;
                    return intP.GetText(intType.DisplayNameTextGuid);
                }

                if (!(Parameter is Float32Parameter floatP)) return result;
                var floatType = floatP.Float32ParamTypeRef;
                if (floatType != null) {
                    result = floatP.GetText(floatType.DisplayNameTextGuid);
                }

                return result;
            }
        }

        /// <summary>
        /// Command to Increment ActualValue
        /// </summary>
        public DelegateCommand IncrementActualValueCommand { get; }

        /// <summary>
        /// Command to Decrement ActualValue
        /// </summary>
        public DelegateCommand DecrementActualValueCommand { get; }

        /// <summary>
        /// A copy of the parameter used for undo
        /// </summary>
        public BaseParameter UndoValue { get; set; }

        /// <summary>
        /// Returns a value indicating if the parameter has been modified since connection
        /// </summary>
        public ValueModifiedState Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                _modified = value;
                // Raising "Modified" also runs the OnPropertyChanged override. That override
                // recomputes WasModified and reassigns FloatValue or IntegerValue.
                OnPropertyChanged("Modified");
            }
        }

        /// <summary>
        /// The units of the parameter
        /// </summary>
        public string ParamUnitText { get; set; }

        /// <summary>
        /// The help text for this parameter
        /// </summary>
        public string HelpText { get; set; }


        /// <summary>
        /// Returns the display text for this parameter.
        /// </summary>
        public string StringValue
        {
            get
            {
                // Numeric text is read from the patched copy, not from the bound Parameter. The
                // copy's number is formatted in the current culture and then passed through
                // FormatText with the bound parameter. Any other non-string type gives an empty
                // string.
                if (Parameter is Int32Parameter)
                {
                    return (GetPatched(Parameter) as Int32Parameter).ActualValue.ToString(CultureInfo.CurrentCulture).FormatText(Parameter);
                }
                if (Parameter is Float32Parameter)
                {
                    return (GetPatched(Parameter) as Float32Parameter).ActualValue.ToString(CultureInfo.CurrentCulture).FormatText(Parameter);
                }
                if (Parameter is StringParameter sParam)
                {
                    return sParam.ActualValue;
                }
                return string.Empty;
            }
            set 
            {
                // Text is parsed and snapped against the patched copy. The copy's ActualValue is
                // then copied into the bound Parameter, so the copy's limits decide what the user
                // can enter.
                var patched = GetPatched(Parameter);
                if (patched is Int32Parameter intP)
                {
                    var intValue = 0;
                    try
                    {
                        intValue = (int)value.ConvertToNumber(intP);
                    }
                    catch (Exception e)
                    {
                        // If parsing fails, the error is logged and the user is warned. The value
                        // falls back to the copy's current value, so the step-size comparison
                        // below finds no change.
                        EconLogger.Log.Error(e);
                        EconEnvironment.EconMessage(NotificationType.Warning, e.Message);
                        if (intP != null)
                        {
							intValue = intP.ActualValue;
						}
                    }

                    // Snaps to the step grid within Minimum and Maximum with no decimals. The
                    // check below runs on the snapped number, so text that snaps to the current
                    // value changes nothing.
                    intValue = (int) ParamHelper.StepSized(intValue, intP.Int32ParamTypeRef.StepSize, intP.Minimum, intP.Maximum, Float32Kind.NoDecimals);
                    if (intP.ActualValue != intValue) {
                        intP.ActualValue = intValue;
                        intP.PendingWriteValue = intP.ActualValue;
                        // The copy goes through TryRemovePathValue before its ActualValue is
                        // copied into the bound Parameter. The bound parameter therefore receives
                        // the copy's value as it stands after that call.
                        ParameterPatching.TryRemovePathValue(patched);
                        Parameter.ActualValue = patched.ActualValue;
                        Parameter.PendingWriteValue = Parameter.ActualValue;
                        // Compares against the copy's ConnectValue, which came from the bound
                        // parameter through the copy constructor.
                        Modified = intP.ActualValue == intP.ConnectValue
                            ? ValueModifiedState.UnModified
                            : ValueModifiedState.Modified;
                        OnAllPropertiesChanged();
                    }
                }
                else if (Parameter is StringParameter sparam)
                {
                    // The string is stored as-is. This branch does not update Modified and does
                    // not raise a notification.
                    sparam.ActualValue = value;
                }
                else if (patched is Float32Parameter parameter)
                {
                    var floatValue = 0.0;
                    try
                    {
                        floatValue = (float)value.ConvertToNumber(parameter);
                    }
                    catch (Exception e)
                    {
                        EconLogger.Log.Error(e);
                        EconEnvironment.EconMessage(NotificationType.Warning, e.Message);
                        if (parameter != null)
                        {
							floatValue = parameter.ActualValue;
						}
                    }

                    // The value is rounded to the precision set by Float32Kind first. Anything at
                    // or above Maximum is pinned to Maximum without step sizing. For example, with
                    // Maximum 10, typing 12 gives 10. Other values are snapped to the step grid.
                    var roundedValue = (float)VariableParameterConverter.RoundValue(floatValue, parameter.Float32ParamTypeRef.Float32Kind);

                    if (roundedValue >= parameter.Maximum)
                    {
                        roundedValue = parameter.Maximum;
                    }
                    else
                        roundedValue = roundedValue.StepSized(parameter.Float32ParamTypeRef.StepSize, parameter.Minimum, parameter.Maximum, parameter.Float32ParamTypeRef.Float32Kind);

                    // The write happens only when the new value differs from the current one by
                    // more than ZeroDelta.
                    if (Math.Abs(parameter.ActualValue - roundedValue) > ZeroDelta)
                    {
                        parameter.ActualValue = roundedValue;
                        parameter.CheckRange();
                        // The pending value is scaled after CheckRange, so it comes from the
                        // range-checked ActualValue.
                        parameter.ScalePendingValue();
                        ParameterPatching.TryRemovePathValue(patched);
                        Parameter.ActualValue = patched.ActualValue;
                        // Re-derives the bound parameter's pending value from the ActualValue it
                        // has just received.
                        Parameter.AsType<Float32Parameter>().ScalePendingValue();
                        Modified = parameter.ActualValue == parameter.ConnectValue
                            ? ValueModifiedState.UnModified
                            : ValueModifiedState.Modified;
                        OnAllPropertiesChanged();
                    }
                }

            }
        }

        /// <summary>
        /// Returns the ActualValue as a float.
        /// </summary>
        public float FloatValue
        {
            get
            {
                // Int32 values are widened to float. String and other parameters read as 0.
                if (Parameter is Int32Parameter intParam)
                {
                    return intParam.ActualValue;
                }

                if (Parameter is Float32Parameter floatParam)
                {
                    return floatParam.ActualValue;
                }

                return 0;
            }
            set
            {
                if (_init)
                {
                    _init = false;
                    return;
                }

                // When the value is unchanged, this only refreshes the bound text. Nothing is
                // written.
                if (FloatValue == value)
                {
                    OnPropertyChanged("StringValue");
                    return;
                }
                if (Parameter is Int32Parameter intParam) {
                    // A write happens when the truncated value differs or the current value is off
                    // the step grid. For example, if ActualValue is 7 and 7.9 arrives, 7.9 passes
                    // the equality check above and truncates to 7. That 7 is written only if 7 is
                    // not on the step grid.
                    if (intParam.ActualValue != (int) value || !intParam.StepSized()) {
                        intParam.ActualValue = intParam.GetStepSizedValue((int) value);
                        intParam.PendingWriteValue = intParam.ActualValue;
                        Modified = intParam.ActualValue == intParam.ConnectValue
                            ? ValueModifiedState.UnModified
                            : ValueModifiedState.Modified;
                        OnAllPropertiesChanged();
                    }
                }

                if (Parameter is Float32Parameter floatParam) {
                    if (floatParam.ActualValue != value || !floatParam.StepSized()) {
                        floatParam.ActualValue = floatParam.GetStepSizedValue(value);
                        floatParam.CheckRange();
                        floatParam.ScalePendingValue();
                        Modified = floatParam.ActualValue == floatParam.ConnectValue
                            ? ValueModifiedState.UnModified
                            : ValueModifiedState.Modified;
                        OnAllPropertiesChanged();
                    }
                }

                // Listeners are notified unless the user is typing. This happens even when no
                // write took place above.
                if(!IsInEditMode)
                {
                    InvokeParameterHasChanged(this, true, false);
                }
            }
        }

        /// <summary>
        /// The integer value of Actual Value
        /// </summary>
        public int IntegerValue {
            get {
                if (Parameter is Int32Parameter intParam) {
                    return intParam.ActualValue;
                }

                return 0;
            }
            set {
                if (_init) {
                    _init = false;
                    return;
                }

                // No step sizing or range check is done here. The integer is written directly to
                // ActualValue and the pending value.
                if (!(Parameter is Int32Parameter intParam)) return;
                if (intParam.ActualValue != value) {
                    intParam.ActualValue = value;
                    intParam.PendingWriteValue = value;
                    Modified = intParam.ActualValue == intParam.ConnectValue
                        ? ValueModifiedState.UnModified
                        : ValueModifiedState.Modified;
                    OnAllPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Returns a bool indicating if user is typing action active in control 
        /// </summary>
        public bool IsInEditMode {
            get {
                return _isInEditMode;
            } 
            set {
                // Raises a notification on every assignment, even when the value is the same.
                _isInEditMode = value;
                OnPropertyChanged("IsInEditMode");
            } 
        }

        /// <summary>
        /// The maximum value of the parameter
        /// </summary>
        public string MaxValueText
        {
            get
            {
                var result = string.Empty;
                // The limits come from the patched copy, so the shown range matches the one
                // StringValue enforces. Non-numeric parameters give an empty string.
                var patched = GetPatched(Parameter);
                if (patched is Int32Parameter intP) {
                    result = intP.Maximum.ToString(CultureInfo.CurrentCulture);
                } else if (patched is Float32Parameter floatP) {
                    result = floatP.Maximum.ToString(CultureInfo.CurrentCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// The min value of the parameter
        /// </summary>
        public string MinValueText
        {
            get
            {
                var result = string.Empty;
                var patched = GetPatched(Parameter);
                if (patched is Int32Parameter intP) {
                    result = intP.Minimum.ToString(CultureInfo.CurrentCulture);
                } else if (patched is Float32Parameter floatP) {
                    result = floatP.Minimum.ToString(CultureInfo.CurrentCulture);
                }

                return result;
            }
        }

        /// <summary>
        /// Say the Parameter is changed Event to maintain parameter change.
        /// </summary>
        public event ParameterControlEvent OnParameterHasChanged;

        /// <summary>
        /// Returns a copy of the parameter with its patched value applied, so that the
        /// user cannot set the value beyond what the patch allows.
        /// </summary>
        private BaseParameter GetPatched(BaseParameter value)
        {
            // The copy constructors keep patching away from the bound Parameter. For other
            // parameter types, null is passed to TrySetPathValue and then returned.
            BaseParameter patched = null;
            if (value is Int32Parameter intPar)
            {
                patched = new Int32Parameter(intPar);
            }
            else if (value is Float32Parameter floatPar)
            {
                patched = new Float32Parameter(floatPar);
            }
            ParameterPatching.TrySetPathValue(patched);

            return patched;
        }

        /// <summary>
        /// Validates that the actual value is in range and saves it
        /// </summary>
        private void WriteActualValue(object actualValue)
        {
            // Callers must box an int for Int32 parameters and a float for Float32 parameters,
            // because the unboxing casts below need that exact type. A parameter without a type
            // reference is not written. Bindings are still notified at the end.
            if (Parameter is Int32Parameter intParam && intParam.Int32ParamTypeRef != null) {
                if (intParam.ActualValue != (int) actualValue) {
                    intParam.ActualValue = (int) actualValue;
                    // Range checking happens after the assignment. The pending value is then taken
                    // from the checked ActualValue.
                    intParam.CheckRange();
                    intParam.PendingWriteValue = intParam.ActualValue;
                    intParam.WasModified = true;
                    Parameter.WasModified = true;
                    // WasModified is based on whether the value differs from ConnectValue. The
                    // parameter's own WasModified is set to true either way.
                    WasModified = intParam.ActualValue != intParam.ConnectValue;
                    Modified = WasModified
                        ? ValueModifiedState.Modified
                        : ValueModifiedState.UnModified;
                    // UndoValue follows every write made here, so UndoToActualValue restores the
                    // latest value written through this method.
                    UndoValue.ActualValue = intParam.ActualValue;
                }

                // Assigning the value that was just written causes no second write. Its only
                // possible effect is consuming the _init flag.
                IntegerValue = intParam.ActualValue;
            } else if (Parameter is Float32Parameter floatParam && floatParam.Float32ParamTypeRef != null) {
                if (Math.Abs(floatParam.ActualValue - (float) actualValue) > ZeroDelta) {
                    floatParam.ActualValue = (float) actualValue;
                    floatParam.CheckRange();
                    floatParam.ScalePendingValue();
                    floatParam.WasModified = true;
                    Parameter.WasModified = true;
                    WasModified = floatParam.ActualValue != floatParam.ConnectValue;
                    Modified = WasModified ? ValueModifiedState.Modified : ValueModifiedState.UnModified;
                    UndoValue.ActualValue = floatParam.ActualValue;
                }

                // Because the value is equal, FloatValue takes its early path. That path raises a
                // StringValue notification, or consumes _init on first use.
                FloatValue = floatParam.ActualValue;
            }

            OnAllPropertiesChanged();
        }

        #region Increment and Decrement
        /// <summary>
        /// Increments or decrements the actual value depending on the multiplier used.
        /// </summary>
        private void IncrementOrDecrementActualValue(int multiplier)
        {
            if (Parameter is Float32Parameter floatParam && floatParam.Float32ParamTypeRef != null)
            {
                // Stepping adds StepSize times the multiplier with no clamping to Minimum or
                // Maximum here; any range limiting is left to CheckRange.
                var newActualValue = floatParam.ActualValue + (floatParam.Float32ParamTypeRef.StepSize * multiplier);
                WriteActualValue(newActualValue);
            }
            else if (Parameter is Int32Parameter intParam && intParam.Int32ParamTypeRef != null)
            {
                var newActualValue = intParam.ActualValue + (intParam.Int32ParamTypeRef.StepSize * multiplier);
                WriteActualValue(newActualValue);
            }

            // Raised even when neither branch wrote anything.
            InvokeParameterHasChanged(this, true, false);
        }

        /// <summary>
        /// Increments the ActualValue by one step size
        /// </summary>
        private void IncrementActualValue()
        {
            // Passes a multiplier of 1, so one step size is added. For example, 5.0 with a step of
            // 0.5 becomes 5.5 before CheckRange.
            IncrementOrDecrementActualValue(1);
        }

        /// <summary>
        /// Used for a delegate command for IncrementActualValueCommand
        /// </summary>
        private bool CanIncrementActualValue()
        {
            return true;
        }

        /// <summary>
        /// Decrements the ActualValue by one step size
        /// </summary>
        private void DecrementActualValue()
        {
            IncrementOrDecrementActualValue(-1);
        }

        /// <summary>
        /// Used for a delegate command for DecrementActualValueCommand
        /// </summary>
        private bool CanDecrementActualValue()
        {
            return true;
        }
        #endregion

        #region Undo
        /// <summary>
        /// Sets the actual value to the connect value; i.e. the value
        /// of the param when the DORRIFEN connected to the PC.
        /// </summary>
        public void UndoToConnectValue()
        {
            // Undo raises OnParameterHasChanged, and this method raises it again afterwards, so
            // listeners receive two notifications per call. The parameter's WasModified is cleared
            // no matter which value was written.
            if (Parameter is Int32Parameter intParam)
            {
                Undo(intParam.ConnectValue);
            }
            else if (Parameter is Float32Parameter floatParam)
            {
                Undo(floatParam.ConnectValue);
            }
            Parameter.WasModified = false;

            InvokeParameterHasChanged(this, true, false);
        }

        /// <summary>
        /// Sets the actual value to the default value.
        /// </summary>
        public void UndoToDefaultValue()
        {
            // Reads the default from the type reference. Here the Int32 branch needs
            // Int32ParamTypeRef to be set.
            if (Parameter is Int32Parameter intParam)
            {
                Undo(intParam.Int32ParamTypeRef.DefaultValue);
            }
            else if (Parameter is Float32Parameter floatParam)
            {
                Undo(floatParam.Float32ParamTypeRef.DefaultValue);
            }
            Parameter.WasModified = false;

            InvokeParameterHasChanged(this, true, false);
        }

        /// <summary>
        /// Sets the actual value back to the undo value.
        /// </summary>
        public void UndoToActualValue()
        {
            // When UndoValue is null, nothing is written, but WasModified is still cleared and
            // listeners are still notified.
            if (Parameter is Int32Parameter && UndoValue != null)
            {
                Undo(UndoValue.AsType<Int32Parameter>().ActualValue);
            }
            else if (Parameter is Float32Parameter && UndoValue != null)
            {
                Undo(UndoValue.AsType<Float32Parameter>().ActualValue);
            }
            Parameter.WasModified = false;

            InvokeParameterHasChanged(this, true, false);
        }

        /// <summary>
        /// Saves the undo value and then resets the actual value.
        /// </summary>
        private void Undo(object undoValue)
        {
            // The value must be boxed as the parameter's own type, because the unboxing casts
            // require an exact match. A string parameter falls through both branches unchanged.
            if (Parameter is Int32Parameter)
            {
                WriteActualValue((int) undoValue);
                OnAllPropertiesChanged();

                InvokeParameterHasChanged(this, true, false);
            }
            else if (Parameter is Float32Parameter)
            {
                WriteActualValue((float) undoValue);
                OnAllPropertiesChanged();

                InvokeParameterHasChanged(this, true, false);
            }
        }

        /// <summary>
        /// Indicates if the actual value has changed.
        /// </summary>
        public bool HasActualValueChanged()
        {
            // A missing UndoValue counts as changed. A parameter that is neither Int32 nor Float32
            // always reports a change. Floats are compared with the ZeroDelta tolerance.
            if (Parameter is Int32Parameter intParam)
            {
                return UndoValue == null || intParam.ActualValue != UndoValue.AsType<Int32Parameter>().ActualValue;
            }

            if (!(Parameter is Float32Parameter par))
                return true;

            return UndoValue == null || Math.Abs(par.ActualValue - UndoValue.AsType<Float32Parameter>().ActualValue) > ZeroDelta;
        }
        #endregion

        /// <summary>
        /// Reacts only to ActualValue changes coming from Float32 parameters. The new value is
        /// pushed into FloatValue. It is then formatted in the current culture and fed back through
        /// the StringValue setter, which parses, rounds and snaps it again.
        /// </summary>
        private void ActualValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "ActualValue") {
                if (!(sender is Float32Parameter floatPar)) return;
                FloatValue = floatPar.ActualValue;
                StringValue = FloatValue.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Updates the text values in the string
        /// </summary>
        public void Update()
        {
            OnAllPropertiesChanged();
		}

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            // An empty property name is included so that an all-properties notification also
            // recomputes WasModified. The displayed number is re-pushed as well. Reassigning the
            // same value here only refreshes the text or consumes _init, so it does not raise
            // "Modified" again.
            if (args.PropertyName == "Modified" || args.PropertyName == String.Empty)
            {
                if(Parameter?.DataType == ParameterDataType.DT_FLOAT32)
                {
                    var settable = Parameter.AsType<Float32Parameter>();
                    WasModified = Math.Abs(settable.ActualValue - settable.ConnectValue) > ZeroDelta;
                    FloatValue = settable.ActualValue;
                }
                else if(Parameter?.DataType == ParameterDataType.DT_INT32)
                {
                    var settable = Parameter.AsType<Int32Parameter>();
                    WasModified = settable.ActualValue != settable.ConnectValue;
                    IntegerValue = settable.ActualValue;
                }
            }
        }

        /// <summary>
        /// Every call in this class passes changed as true and the refresh trigger as false.
        /// </summary>
        protected void InvokeParameterHasChanged(ParameterDataContext aParameterData, bool changed, bool aRefreshTrigger) {
            OnParameterHasChanged?.Invoke(aParameterData, changed, aRefreshTrigger);
        }

        /// <summary>
        /// Refreshes only the limit texts. The value and Modified are left untouched.
        /// </summary>
        public void Refresh() {
            OnPropertyChanged("MinValueText");
            OnPropertyChanged("MaxValueText");
        }
    }
}
