/*
 * Narrows the absolute bounds of an Int32 or Float parameter's type to the actual values of up to
 * three other parameters it references by guid in the model. RestrictParameterRange resolves the
 * max and min reference lists, and the range helpers fold them. The new maximum is the smallest
 * referenced value, capped at 1e10, and the new minimum is the largest referenced value, floored
 * at 0. A bound is written only when at least one reference resolved; null and parameters of other
 * data types come back unchanged.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using System;

namespace Jalvetia.Econ.Core.Logic
{
    public static class ParameterDependenciesHandler
    {
        /// <summary>
        /// Returns the object it was given, with changes written in place on Int32ParamTypeRef or
        /// Float32ParamTypeRef. Each referenced entity goes through a direct cast, so an entity of
        /// another parameter type raises InvalidCastException, while null passes through to the
        /// helpers.
        /// </summary>
        public static BaseParameter RestrictParameterRange(BaseParameter aCurrentParameter, ModelRoot aModelRoot)
        {
            if (aCurrentParameter != null)
            {
                bool aIsHandled;
                switch (aCurrentParameter.DataType)
                {
                    case ParameterDataType.Int32:
                        {
                            Int32Parameter currentParameter = aCurrentParameter as Int32Parameter;
                            int maxValue = GetMaxIntRange(new List<Int32Parameter>()
                            {
                                (Int32Parameter)GetParameterReference(currentParameter.MaxParRef_1, aModelRoot),
                                (Int32Parameter)GetParameterReference(currentParameter.MaxParRef_2, aModelRoot),
                                (Int32Parameter)GetParameterReference(currentParameter.MaxParRef_3, aModelRoot)
                            },
                            out aIsHandled);
                            // aIsHandled is false when all three max references were null, which
                            // keeps the existing maximum.
                            if (aIsHandled)
                            {
                                currentParameter.Int32ParamTypeRef.AbsoluteMaximum = maxValue;
                            }

                            int minValue = GetMinIntRange(new List<Int32Parameter>()
                            {
                                (Int32Parameter)GetParameterReference(currentParameter.MinParRef_1,aModelRoot),
                                (Int32Parameter)GetParameterReference(currentParameter.MinParRef_2, aModelRoot),
                                (Int32Parameter)GetParameterReference(currentParameter.MinParRef_3, aModelRoot)
                            },
                            out aIsHandled);
                            if (aIsHandled)
                            {
                                currentParameter.Int32ParamTypeRef.AbsoluteMinimum = minValue;
                            }

                            return currentParameter;
                        }
                        
                    case ParameterDataType.Float:
                        {
                            Float32Parameter currentParameter = aCurrentParameter as Float32Parameter;
                            float maxValue = GetMaxFloatRange(new List<Float32Parameter>()
                            {
                                (Float32Parameter)GetParameterReference(currentParameter.MaxParRef_1, aModelRoot),
                                (Float32Parameter)GetParameterReference(currentParameter.MaxParRef_2, aModelRoot),
                                (Float32Parameter)GetParameterReference(currentParameter.MaxParRef_3, aModelRoot)
                            },
                            out aIsHandled);
                            if (aIsHandled)
                            {
                                currentParameter.Float32ParamTypeRef.AbsoluteMaximum = maxValue;
                            }

                            float minValue = GetMinFloatRange(new List<Float32Parameter>()
                            {
                                (Float32Parameter)GetParameterReference(currentParameter.MinParRef_1, aModelRoot),
                                (Float32Parameter)GetParameterReference(currentParameter.MinParRef_2, aModelRoot),
                                (Float32Parameter)GetParameterReference(currentParameter.MinParRef_3, aModelRoot)
                            },
                            out aIsHandled);
                            if (aIsHandled)
                            {
                                currentParameter.Float32ParamTypeRef.AbsoluteMinimum = minValue;
                            }

                            return currentParameter;
                        }
                }

            }
            return aCurrentParameter;
        }

        /// <summary>
        /// Starts from 1e10 and takes the minimum over non-null entries: actual values 50, null and
        /// 30 give 30 with the flag set. If every entry is null the flag stays false and 1e10 is
        /// returned for the caller to ignore.
        /// </summary>
        private static float GetMaxFloatRange(List<Float32Parameter> aParameterList, out bool aNecessaryToChange)
        {
            aNecessaryToChange = false;
            float maxValue = 10000000000;
            foreach (Float32Parameter parameter in aParameterList)
            {
                if (parameter != null)
                {
                    aNecessaryToChange = true;
                    maxValue = Math.Min(maxValue, parameter.ActualValue);
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Starts from 0 and takes the maximum, so the result is never below 0. Actual values -5
        /// and -2 give 0, and because the flag is still set, the caller writes 0 as the new
        /// minimum.
        /// </summary>
        private static float GetMinFloatRange(List<Float32Parameter> aParameterList, out bool aNecessaryToChange)
        {
            aNecessaryToChange = false;
            float minValue = 0;
            foreach (Float32Parameter parameter in aParameterList)
            {
                if (parameter != null)
                {
                    aNecessaryToChange = true;
                    minValue = Math.Max(minValue, parameter.ActualValue);
                }
            }
            return minValue;
        }

        /// <summary>
        /// Compares in float, so Int32 values above 16,777,216 may be rounded before the result is
        /// cast back to int. With no non-null entry the flag stays false and the caller ignores the
        /// returned value.
        /// </summary>
        private static int GetMaxIntRange(List<Int32Parameter> aParameterList, out bool aNecessaryToChange)
        {
            aNecessaryToChange = false;
            float maxValue = 10000000000;
            foreach (Int32Parameter parameter in aParameterList)
            {
                if (parameter != null)
                {
                    aNecessaryToChange = true;
                    maxValue = Math.Min(maxValue, (float)parameter.ActualValue);
                }
            }
            return (int)maxValue;
        }

        /// <summary>
        /// Same float folding as GetMinFloatRange with a floor of 0, so negative Int32 references
        /// yield a minimum of 0.
        /// </summary>
        private static int GetMinIntRange(List<Int32Parameter> aParameterList, out bool aNecessaryToChange)
        {
            aNecessaryToChange = false;
            float minValue = 0;
            foreach (Int32Parameter parameter in aParameterList)
            {
                if (parameter != null)
                {
                    aNecessaryToChange = true;
                    minValue = Math.Max(minValue, (float)parameter.ActualValue);
                }
            }

            return (int)minValue;
        }

        /// <summary>
        /// Returns whatever ModelRoot.GetParameter writes to its out argument; the range helpers
        /// skip null results.
        /// </summary>
        private static EntityBase GetParameterReference(uint aParameterGuid, ModelRoot aModelRoot)
        {
            EntityBase parameter;

            aModelRoot.GetParameter(aParameterGuid, out parameter);

            return parameter;
        }
    }
}
