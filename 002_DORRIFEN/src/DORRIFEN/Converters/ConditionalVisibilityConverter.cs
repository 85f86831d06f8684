/*
 * Combines several Visibility values into one, for multi-bindings that show an element only when
 * every input allows it. A comma-separated converter parameter can mark inputs by position as
 * "inverted". Inputs that are not Visibility values are skipped and never hide the element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace DORRIFEN.Converters
{
    public class ConditionalVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return DependencyProperty.UnsetValue;
            }

            // Position i of the parameter applies to values[i]; with no parameter, no input is
            // inverted.
            string[] parameters = parameter?.ToString()?.Split(',') ?? new string[0];
            bool result = true;

            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] is Visibility vis)
                {
                    bool invert = (parameters.Length > i) && parameters[i].Trim().ToLower(CultureInfo.CurrentCulture) == "inverted";

                    // Example: values {Visible, Collapsed} with parameter ",inverted" pass both
                    // checks, so the result is Visible.
                    if ((vis != Visibility.Visible && !invert)
                        || (vis == Visibility.Visible && invert))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
