/*
 * Formats a bound DateTime with the binding's culture, and shows DateTime.MinValue or any
 * non-DateTime value as an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORRIFEN.Converters
{
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is DateTime)
            {
                if ((DateTime) value == DateTime.MinValue)
                {
                    return "";
                }
                return ((DateTime)value).ToString(culture);
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Whatever text comes back, the result is DateTime.MinValue, which is the same value
            // the forward direction shows as empty.
            return DateTime.MinValue;
        }
    }
}
