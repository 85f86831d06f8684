using System;
using System.Globalization;
using System.Windows.Data;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Converter Returns an int referencing what type of condition data is currently in use
    /// </summary>
    public class ConditionDataConverter : IValueConverter
    {
        /// <summary>
        /// Returns an int based on the type of condition that is passed in:
        /// -1 = No Condition available
        ///  0 = Switch Condition
        ///  1 = Inclination Condition
        ///  2 = Actuator Condition
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // -1 stays the result for null, a value of another type, or a ConditionsData with no
            // condition set.
            var index = -1;
            if (value != null)
            {
                var conditionData = value as ConditionsData;
                if (conditionData != null)
                {
                    // Order matters: when several conditions are set, switch wins over
                    // inclination, and inclination over actuator.
                    if (conditionData.SwitchCondition != null)
                    {
                        index = 0;
                    }
                    else if (conditionData.InclinationCondition != null)
                    {
                        index = 1;
                    }
                    else if (conditionData.ActuatorCondition != null)
                    {
                        index = 2;
                    }
                }
            }
            return index;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only OneWay bindings may use this converter; writing back throws.
            throw new System.NotImplementedException();
        }
    }
}
