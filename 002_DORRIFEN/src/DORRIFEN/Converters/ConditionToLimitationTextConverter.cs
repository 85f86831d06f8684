using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using DORRIFEN.SeatConfiguration.Restrictions;

namespace DORRIFEN.Converters
{
    /// <summary>
    ///  Converts ConditionModel by enumConditions to text 
    /// </summary>
    public class ConditionToLimitationTextConverter : IValueConverter
    {
        /// <summary>
        /// Converts ConditionModel by enumConditions to text 
        /// </summary>
        /// <param name="value">ConditionModel structure.</param>
        /// <param name="targetType">Target type for conversion.</param>
        /// <param name="parameter">No parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>evaluated string</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of any other type becomes null here, and every condition below then passes
            // on as null.
            var result = value as InclinationConditionRestrictionData;
            var actuatorAngleCondition = result?.Condition?.ActuatorAngleCondition;
            var inclinationCondition = result?.Condition?.InclinationCondition;
            // All three conditions and the restriction conditions go to the text builder, which
            // decides which of them are used.
            var actuatorCondition = result?.Condition?.ActuatorCondition;
            // Restrictions conditions still needed because X1SeatTypeInt16 doesnt have an inclination sensor
            return
                DealerViewTools.CreateConditionLimitationText(actuatorAngleCondition, inclinationCondition,
                    actuatorCondition, result?.RestrictionModel?.conditions);
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value">Not implemented.</param>
        /// <param name="targetType">Not implemented.</param>
        /// <param name="parameter">Not implemented.</param>
        /// <param name="culture">Not implemented.</param>
        /// <returns>Not implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
