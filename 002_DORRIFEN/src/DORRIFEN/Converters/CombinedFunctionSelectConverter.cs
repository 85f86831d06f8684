/*
 * Builds the names a seat's combined-function selector may offer. From a uint-keyed name table
 * (first bound value), it keeps the entries that the seat's combined-function data (second bound
 * value) reports as unused, and it always keeps key 0. Only forward conversion is supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace DORRIFEN.Converters {
    public class CombinedFunctionSelectConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            var availableKombinedFunctionen = values[0] as Dictionary<uint, string>;
            var combinedFunctionsForThisSeat = new Dictionary<uint, string>();

            DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration.CombinedFunctionsData combinedFunction =
                 values[1] as DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration.CombinedFunctionsData;
            // If either bound value is missing or of the wrong type, an empty collection is
            // returned instead of null.
            if (availableKombinedFunctionen == null || combinedFunction == null) {
                return combinedFunctionsForThisSeat.Values;
            }

            foreach (KeyValuePair<uint, string> kombiF in availableKombinedFunctionen) {
                // Key 0 is kept even when it is marked used. For example, keys {0,3,5} with 3 used
                // yield the names for 0 and 5.
                if (!combinedFunction.IsKombinedFunctionUsed(kombiF.Key) || kombiF.Key == 0) {
                    combinedFunctionsForThisSeat.Add(kombiF.Key, kombiF.Value);
                }
            }
            return combinedFunctionsForThisSeat.Values;
        }
        /// <summary>
        /// Converting a selection back is not supported, so bindings must be one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
