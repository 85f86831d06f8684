/*
 * Helpers for parameter user controls that set up a slider and produce the unit symbol, tooltip
 * and display name for a BaseParameter. Only Int32Parameter and Float32Parameter are handled. Any
 * other kind leaves the slider unchanged and gets an empty string from each text helper.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.Controls {
    public class BaseParameterControl : UserControl {
        public BaseParameterControl() { }

        protected void InitializeParameterSlider(Slider slider, BaseParameter baseParameter) {
            if (baseParameter is Int32Parameter int32Parameter) {
                // The bounds are set before the value so the new value is not clamped by the old
                // range; snapping to ticks of one step size limits the slider to multiples of that
                // step.
                slider.Minimum = int32Parameter.Minimum;
                slider.Maximum = int32Parameter.Maximum;
                slider.SmallChange = int32Parameter.Int32ParamTypeRef.StepSize;
                slider.TickFrequency = int32Parameter.Int32ParamTypeRef.StepSize;
                slider.IsSnapToTickEnabled = true;
                if (Convert.ToDouble(baseParameter.ActualValue) != slider.Value)
                    slider.Value = Convert.ToDouble(int32Parameter.ActualValue);
            } else if (baseParameter is Float32Parameter floatParameter) {
                // Float bounds and steps are rounded according to Float32Kind by
                // VariableParameterConverter.RoundValue before use.
                slider.Minimum = VariableParameterConverter.RoundValue(floatParameter.Minimum, floatParameter.Float32ParamTypeRef.Float32Kind);
                slider.Maximum = VariableParameterConverter.RoundValue(floatParameter.Maximum, floatParameter.Float32ParamTypeRef.Float32Kind);
                slider.SmallChange = VariableParameterConverter.RoundValue(floatParameter.Float32ParamTypeRef.StepSize, floatParameter.Float32ParamTypeRef.Float32Kind);
                slider.TickFrequency = VariableParameterConverter.RoundValue(floatParameter.Float32ParamTypeRef.StepSize, floatParameter.Float32ParamTypeRef.Float32Kind);
                slider.IsSnapToTickEnabled = true;
                // A difference within 0.000001 counts as equal, so a slider at 0.5000004 stays in
                // place for an actual value of 0.5.
                if (Math.Abs(Convert.ToDouble(floatParameter.ActualValue - slider.Value)) > 0.000001d)
                    slider.Value = floatParameter.ActualValue;
            }
        }
        protected string GetParameterScientificSymbol(BaseParameter baseParameter) {
            var parameterScientificSymbol = string.Empty;
            // A unit of 0 skips the lookup and returns the empty string.
            if (baseParameter is Int32Parameter int32Parameter && int32Parameter.Int32ParamTypeRef.Unit != 0)
                parameterScientificSymbol = JalvetiaUnits.LookupUnitScientificSymbol(int32Parameter.Int32ParamTypeRef.Unit);
            else if (baseParameter is Float32Parameter floatParameter && floatParameter.Float32ParamTypeRef.Unit != 0)
                parameterScientificSymbol = JalvetiaUnits.LookupUnitScientificSymbol(floatParameter.Float32ParamTypeRef.Unit);

            return parameterScientificSymbol;
        }

        protected string GetParameterTooltip(BaseParameter baseParameter) {
            var parameterTooltip = string.Empty;
            if (baseParameter is Int32Parameter int32Parameter)
                parameterTooltip = int32Parameter.Int32ParamTypeRef.DefaultValue.ToString(CultureInfo.InvariantCulture);
            else if (baseParameter is Float32Parameter floatParameter)
                parameterTooltip = floatParameter.Float32ParamTypeRef.DefaultValue.ToString(CultureInfo.InvariantCulture);

            return parameterTooltip;
        }

        protected string GetParameterDisplayName(BaseParameter baseParameter) {
            var parameterDisplayName = string.Empty;
            if (baseParameter is Int32Parameter int32Parameter)
                parameterDisplayName = int32Parameter.GetText(int32Parameter.Int32ParamTypeRef.DisplayNameTextGuid);
            else if (baseParameter is Float32Parameter floatParameter)
                parameterDisplayName = floatParameter.GetText(floatParameter.Float32ParamTypeRef.DisplayNameTextGuid);

            return parameterDisplayName;
        }
    }
}
