/*
 * Turns a parameter data type into visibility for a WPF binding: visible for enumerations and
 * hidden otherwise; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Logic
{
    public class EnumTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that isn't a ParameterDataType, null included, gives Hidden, which still
            // keeps its layout space.
            return ((value is ParameterDataType) && (ParameterDataType)value == ParameterDataType.enumeration) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
