/*
 * Shows an EAccessLevel as its member name without the first six characters, so EE_AL_SERVICE
 * becomes SERVICE. A value with no defined name yields an empty string, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.Converters
{
    public class CorrectAccessLevelTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = Enum.GetName(typeof(EAccessLevel), value);
            return retVal != null ? retVal.Remove(0, 6) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
