using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using DORRIFEN.Logic.Branded;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using prineNia;


namespace DORRIFEN.Converters
{
    /// <summary>
    /// A converter which checks the visibility of the floating point user cutout.
    /// </summary>
    public class MultiCutoutCurrentVisibilityValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts multiple input values to visibility based on certain constraints.
        /// </summary>
        /// <param name="values">Two value arrays for analyze. [0] Actuator definition. [1] Actuator setting. </param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">A feature type enum.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Visibility of the combo box.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays Collapsed unless the actuator definition and the setting type agree with the
            // feature parameter.
            Visibility visibility = Visibility.Collapsed;

            // Only an empty array is handled here; a single element still reaches values[1].
            if (values.Length == 0)
            {
                return visibility;
            }

            if (values[0] is Actuator actuatorDefiniton
                 && parameter is FeatureType visibilityType)
            {

                // The feature translator decides the visibility to return when the match succeeds,
                // so that value may itself be hidden.
                var visibilityByTranslator = FeatureVisibilityTranslator.Instance[visibilityType];

                // The integer setting type applies when the cutout current is absolute or not
                // specified at all.
                if (values[1] is X1SeatTypeInt32)
                {
                    if (actuatorDefiniton.CutoutCurrentTypeF32.Float32Kind == Float32Kind.Absolute 
                        || !actuatorDefiniton.cutoutCurrentF32Specified)
                    {
                        visibility = visibilityByTranslator;
                    }
                }
                // The float setting type applies only when the cutout current is specified and not
                // absolute, which is the opposite of the integer case.
                if (values[1] is X1SeatTypeF32 
                    && actuatorDefiniton.CutoutCurrentTypeF32.Float32Kind != Float32Kind.Absolute 
                    && actuatorDefiniton.cutoutCurrentF32Specified)
                {
                    visibility = visibilityByTranslator;
                }
            }
            return visibility;
        }

        /// <summary>
        /// Converts back the visibility to values.
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetTypes">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Not implemented.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
