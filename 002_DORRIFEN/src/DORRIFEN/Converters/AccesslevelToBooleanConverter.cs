/*
 * Binding converter that yields true when the bound EAccessLevel is at least the level named in
 * the converter parameter; ConvertBack returns null, so it serves one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.Converters
{
    public class AccesslevelToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-enum value counts as the lowest level.
            var accessLevel = value is EAccessLevel ? (EAccessLevel) value : EAccessLevel.EE_AL_USER;
            EAccessLevel neededLevel;

            // If the parameter is missing or is not an EAccessLevel name, TryParse leaves
            // neededLevel at the enum's zero value, and the comparison runs against that value.
            Enum.TryParse(parameter as string, out neededLevel);

            return accessLevel >= neededLevel;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
