/*
 * Turns a parameter data type into visibility for a WPF binding: Visible for any known type other
 * than float, and Hidden for float, UNDEFINED or a value that is not a ParameterDataType.
 */
using Jalvetia.Econ.Core.DataModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DORRIFEN.Logic
{
    public class FloatTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var parDataType = value is ParameterDataType ? (ParameterDataType)value : ParameterDataType.UNDEFINED;
            if ((parDataType != ParameterDataType.PARTYPE_FLOAT) && (parDataType != ParameterDataType.UNDEFINED))
            {
                return Visibility.Visible;
            }
            return Visibility.Hidden;
        }

        /// <summary>
        /// Only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
