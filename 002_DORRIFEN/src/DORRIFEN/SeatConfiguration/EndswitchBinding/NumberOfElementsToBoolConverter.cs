/*
 * Serves as a WPF binding converter: it counts the items of a bound sequence and returns true
 * while the count is below the limit given as the converter parameter. Converting back is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace DORRIFEN.SeatConfiguration.EndswitchBinding
{
    public class NumberOfElementsToBoolConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IEnumerable<object> endSwitchesList = value as IEnumerable<object>;
            // The parameter must parse as an int; with "4", three items give true and four give
            // false.
            int maximumAmmountOfElements = int.Parse(parameter as string);
            int numberOfExpectedElements = 0;

            foreach (var e in endSwitchesList)
                numberOfExpectedElements++;

            return numberOfExpectedElements < maximumAmmountOfElements;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
