/*
 * Wraps a single numeric or string parameter for an edit control. Text typed by the user enters
 * through StringValue, where it is parsed, rounded and snapped to the parameter's step size and
 * range. Only a real change is written as both the actual and the pending write value, flagged as
 * modified and announced to every binding. Displayed text and limits are read from the object
 * built by GetPatched rather than from Parameter directly, and a PropertyChanged handler feeds a
 * float's ActualValue changes back through the same path.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Extensions.Parameter;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.econ.Core.Utilities;
using DORRIFEN.Controls;
using MessageHandler;

namespace DORRIFEN.Data
{
    public class ParameterDataContext : BaseViewModel
    {
        /// <summary>
        /// This is the tolerance for float comparison: a new value within 1e-06 of the current one,
        /// such as 2.5000004 against 2.5, counts as unchanged and is not written.
        /// </summary>
        public const double ZeroDelta = 1e-06;

        private BaseParameter _parameter;
        private ValueModifiedState _modified;
        private bool _isInEditMode;

        public BaseParameter Parameter
        {
            get { return _parameter; }
            set
            {
                if (_parameter != null)
                {
                    // The handler is detached from the old parameter so that its later changes no
                    // longer reach this view model.
                    _parameter.PropertyChanged -= ActualValueChanged;
                }
                if (value != null)
                {
                    // Removing the handler before adding it keeps exactly one subscription, even
                    // when the same parameter is assigned twice.
                    value.PropertyChanged -= ActualValueChanged;
                    value.PropertyChanged += ActualValueChanged;
                }
                _parameter = value;
                // Every bound property depends on the parameter, so all of them are announced.
                OnAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Returns a new Int32Parameter or Float32Parameter built from the given one, after
        /// ParameterPatching.TrySetPathValue has run on it. For any other type, null is passed on
        /// and returned.
        /// </summary>
        private BaseParameter GetPatched(BaseParameter value)
        {
            BaseParameter patched = null;
            Int32Parameter intParam = value as Int32Parameter;
            if (intParam != null)
            {
                patched = new Int32Parameter(intParam);
            }
            else
            {
                Float32Parameter floatParam = value as Float32Parameter;
                if (floatParam != null)
                {
                    patched = new Float32Parameter(floatParam);
                }
            }
            ParameterPatching.TrySetPathValue(patched);
            return patched;
        }

        private void ActualValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only ActualValue changes of a float parameter are handled; other property names, and
            // integer or string parameters, are ignored.
            if (propertyChangedEventArgs.PropertyName == "ActualValue")
            {
                Float32Parameter floatParam = sender as Float32Parameter;
                if (floatParam != null)
                {
                    // When the sender is the current Parameter, its ActualValue already equals
                    // this value, so the FloatValue setter writes nothing. The StringValue
                    // assignment below then runs the value through rounding and step sizing, and
                    // writes back only if that moves it by more than ZeroDelta.
                    FloatValue = floatParam.ActualValue;
                    string text = FloatValue.ToString(CultureInfo.CurrentCulture);
                    StringValue = text;
                }
            }
        }

        public BaseParameter UndoValue { get; set; }

        public ValueModifiedState Modified
        {
            get { return _modified; }
            set
            {
                _modified = value;
                OnPropertyChanged("Modified");
            }
        }

        public string ParamUnitText { get; set; }

        public string HelpText { get; set; }

        public string StringValue
        {
            get
            {
                // Numbers are formatted in the current culture from the patched object, so the
                // text can differ from Parameter's own ActualValue. Unsupported types show an
                // empty string.
                if (Parameter is Int32Parameter)
                {
                    return ParamHelper.FormatText(
                        (GetPatched(Parameter) as Int32Parameter).ActualValue.ToString(CultureInfo.CurrentCulture), Parameter);
                }
                if (Parameter is Float32Parameter)
                {
                    return ParamHelper.FormatText(
                        (GetPatched(Parameter) as Float32Parameter).ActualValue.ToString(CultureInfo.CurrentCulture), Parameter);
                }
                if (Parameter is StringParameter)
                {
                    return (Parameter as StringParameter).ActualValue;
                }
                return string.Empty;
            }
            set
            {
                if (Parameter is Int32Parameter)
                {
                    Int32Parameter intParam = Parameter as Int32Parameter;
                    int newValue = 0;
                    try
                    {
                        // On a parse failure, the error is reported through EconMessage and the
                        // current value is kept, so bad text never writes a new value. The kept
                        // value still passes through step sizing below.
                        newValue = (int)ParamHelper.ConvertToNumber(value, intParam);
                    }
                    catch (Exception ex)
                    {
                        EconEnvironment.EconMessage(MessageType.Error, ex.Message);
                        if (intParam != null)
                        {
                            newValue = intParam.ActualValue;
                        }
                    }
                    // The value is snapped with the integer kind against the parameter's step
                    // size, minimum and maximum, all of them passed as float.
                    newValue = (int)ParamHelper.ComputeStepSizedValue((float)newValue, (float)intParam.Int32ParamTypeRef.StepSize,
                        (float)intParam.Minimum, (float)intParam.Maximum, Float32Kind.Integer);
                    // Only a real change is written: the actual and pending values, WasModified
                    // and the Modified state are set, and all bindings are refreshed.
                    if (intParam.ActualValue != newValue)
                    {
                        intParam.ActualValue = newValue;
                        intParam.PendingWriteValue = intParam.ActualValue;
                        intParam.WasModified = true;
                        Modified = ValueModifiedState.Modified;
                        OnAllPropertiesChanged();
                    }
                }
                else if (Parameter is StringParameter)
                {
                    (Parameter as StringParameter).ActualValue = value;
                }
                else if (Parameter is Float32Parameter)
                {
                    Float32Parameter floatParam = Parameter as Float32Parameter;
                    double number = 0d;
                    float newValue;
                    try
                    {
                        number = ParamHelper.ConvertToNumber(value, floatParam);
                    }
                    catch (Exception ex)
                    {
                        EconEnvironment.EconMessage(MessageType.Error, ex.Message);
                        if (floatParam != null)
                        {
                            number = floatParam.ActualValue;
                        }
                    }
                    // The number is rounded to the precision given by the type's Float32Kind
                    // before any range handling.
                    newValue = VariableParameterConverter.RoundValue(number, floatParam.Float32ParamTypeRef.Float32Kind);
                    // A value at or above Maximum is set to Maximum as is, skipping step sizing.
                    if (newValue >= floatParam.Maximum)
                    {
                        newValue = floatParam.Maximum;
                    }
                    else
                    {
                        newValue = ParamHelper.ComputeStepSizedValue(newValue, floatParam.Float32ParamTypeRef.StepSize,
                            floatParam.Minimum, floatParam.Maximum, floatParam.Float32ParamTypeRef.Float32Kind);
                    }
                    if (Math.Abs(floatParam.ActualValue - newValue) > ZeroDelta)
                    {
                        floatParam.ActualValue = newValue;
                        // AdjustRange runs on the new value, and then ScalePendingValue derives
                        // the pending write value from it, instead of assigning the pending value
                        // directly as the integer branch does.
                        floatParam.AdjustRange();
                        ParamHelper.ScalePendingValue(floatParam);
                        floatParam.WasModified = true;
                        Modified = ValueModifiedState.Modified;
                        OnAllPropertiesChanged();
                    }
                }
            }
        }

        public float FloatValue
        {
            get
            {
                // Integers are widened to float, and any other type reads as 0.
                if (Parameter is Int32Parameter)
                {
                    return (Parameter as Int32Parameter).ActualValue;
                }
                if (Parameter is Float32Parameter)
                {
                    return (Parameter as Float32Parameter).ActualValue;
                }
                return 0f;
            }
            set
            {
                // The integer branch writes and refreshes on every assignment, with no equality
                // check and no step sizing. The cast truncates, so 3.9 becomes 3.
                if (Parameter is Int32Parameter)
                {
                    Int32Parameter intParam = Parameter.AsType<Int32Parameter>();
                    intParam.ActualValue = (int)value;
                    intParam.PendingWriteValue = (int)value;
                    intParam.WasModified = true;
                    OnAllPropertiesChanged();
                }
                if (Parameter is Float32Parameter)
                {
                    Float32Parameter floatParam = Parameter.AsType<Float32Parameter>();
                    // This is an exact float comparison rather than ZeroDelta, and neither branch
                    // of this setter sets Modified.
                    if (floatParam.ActualValue != value)
                    {
                        floatParam.ActualValue = value;
                        floatParam.AdjustRange();
                        ParamHelper.ScalePendingValue(floatParam);
                        floatParam.WasModified = true;
                        OnAllPropertiesChanged();
                    }
                }
            }
        }

        public float IntegerValue
        {
            get
            {
                Int32Parameter intParam = Parameter as Int32Parameter;
                if (intParam != null)
                {
                    return intParam.ActualValue;
                }
                return 0f;
            }
            set
            {
                // The value is written through the parameter's own SetValue, and a non-integer
                // parameter ignores the assignment. The cast truncates toward zero, so -2.7
                // becomes -2.
                Int32Parameter intParam = Parameter as Int32Parameter;
                if (intParam != null)
                {
                    intParam.SetValue((int)value);
                    OnAllPropertiesChanged();
                }
            }
        }

        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                _isInEditMode = value;
                OnPropertyChanged("IsInEditMode");
            }
        }

        /// <summary>
        /// Limits come from the patched object and use the invariant culture, so 1.5 shows as "1.5"
        /// even where StringValue would show "1,5". MinValueText works the same way, and
        /// unsupported types give an empty string.
        /// </summary>
        public string MaxValueText
        {
            get
            {
                string text = string.Empty;
                BaseParameter patched = GetPatched(Parameter);
                Int32Parameter intParam = patched as Int32Parameter;
                if (intParam != null)
                {
                    text = intParam.Maximum.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    Float32Parameter floatParam = patched as Float32Parameter;
                    if (floatParam != null)
                    {
                        text = floatParam.Maximum.ToString(CultureInfo.InvariantCulture);
                    }
                }
                return text;
            }
        }

        public string MinValueText
        {
            get
            {
                string text = string.Empty;
                BaseParameter patched = GetPatched(Parameter);
                Int32Parameter intParam = patched as Int32Parameter;
                if (intParam != null)
                {
                    text = intParam.Minimum.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    Float32Parameter floatParam = patched as Float32Parameter;
                    if (floatParam != null)
                    {
                        text = floatParam.Minimum.ToString(CultureInfo.InvariantCulture);
                    }
                }
                return text;
            }
        }

        /// <summary>
        /// Lets callers refresh every binding after the parameter has been changed outside this
        /// class.
        /// </summary>
        public void Update()
        {
            OnAllPropertiesChanged();
        }
    }
}
