/*
 * Builds the list of parameters to copy from a source parameter set onto a target set, adjusting
 * each copy so it fits the target's types, limits, step sizes and string lengths.
 * PrepareCloningList first points every min/max limit guid in both sets at its parameter. It then
 * walks the requested guids and calls CreateCloneParameter for each one. When a later parameter is
 * a limit of an earlier one, the earlier entry is cloned again against it. The static fields carry
 * the two sets and the include flag from PrepareCloningList into CreateCloneParameter, so a call
 * overwrites what the previous one set. Every rejection or value change is reported through
 * CloningLogger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.econ.Core.Utilities;

namespace Core.Logic.XPAHandler
{
    public static class CloningHelper
    {
        /// <summary>
        /// Source and target sets of the current PrepareCloningList call, read by
        /// CreateCloneParameter for its guid lookups.
        /// </summary>
        private static IEnumerable<BaseParameter> _targetMeta;
        private static IEnumerable<BaseParameter> _sourceMeta;
        /// <summary>
        /// Copy of the includeNonClonable argument, which CreateCloneParameter uses to decide
        /// whether a non-clonable target entry receives the cloned values.
        /// </summary>
        private static bool _includeNonClonable;

        /// <summary>
        /// Walks the parameters in list order. When a parameter is the min or max limit of one
        /// already taken, the dependent parameter's clone is checked again against the newly cloned
        /// limit. Parameters that fail to clone are logged and left out of the list.
        /// </summary>
        public static List<BaseParameter> PrepareCloningList(IEnumerable<uint> guids, IEnumerable<BaseParameter> sourceMeta, IEnumerable<BaseParameter> targetMeta, bool includeNonClonable = false)
        {
            _sourceMeta = sourceMeta;
            _targetMeta = targetMeta;
            _includeNonClonable = includeNonClonable;
            // Both sets are resolved before any clone is made, because CreateCloneParameter reads
            // the resolved MaxParRefReal/MinParRefReal references of the source entry and copies
            // those of the target entry.
            ResolveLimitReferences(sourceMeta);
            ResolveLimitReferences(targetMeta);
            List<BaseParameter> retList = new List<BaseParameter>();
            // Each guid maps to the first source parameter with that guid. A guid missing from the
            // source yields null, which CreateCloneParameter reports as an error without a log
            // entry.
            foreach (BaseParameter parameter in guids.Select(guid => sourceMeta.FirstOrDefault(p => p?.Guid == guid)))
            {
                bool isNewError;
                // Looks for an entry already taken whose guid is one of this parameter's six limit
                // guids, so that this clone is range-checked against the cloned limit value rather
                // than the source's.
                BaseParameter parReferenceForClone =
                    retList.Find(
                        baseParameter =>
                            (baseParameter.Guid == parameter.MaxParRef_1) ||
                            (baseParameter.Guid == parameter.MaxParRef_2) ||
                            (baseParameter.Guid == parameter.MaxParRef_3) ||
                            (baseParameter.Guid == parameter.MinParRef_1) ||
                            (baseParameter.Guid == parameter.MinParRef_2) ||
                            (baseParameter.Guid == parameter.MinParRef_3));

                BaseParameter clonedParameter = CreateCloneParameter(parameter, out isNewError, parReferenceForClone);
                if (!isNewError)
                {
                    // A parameter whose target entry is non-clonable is logged and skipped unless
                    // the caller asked to include such parameters.
                    if ((clonedParameter != null) && (clonedParameter.NonClonable) && !includeNonClonable)

                    {
                        CloningLogger.AddLogEntry(clonedParameter, "Non Clonable");
                        continue;
                    }
                    // A guid requested twice is added only once, but the correction pass below
                    // still runs for the second request.
                    if (retList.FirstOrDefault(paramInList => paramInList.Guid == parameter.Guid) == null)
                    {
                        retList.Add(clonedParameter);
                    }
                    // Collects a fresh clone of every listed entry that has the new clone as a
                    // resolved limit. The else-if chain re-clones an entry once, at the first
                    // matching limit slot.
                    List<BaseParameter> correctedMin = new List<BaseParameter>();
                    foreach (BaseParameter baseParameter in retList)
                    {
                        if (clonedParameter != null)
                        {
                            // The dependent baseParameter's clone is checked again with the new
                            // clone as its limit.
                            if (baseParameter.MaxParRefReal_1 != null && baseParameter.MaxParRefReal_1.Guid == clonedParameter.Guid)
                                correctedMin.Add(CreateCloneParameter(baseParameter, out isNewError, clonedParameter));
                            else if (baseParameter.MaxParRefReal_2 != null && baseParameter.MaxParRefReal_2.Guid == clonedParameter.Guid)
                                correctedMin.Add(CreateCloneParameter(baseParameter, out isNewError, clonedParameter));
                            else if (baseParameter.MaxParRefReal_3 != null && baseParameter.MaxParRefReal_3.Guid == clonedParameter.Guid)
                                correctedMin.Add(CreateCloneParameter(baseParameter, out isNewError, clonedParameter));
                            else if (baseParameter.MinParRefReal_1 != null && baseParameter.MinParRefReal_1.Guid == clonedParameter.Guid)
                                correctedMin.Add(CreateCloneParameter(baseParameter, out isNewError, clonedParameter));
                            else if (baseParameter.MinParRefReal_2 != null && baseParameter.MinParRefReal_2.Guid == clonedParameter.Guid)
                                correctedMin.Add(CreateCloneParameter(baseParameter, out isNewError, clonedParameter));
                            else if (baseParameter.MinParRefReal_3 != null && baseParameter.MinParRefReal_3.Guid == clonedParameter.Guid)
                                correctedMin.Add(CreateCloneParameter(baseParameter, out isNewError, clonedParameter));
                        }
                    }
                    if (correctedMin.Count != 0)
                    {
                        foreach (var baseParameterCorrected in correctedMin)
                        {
                            // Each corrected clone takes the place of the entry with the same
                            // Guid, so the list keeps the order of the request.
                            int index = retList.FindIndex(baseParameter => baseParameter.Guid == baseParameterCorrected.Guid);
                            // An entry is replaced only when a clone with the same Guid is already
                            // in the list; index is -1 otherwise and the corrected clone is
                            // dropped.
                            if (index >= 0)
                            {
                                retList[index] = baseParameterCorrected;
                            }
                        }
                    }
                }

            }
            return retList;
        }



        /// <summary>
        /// Points each min/max limit guid of a parameter at the parameter of that guid in the same
        /// set, where it is not pointed at one yet, so the range checks see the limits.
        /// </summary>
        private static void ResolveLimitReferences(IEnumerable<BaseParameter> parameters)
        {
            // Keeps a reference that is already set. Guid 0 means no limit and gives null; any
            // other guid gives the first parameter in the same set with that guid. For example,
            // MaxParRef_1 = 42 with MaxParRefReal_1 null becomes the parameter with Guid 42, or
            // stays null if the set has none.
            Func<uint, BaseParameter, BaseParameter> find = (guid, current) =>
                current ?? (guid == 0 ? null : parameters.FirstOrDefault(p => p?.Guid == guid));
            // Null entries in the set are skipped.
            foreach (BaseParameter parameter in parameters.Where(p => p != null))
            {
                parameter.MaxParRefReal_1 = find(parameter.MaxParRef_1, parameter.MaxParRefReal_1);
                parameter.MaxParRefReal_2 = find(parameter.MaxParRef_2, parameter.MaxParRefReal_2);
                parameter.MaxParRefReal_3 = find(parameter.MaxParRef_3, parameter.MaxParRefReal_3);
                parameter.MinParRefReal_1 = find(parameter.MinParRef_1, parameter.MinParRefReal_1);
                parameter.MinParRefReal_2 = find(parameter.MinParRef_2, parameter.MinParRefReal_2);
                parameter.MinParRefReal_3 = find(parameter.MinParRef_3, parameter.MinParRefReal_3);
            }
        }

        /// <summary>
        /// Returns an adjusted copy of one source parameter for the target, or null with aError set
        /// to true. Missing source or target entries, a unit mismatch and unsupported types are
        /// errors. The passed parameter is itself the working object: its limit references, flag
        /// and, for enum and string kinds, its value are written in place. The third argument, when
        /// given, is a cloned limit that replaces the matching resolved limit reference.
        /// </summary>
        private static BaseParameter CreateCloneParameter(BaseParameter aParameterData, out bool aError, BaseParameter forceNonClonable = null)
        {
            if (aParameterData == null)
            {
                aError = true;
                return null;
            }

            // A clone that is checked again starts from its cloned value, not from the source's.
            BaseParameter clonedParameter = _sourceMeta.FirstOrDefault(p => p?.Guid == aParameterData.Guid) == null ? null : aParameterData;
            // The target entry with the same guid supplies the type reference, limits and
            // non-clonable flag used below.
            BaseParameter currentValueParameter = _targetMeta.FirstOrDefault(p => p?.Guid == aParameterData.Guid);
            if (clonedParameter == null)
            {
                CloningLogger.AddLogEntry(aParameterData, "Not exist in source");
                aError = true;
                return null;
            }
            if (currentValueParameter == null)
            {
                CloningLogger.AddLogEntry(aParameterData, "Not exist in target");
                aError = true;
                return null;
            }

            // A limit that is itself non-clonable will keep its target value, so its guid and
            // reference are taken from the target entry for the range check. The same is done for
            // each of the six limit slots.
            if ((clonedParameter.MaxParRefReal_1 != null) && clonedParameter.MaxParRefReal_1.NonClonable)
            {
                clonedParameter.MaxParRef_1 = currentValueParameter.MaxParRef_1;
                clonedParameter.MaxParRefReal_1 = currentValueParameter.MaxParRefReal_1;
            }
            if ((clonedParameter.MaxParRefReal_2 != null) && clonedParameter.MaxParRefReal_2.NonClonable)
            {
                clonedParameter.MaxParRef_2 = currentValueParameter.MaxParRef_2;
                clonedParameter.MaxParRefReal_2 = currentValueParameter.MaxParRefReal_2;
            }
            if ((clonedParameter.MaxParRefReal_3 != null) && clonedParameter.MaxParRefReal_3.NonClonable)
            {
                clonedParameter.MaxParRef_3 = currentValueParameter.MaxParRef_3;
                clonedParameter.MaxParRefReal_3 = currentValueParameter.MaxParRefReal_3;
            }
            if ((clonedParameter.MinParRefReal_1 != null) && clonedParameter.MinParRefReal_1.NonClonable)
            {
                clonedParameter.MinParRef_1 = currentValueParameter.MinParRef_1;
                clonedParameter.MinParRefReal_1 = currentValueParameter.MinParRefReal_1;
            }
            if ((clonedParameter.MinParRefReal_2 != null) && clonedParameter.MinParRefReal_2.NonClonable)
            {
                clonedParameter.MinParRef_2 = currentValueParameter.MinParRef_2;
                clonedParameter.MinParRefReal_2 = currentValueParameter.MinParRefReal_2;
            }
            if ((clonedParameter.MinParRefReal_3 != null) && clonedParameter.MinParRefReal_3.NonClonable)
            {
                clonedParameter.MinParRef_3 = currentValueParameter.MinParRef_3;
                clonedParameter.MinParRefReal_3 = currentValueParameter.MinParRefReal_3;
            }

            // Every resolved limit whose guid equals the passed clone is pointed at that clone, so
            // CheckRange sees the cloned limit value.
            if (forceNonClonable != null)
            {
                if ((clonedParameter.MaxParRefReal_1 != null) && (clonedParameter.MaxParRefReal_1.Guid == forceNonClonable.Guid))
                {
                    clonedParameter.MaxParRefReal_1 = forceNonClonable;
                }
                if ((clonedParameter.MaxParRefReal_2 != null) && (clonedParameter.MaxParRefReal_2.Guid == forceNonClonable.Guid))
                {
                    clonedParameter.MaxParRefReal_2 = forceNonClonable;
                }
                if ((clonedParameter.MaxParRefReal_3 != null) && (clonedParameter.MaxParRefReal_3.Guid == forceNonClonable.Guid))
                {
                    clonedParameter.MaxParRefReal_3 = forceNonClonable;
                }

                if ((clonedParameter.MinParRefReal_1 != null) && (clonedParameter.MinParRefReal_1.Guid == forceNonClonable.Guid))
                {
                    clonedParameter.MinParRefReal_1 = forceNonClonable;
                }
                if ((clonedParameter.MinParRefReal_2 != null) && (clonedParameter.MinParRefReal_2.Guid == forceNonClonable.Guid))
                {
                    clonedParameter.MinParRefReal_2 = forceNonClonable;
                }
                if ((clonedParameter.MinParRefReal_3 != null) && (clonedParameter.MinParRefReal_3.Guid == forceNonClonable.Guid))
                {
                    clonedParameter.MinParRefReal_3 = forceNonClonable;
                }

            }

            // The flag comes from the target entry; PrepareCloningList reads it after this call to
            // decide whether to skip the parameter.
            clonedParameter.NonClonable = currentValueParameter.NonClonable;

            if (clonedParameter.DataType != aParameterData.DataType)
            {
                // parameter is not that same datat type, we dont know how to convert the old data
                CloningLogger.AddLogEntry(aParameterData, "indifferent parameter type");
                aError = true;
                return null;
            }
            // Cleared here so that branches that return a parameter report success; the unit
            // checks set it back to true.
            aError = false;

            if (clonedParameter is Float32Parameter)
            {
                // The copy gets the target's type reference, so the unit, step size and absolute
                // limits below are the target's.
                Float32Parameter retParameter = new Float32Parameter((Float32Parameter)clonedParameter);
                retParameter.Float32ParamTypeRef = (currentValueParameter as Float32Parameter).Float32ParamTypeRef;

                // Saved before CheckRange so a change made by the range check can be measured and
                // logged with the old value.
                float originalValue = retParameter.ActualValue;
                // The unit is compared between the target type and the source parameter's own
                // type; a mismatch rejects the parameter.
                if (retParameter.Float32ParamTypeRef.Unit != (aParameterData as Float32Parameter).Float32ParamTypeRef.Unit)
                {
                    CloningLogger.AddLogEntry(aParameterData, "indifferent Unit");
                    aError = true;
                    return null;
                }

                // A failed range check is logged, but cloning goes on with whatever value
                // CheckRange left.
                if (!ParamHelper.CheckRange(retParameter))
                {
                    CloningLogger.AddLogEntry(retParameter, "Nonconforming Min/Max Range");
                }

                // A change of at least one step after CheckRange means a dependent limit
                // moved the value. That case is logged as a dependency and step snapping is
                // skipped. For example, with step 0.5, a change from 10.0 to 9.0 is logged here.
                if (Math.Abs(originalValue - retParameter.ActualValue) >= retParameter.Float32ParamTypeRef.StepSize)
                {
                    float minReal, maxReal;
                    string minName, maxName;
                    ParamHelper.GetRange(retParameter, out minReal, out maxReal, out minName, out maxName);
                    string reason = string.Format("Float Parameter Dependency - [Min:{0} / Max{1}] [{2}/{3}]", minName, maxName, minReal, maxReal);
                    CloningLogger.AddDependencyLogEntry(retParameter, reason, originalValue);
                }
                else
                {
                    float newValue = ParamHelper.StepSized(retParameter.ActualValue, retParameter.Float32ParamTypeRef.StepSize, retParameter.Float32ParamTypeRef.AbsoluteMinimum, retParameter.Float32ParamTypeRef.AbsoluteMaximum, retParameter.Float32ParamTypeRef.Float32Kind);
                    // Snapping is logged only when it moves the value by more than 0.00001. For
                    // example, if StepSized turns 10.2 into 10.0, the gap of 0.2 replaces the
                    // value and writes a dependency entry.
                    if (Math.Abs(retParameter.ActualValue - newValue) > 0.00001)
                    {
                        string reason = string.Format("Float Parameter Value out of step size - Min: {0} Max: {1} Step: {2}", retParameter.Float32ParamTypeRef.AbsoluteMinimum, retParameter.Float32ParamTypeRef.AbsoluteMaximum, retParameter.Float32ParamTypeRef.StepSize);
                        retParameter.ActualValue = newValue;

                        CloningLogger.AddDependencyLogEntry(retParameter, reason, originalValue);
                    }
                }
                ParamHelper.ScalePendingValue(retParameter);
                // A non-clonable parameter that is left out keeps its value in the target.
                if (!currentValueParameter.NonClonable || _includeNonClonable) currentValueParameter.GetValues(retParameter);
                return retParameter;
            }
            if (clonedParameter is Int32Parameter)
            {
                // The copy takes the target's integer type reference only when the target entry is
                // an integer parameter; otherwise it keeps the one copied from the source.
                Int32Parameter retInt32Param = new Int32Parameter(clonedParameter as Int32Parameter);
                Int32Parameter currentInt32Param = currentValueParameter as Int32Parameter;
                if (currentInt32Param != null) retInt32Param.Int32ParamTypeRef = currentInt32Param.Int32ParamTypeRef;

                int originalValue = retInt32Param.ActualValue;
                if (retInt32Param.Int32ParamTypeRef.Unit != (aParameterData as Int32Parameter).Int32ParamTypeRef.Unit)
                {
                    CloningLogger.AddLogEntry(aParameterData, "indifferent Unit");
                    aError = true;
                    return null;
                }
                // As for floats, a failed range check is logged and cloning continues.
                if (!ParamHelper.CheckRange(retInt32Param))
                {
                    CloningLogger.AddLogEntry(retInt32Param, "Corrupt Min/Max Limit values");
                }

                // A change of at least one step after CheckRange means a dependent limit moved the
                // value: it is logged as a dependency and not snapped.
                if (Math.Abs(originalValue - retInt32Param.ActualValue) >= retInt32Param.Int32ParamTypeRef.StepSize)
                {
                    // Only the first min and first max limit are named in the log entry; a missing
                    // one shows as "Non" with float.MaxValue.
                    Int32Parameter minPar1 = (retInt32Param.MinParRefReal_1 as Int32Parameter);
                    Int32Parameter maxPar1 = (retInt32Param.MaxParRefReal_1 as Int32Parameter);

                    string minName = (minPar1 == null) ? "Non" : minPar1.Int32ParamTypeRef.ActLangDisplayName;
                    string maxName = (maxPar1 == null) ? "Non" : maxPar1.Int32ParamTypeRef.ActLangDisplayName;
                    float minValue = (minPar1 == null) ? float.MaxValue : minPar1.ActualValue;
                    float maxValue = (maxPar1 == null) ? float.MaxValue : maxPar1.ActualValue;

                    string reason = string.Format("Integer Parameter Dependency - [Min:{0} / Max{1}] [{2}/{3}]", minName, maxName, minValue, maxValue);

                    CloningLogger.AddDependencyLogEntry(retInt32Param, reason, originalValue);
                }
                else
                {
                    // The integer is snapped on the step grid of its current range (Minimum to
                    // Maximum), as the parameter editor does.
                    int newValue = retInt32Param.GetStepSizedValue();
                    // For example, with step 5 and a value of 20 that CheckRange moved to 10, the
                    // gap of 10 is at least one step and is logged above as a dependency; a gap of
                    // 3 would instead come here and be snapped.
                    if (retInt32Param.ActualValue != newValue)
                    {
                        string reason = string.Format("Integer Parameter Value out of step size - Min:{0} Max:{1} Step:{2}", retInt32Param.Int32ParamTypeRef.AbsoluteMinimum, retInt32Param.Int32ParamTypeRef.AbsoluteMaximum, retInt32Param.Int32ParamTypeRef.StepSize);
                        retInt32Param.ActualValue = newValue;

                        CloningLogger.AddDependencyLogEntry(retInt32Param, reason, originalValue);
                    }
                }

                // The final value, whether range-corrected or snapped, becomes the value to write.
                retInt32Param.PendingWriteValue = retInt32Param.ActualValue;
                // The same non-clonable rule as for floats decides whether the target entry
                // receives the values.
                if (!currentValueParameter.NonClonable || _includeNonClonable) currentValueParameter.GetValues(retInt32Param);
                return retInt32Param;
            }

            if (clonedParameter is EnumParameter)
            {
                // Enum parameters are not copied: the source object itself takes the target's type
                // reference and is returned.
                EnumParameter currentEnumParam = currentValueParameter as EnumParameter;
                if (currentEnumParam != null)
                {
                    (clonedParameter as EnumParameter).EnumParamTypeRef = currentEnumParam.EnumParamTypeRef;
                }

                uint originalValue = (clonedParameter as EnumParameter).ActualValue;

                // The result of CheckRange is not used; a change is detected by comparing the
                // value with originalValue afterwards.
                ParamHelper.CheckRange(clonedParameter as EnumParameter);


                (clonedParameter as EnumParameter).PendingWriteValue = (clonedParameter as EnumParameter).ActualValue;

                if (originalValue != (clonedParameter as EnumParameter).ActualValue)
                {
                    // aParameterData is the same object as clonedParameter, so the entry shows the
                    // corrected value next to the original.
                    CloningLogger.AddDependencyLogEntry(aParameterData as EnumParameter, "Parameter Dependency", originalValue);

                }
                if (!currentValueParameter.NonClonable || _includeNonClonable) currentValueParameter.GetValues(clonedParameter);
                return (clonedParameter as EnumParameter);
            }

            if (clonedParameter is StringParameter)
            {
                string actualValue = (clonedParameter as StringParameter).ActualValue;
                if (string.IsNullOrEmpty(actualValue))
                {
                    // A null or empty value becomes four spaces before the length fitting below.
                    actualValue = "    ";
                }
                // The value is fitted to the target's length limits: cut to MaxLen, padded with
                // spaces to MinLen.
                StringParameterType targetType = (currentValueParameter as StringParameter)?.StringTypeRef;
                // Length fitting is skipped when the target entry is not a string parameter.
                // Example: with MaxLen 8, "ABCDEFGHIJ" becomes "ABCDEFGH"; with MinLen 6, "AB"
                // becomes "AB    ". MaxLen 0 means no cut.
                if (targetType != null)
                {
                    if (targetType.MaxLen > 0 && actualValue.Length > targetType.MaxLen)
                    {
                        actualValue = actualValue.Substring(0, (int)targetType.MaxLen);
                    }
                    actualValue = actualValue.PadRight((int)targetType.MinLen);
                }
                (clonedParameter as StringParameter).ActualValue = actualValue;
                (clonedParameter as StringParameter).PendingWriteValue = actualValue;
                if (!currentValueParameter.NonClonable || _includeNonClonable) currentValueParameter.GetValues(clonedParameter);
                return (clonedParameter as StringParameter);
            }

            // Any other parameter kind is returned as an error without a log entry.
            aError = true;
            return null;
        }
    }
}
