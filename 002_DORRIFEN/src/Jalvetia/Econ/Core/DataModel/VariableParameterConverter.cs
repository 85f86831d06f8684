using System;
using System.Globalization;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Rounds and formats float parameter values to the decimals their Float32Kind shows
    /// </summary>
    public static class VariableParameterConverter
    {
        /// <summary>
        /// Decimals shown for the kind; -1 for Undefined and Full (value kept as it is)
        /// </summary>
        private static int Decimals(Float32Kind kind)
        {
            switch (kind)
            {
                case Float32Kind.NoDecimals:
                    return 0;
                case Float32Kind.OneDecimal:
                    return 1;
                case Float32Kind.TwoDecimals:
                    return 2;
                case Float32Kind.ThreeDecimals:
                    return 3;
                case Float32Kind.FourDecimals:
                    return 4;
                default:
                    return -1;
            }
        }

        public static double RoundValue(double value, Float32Kind kind)
        {
            int decimals = Decimals(kind);
            return decimals < 0 ? value : Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Drops the digits below the kind's last decimal, e.g. the noise of a step computation
        /// </summary>
        public static float ClipDigits(float value, Float32Kind kind)
        {
            int decimals = Decimals(kind);
            return decimals < 0 ? value : (float)Math.Round((decimal)value, decimals, MidpointRounding.AwayFromZero);
        }

        public static string FormatActualValue(float value, Float32Kind kind)
        {
            int decimals = Decimals(kind);
            return decimals < 0 ? value.ToString(CultureInfo.InvariantCulture) : value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }
}
