/*
 * Converts a collection of Function objects to a Visibility. The converter parameter is a string
 * index into the collection. The result is Hidden when the function at that index exists and
 * already holds at least one code, and Visible in every other case.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.RemoteControl;

namespace DORRIFEN.Controls
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class InfraredFunctionToVisibility : IValueConverter
    {
        /// <summary>
        /// The parameter must be a string that parses as an integer, or int.Parse throws before the
        /// value is examined.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // parameter is the currentIndex
            int currentIndex = int.Parse((string) parameter);
            if (value is Collection<Function>)
            {
                Collection<Function> c = (Collection<Function>) value;
                // The Count check runs first, so an index past the end never reaches the indexer.
                // For example, parameter "2" with three items whose third has codes gives Hidden,
                // but with two items it gives Visible.
                return c.Count > currentIndex && c[currentIndex].Codes.Count > 0 ? Visibility.Hidden : Visibility.Visible;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding in the target-to-source direction is not supported.
            throw new NotImplementedException();
        }
    }
}
