/*
 * Turns a bound bool into an opaque SolidColorBrush. True gives RGB 255,197,47, while false, null
 * or any non-bool value gives RGB 210,210,210. A new brush is built on each call, and ConvertBack
 * throws, so only one-way bindings work.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace DORRIFEN.Converters
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var retVal = new Color { A = 255, R = 210, G = 210, B = 210 };
            if (value != null && value is bool)
            {
                if ((bool)value)
                {
                    retVal = new Color { A = 255, R = 255, G = 197, B = 47 };
                }
            }

            return new SolidColorBrush(retVal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
