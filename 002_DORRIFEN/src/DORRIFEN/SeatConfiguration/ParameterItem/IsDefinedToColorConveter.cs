/*
 * Maps a boolean-like binding value to a brush: true gives opaque black, false gives red.
 * ConvertBack throws, so bindings that use this converter must be one-way.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace DORRIFEN.SeatConfiguration.ParameterItem
{
    public class IsDefinedToColorConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush myRedOrBlackBasedOnIsDefined;
            // System.Convert.ToBoolean turns null into false, which gives red, and parses "True"
            // or "False" strings, but throws on any other string.
            if (System.Convert.ToBoolean(value))
            {
                myRedOrBlackBasedOnIsDefined = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            }
            else
            {
                myRedOrBlackBasedOnIsDefined = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }

            return myRedOrBlackBasedOnIsDefined;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
