using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace DORRIFEN.Converters
{
    /// <summary>
    /// converts multiple visibilities to one
    /// set the converter param to "inverted,inverted" so the first input becomes inverted and the second input becomes also inverted
    /// use the converter param "," so leave content empty
    /// </summary>
    public class MultiVisibilityToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert Multi Value.
        /// </summary>
        /// <param name="inputElements">Values.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture Info.</param>
        /// <returns>Converted Result.</returns>
        public object Convert(object[] inputElements, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or empty input array gives Collapsed, not Visible.
            if (inputElements == null || inputElements.Length == 0)
            {
                return Visibility.Collapsed;
            }

            bool isVisible = false;
            // The parameter is a comma-separated list matched to the inputs by position, so
            // "inverted," inverts only the first input.
            var  parameterString = parameter as string;
            var parameterItems = parameterString?.Split(',').ToList();

            for (int i = 0; i < inputElements.Length; i++)
            {
                // An input that is not a Visibility counts as not visible and collapses the
                // result.
                isVisible = false;

                if (inputElements[i] is Visibility visible)
                {
                    isVisible = visible == Visibility.Visible;
                    // The check ignores case and surrounding spaces; extra or missing parameter
                    // entries are ignored.
                    if (parameterItems?.Count > i && parameterItems[i].ToUpperInvariant().Trim() == "INVERTED")
                    {
                        isVisible = !isVisible;
                    }
                }

                // Inputs are combined with AND and the loop stops at the first input that is not
                // visible. Hidden counts the same as Collapsed.
                if (!isVisible)
                {
                    break;
                }
            }

            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Convert Back Multi Value.
        /// </summary>
        /// <param name="value">Values.</param>
        /// <param name="targetTypes">Target Types.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture Info.</param>
        /// <returns>Converted Result.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
