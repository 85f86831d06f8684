using System;
using System.Globalization;
using System.Windows.Data;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;

namespace DORRIFEN.Converters
{
    /// <summary>
    /// Converts a parameter to its patched minimum or maximum value
    /// </summary>
    public class ValuePatchConverter : IValueConverter
    {
        /// <summary>
        /// Converts value to patch edescription
        /// </summary>
        /// <param name="value">The parameter whose patched min or max value is returned.</param>
        /// <param name="targetType">TargetType.</param>
        /// <param name="parameter">Min or Max.</param>
        /// <param name="culture">Current culture.</param>
        /// <returns>Min, Max or Value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the patched minimum or maximum without changing the bound parameter object.
            object val = value;

            string paramStr = parameter as string;
            // The parameter must be a non-null string; matching "min" or "max" ignores case.
            if (paramStr.ToLower().Equals("min"))
            {
                if (val is Float32ParameterType floatParam)
                {
                    // Works on a copy so that patching never changes the bound parameter instance.
                    floatParam = new Float32ParameterType(floatParam);
                    ParameterPatching.TrySetPathValue(floatParam);
                    return floatParam.AbsoluteMinimum;
                }
                else if (val is Int32ParameterType intParam)
                {
                    intParam = new Int32ParameterType(intParam);
                    ParameterPatching.TrySetPathValue(intParam);
                    return intParam.AbsoluteMinimum;
                }
                // Values that are neither Float32 nor Int32 parameters give an int 0, whatever the
                // target type.
                return 0;
            }

            if (paramStr.ToLower().Equals("max"))
            {
                if (val is Float32ParameterType floatParam)
                {
                    floatParam = new Float32ParameterType(floatParam);
                    ParameterPatching.TrySetPathValue(floatParam);
                    return floatParam.AbsoluteMaximum;
                }
                else if (val is Int32ParameterType intParam)
                {
                    intParam = new Int32ParameterType(intParam);
                    ParameterPatching.TrySetPathValue(intParam);
                    return intParam.AbsoluteMaximum;
                }
                return 0;
            }
            // A parameter other than min or max gives 0, not the value itself.
            return 0;
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Not implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
