/*
 * Returns true when the bound EAccessLevel value equals the level named by the string converter
 * parameter, for one-way bindings; converting back always throws.
 */
namespace DORRIFEN.Dialogs
{
    using System;
    using System.Windows.Data;
    using Jalvetia.Drarodex.Output; 

    public class IsAccessLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var accessLevel = (EAccessLevel)value;
            var levelString = parameter as string;
            // Without a string parameter the comparison uses the enum's default (zero) value; a
            // name with no matching member makes Enum.Parse throw.
            var eLevel = default(EAccessLevel);
            if (levelString != null)
            {
                eLevel = (EAccessLevel)Enum.Parse(typeof(EAccessLevel), levelString);
            }
            return accessLevel == eLevel;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }            
    }
}
