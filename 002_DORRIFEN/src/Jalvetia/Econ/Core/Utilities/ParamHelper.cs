/*
 * Extension methods that keep numeric and enum parameter values valid. Values are clamped to
 * limits built from each parameter type's absolute minimum and maximum, narrowed by up to three
 * referenced parameters per side. They are also snapped onto a step grid, value text is converted
 * and formatted, and a scaled float is packed into raw bits for writing. CheckRange on the base
 * parameter dispatches by DataType to the typed overloads, and GetRange supplies the float limits
 * shared by CheckRange and CheckIsInRange. The step helpers for both numeric kinds end in the
 * float StepSized routine, and the typed StepSized checks compare the current value with the
 * snapped one.
 */
using System;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;
using System.Globalization;

namespace Jalvetia.econ.Core.Utilities
{
    internal static class ParamHelper
    {
        /// <summary>
        /// Divides the actual value by the type's TargetScale and stores the raw IEEE 754 bits of
        /// the resulting float in PendingWriteValue. ActualValue itself is left unchanged.
        /// </summary>
        internal static void ScalePendingValue(this Float32Parameter param)
        {
            float newValue = param.ActualValue;

            // The condition holds exactly when TargetScale is not zero, so a zero scale leaves the
            // value undivided instead of producing infinity. Example: ActualValue 12.5 with
            // TargetScale 10 gives 1.25.
            if (param.Float32ParamTypeRef.TargetScale != 0 ||
                param.Float32ParamTypeRef.TargetScale == 1)
                newValue /= param.Float32ParamTypeRef.TargetScale;

            // Reinterprets the float's bits as an unsigned integer without numeric conversion; for
            // example 1.0f becomes 0x3F800000.
            param.PendingWriteValue = BitConverter.ToUInt32(BitConverter.GetBytes(newValue), 0);
        }

        /// <summary>
        /// checks if the value is less as the absolut maximum
        /// </summary>
        /// <remarks>
        /// if its higher, it will assign the maximum value
        /// </remarks>
        internal static void CheckRange(this BaseParameter param)
        {
            // Data types other than Enum, Int32 and Float fall through unchecked, and the typed
            // overloads' return values are discarded here.
            switch (param.DataType)
            {
                case ParameterDataType.Enum:
                    CheckRange(param as EnumParameter);
                    break;
                case ParameterDataType.Int32:
                    CheckRange(param as Int32Parameter);
                    break;
                case ParameterDataType.Float:
                    CheckRange(param as Float32Parameter);
                    break;
            }
        }

        /// <summary>
        /// checks if the value is less as the absolut maximum
        /// </summary>
        /// <remarks>
        /// if its higher, it will assign the maximum value
        /// </remarks>
        internal static bool CheckRange(this Float32Parameter param)
        {
            bool res = true;

            float backupValue = param.ActualValue;
            float max;
            float min;
            string minn;
            string maxn;
            GetRange(param, out min, out max, out minn, out maxn);

            // Contradictory limits are reported through the return value, but unlike the Int32
            // overload the value is still clamped. With min 5, max 3 and value 4, Max gives 5 and
            // Min then gives 3, so the maximum wins.
            if (max < min)
                res = false;

            param.ActualValue = Math.Min(Math.Max(backupValue, min), max);

            return res;
        }

        /// <summary>
        /// Reports whether the actual value lies within the limits from GetRange, both ends
        /// inclusive, without changing the parameter.
        /// </summary>
        internal static bool CheckIsInRange(Float32Parameter param)
        {
            float backupValue = param.ActualValue;

            float max;
            float min;
            string minn;
            string maxn;
            GetRange(param, out min, out max, out minn, out maxn);

            return (backupValue <= max && backupValue >= min);
        }

        /// <summary>
        /// Starts from the type's absolute limits and tightens them with each non-null referenced
        /// parameter's actual value: Math.Min for maximum references, Math.Max for minimum
        /// references. A reference can therefore only narrow the range, never widen it. Each
        /// reference is read as a Float32Parameter.
        /// </summary>
        internal static void GetRange(Float32Parameter param, out float min, out float max, out string minName, out string maxName)
        {
            var backupValue = param.ActualValue;

            // defining the Minimum and Maximum
            max = param.Float32ParamTypeRef.AbsoluteMaximum;
            min = param.Float32ParamTypeRef.AbsoluteMinimum;

            //setting "not allowed to change" so that it can always be changed
            maxName = "Non";
            minName = "Non";

           
            if (param.MaxParRefReal_1 != null)
            {
                max = Math.Min(max, (param.MaxParRefReal_1 as Float32Parameter).ActualValue);
                // Each name is overwritten by every later non-null reference, so it names the last
                // reference checked, not necessarily the one that set the limit. "Non" remains
                // when a side has no reference.
                maxName = (param.MaxParRefReal_1 as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }
            if (param.MaxParRefReal_2 != null)
            {
                max = Math.Min(max, (param.MaxParRefReal_2 as Float32Parameter).ActualValue);
                maxName = (param.MaxParRefReal_2 as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }
            if (param.MaxParRefReal_3 != null)
            {
                max = Math.Min(max, (param.MaxParRefReal_3 as Float32Parameter).ActualValue);
                maxName = (param.MaxParRefReal_3 as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }

            if (param.MinParRefReal_1 != null)
            {
                min = Math.Max(min, (param.MinParRefReal_1 as Float32Parameter).ActualValue);
                minName = (param.MinParRefReal_1 as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }
            if (param.MinParRefReal_2 != null)
            {
                min = Math.Max(min, (param.MinParRefReal_2 as Float32Parameter).ActualValue);
                minName = (param.MinParRefReal_2 as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }
            if (param.MinParRefReal_3 != null)
            {
                min = Math.Max(min, (param.MinParRefReal_3 as Float32Parameter).ActualValue);
                minName = (param.MinParRefReal_3 as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }
        }

        /// <summary>
        /// checks if the value is less as the absolut maximum
        /// </summary>
        /// <remarks>
        /// if its higher, it will assign the maximum value
        /// </remarks>
        internal static bool CheckRange(this Int32Parameter param)
        {
            // Builds the limits the same way GetRange does for floats, reading each reference as
            // an Int32Parameter, and leaves the value untouched when max is below min. Example:
            // absolute range 0..100 with a maximum reference at 60 and value 75 gives 60.
            bool res = true;
            // save paramValue to restore it later
            int backupValue = param.ActualValue;
            // defining the Maximum
            int max = param.Int32ParamTypeRef.AbsoluteMaximum;
            // defining the Minimum
            int min = param.Int32ParamTypeRef.AbsoluteMinimum;

            /************* refrerencing  variabels  ********************/
            // get ActualValue of the maxParRef and parse the value to int
            if (param.MaxParRefReal_1 != null)
            {
                max = Math.Min(max, (param.MaxParRefReal_1 as Int32Parameter).ActualValue);
            }
            if (param.MinParRefReal_1 != null)
            {
                min = Math.Max(min, (param.MinParRefReal_1 as Int32Parameter).ActualValue);
    
            }
            /// get Int32 ActualValue from the second referenced ActualParam
            if (param.MaxParRefReal_2 != null)
            {
                max = Math.Min(max, (param.MaxParRefReal_2 as Int32Parameter).ActualValue);
            }
            if (param.MinParRefReal_2 != null)
            {
                min = Math.Max(min, (param.MinParRefReal_2 as Int32Parameter).ActualValue);
            }
            /// get Int32 ActualValue from the third referenceparamter 
            if (param.MaxParRefReal_3 != null)
            {
                max = Math.Min(max, (param.MaxParRefReal_3 as Int32Parameter).ActualValue);
            }
            if (param.MinParRefReal_3 != null)
            {
                min = Math.Max(min, (param.MinParRefReal_3 as Int32Parameter).ActualValue);
            }
            // in ValueRange: write the new value back in the paremeter
            if(max<min)
                res= false;
            else
                param.ActualValue = Math.Max(Math.Min(backupValue, max), min);

            return res;
        }

        /// <summary>
        /// Any actual value not among the display type's enumerator values is replaced by the
        /// type's default; nothing is reported back.
        /// </summary>
        internal static void CheckRange(this EnumParameter param)
        {
            if(!param.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues.Contains(param.ActualValue))
            {
                param.ActualValue = param.EnumParamTypeRef.DefaultValue;
            }
        }
       
        internal static double ConvertToNumber(this string aValueText, BaseParameter aParameter)
        {   
            if (aParameter is Int32Parameter)
                return Convert.ToInt32(aValueText);
            
            return VariableParameterConverter.RoundValue(
                        Convert.ToDouble(aValueText), (aParameter as Float32Parameter).Float32ParamTypeRef.Float32Kind);
        }

        /// <summary>
        /// Snaps a value onto the grid min + k*step and keeps it within min..max. The offset in
        /// steps is a decimal; when its fraction exceeds 1e-9 it is rounded to a whole step, with
        /// halves going to even. Example: value 8, step 2, min 1 gives 3.5 steps, rounded to 4, so
        /// 4*2+1 = 9; value 7 gives exactly 3 steps and stays 7.
        /// </summary>
        internal static float StepSized(this float aValue, float aStepSize, float aMinValue, float aMaxValue, Float32Kind aFloat32Kind)
        {
            float tempValue;
            // A step size of zero makes the float quotient infinite or NaN, and the decimal
            // constructor throws OverflowException for those.
            decimal checkRemainder = new decimal((aValue - aMinValue) / aStepSize);

            if (Math.Abs(checkRemainder - Math.Floor(checkRemainder)) > new decimal(0.000000001))
            {
                checkRemainder = Math.Round(checkRemainder);
                tempValue = (float) ((decimal)checkRemainder * new decimal(aStepSize)) + aMinValue;
            }
            else
            {
                tempValue = aValue;
            }

            // ClipDigits trims the result to the precision of the given kind before the limit
            // checks.
            tempValue = VariableParameterConverter.ClipDigits(tempValue, aFloat32Kind);

            // rounded up past the maximum: the step below it
            if (tempValue > aMaxValue)
                tempValue -= aStepSize;

            // Inputs already outside the range override the snapped result and come back exactly
            // as the limit, even off the grid. Example: min 1, max 10, step 2, value 12 snaps to
            // 13, drops to 11, then returns 10.
            if (aValue < aMinValue)
                tempValue = aMinValue;

            if (aValue > aMaxValue)
                tempValue = aMaxValue;

            return tempValue;
        }

        /// <summary>
        /// The value put on the step grid of the parameter's current range (Minimum to Maximum)
        /// </summary>
        internal static int GetStepSizedValue(this Int32Parameter param, int aValue)
        {
            // Uses the parameter's current Minimum and Maximum with NoDecimals; the cast to int
            // truncates the float result toward zero.
            return (int)StepSized(aValue, param.Int32ParamTypeRef.StepSize, param.Minimum, param.Maximum, Float32Kind.NoDecimals);
        }

        internal static int GetStepSizedValue(this Int32Parameter param)
        {
            return param.GetStepSizedValue(param.ActualValue);
        }

        /// <summary>
        /// True if the actual value lies on the step grid of the current range
        /// </summary>
        internal static bool StepSized(this Int32Parameter param)
        {
            // A value outside Minimum..Maximum also gives false, because GetStepSizedValue moves
            // it to a limit.
            return param.ActualValue == param.GetStepSizedValue();
        }

        internal static float GetStepSizedValue(this Float32Parameter param, float aValue)
        {
            return StepSized(aValue, param.Float32ParamTypeRef.StepSize, param.Minimum, param.Maximum, param.Float32ParamTypeRef.Float32Kind);
        }

        internal static float GetStepSizedValue(this Float32Parameter param)
        {
            return param.GetStepSizedValue(param.ActualValue);
        }

        internal static bool StepSized(this Float32Parameter param)
        {
            // Floats are compared exactly, so a value changed only by ClipDigits trimming counts
            // as off the grid.
            return param.ActualValue == param.GetStepSizedValue();
        }

        /// <summary>
        /// Float parameters have the text parsed with the invariant culture and reformatted by
        /// FormatActualValue for their Float32Kind. When parsing or formatting throws, the original
        /// text is returned unchanged. Parameters that are neither Int32 nor Float32 get their text
        /// back as is.
        /// </summary>
        internal static string FormatText(this string aValueText, BaseParameter aParameter)
        {
            if (aParameter is Int32Parameter)
                return string.Format("{0:0}", aValueText);

            if (!(aParameter is Float32Parameter))
                return aValueText;

            var aFloatKind = (aParameter as Float32Parameter).Float32ParamTypeRef.Float32Kind;
            try
            {
                aValueText = VariableParameterConverter.FormatActualValue((float)Convert.ToDouble(aValueText, CultureInfo.InvariantCulture), aFloatKind);
            }
            catch
            {
                // do nothing
            }

            return aValueText;
        }
    }
}
