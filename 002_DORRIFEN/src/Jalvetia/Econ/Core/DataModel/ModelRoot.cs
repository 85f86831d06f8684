/*
 * Holds a model as a dictionary of top-level entities keyed by a uint guid, where each entry is
 * either a FunctionalBlockArray whose FunctionalBlocks sit in FnBlocksByGuid, or a single
 * FunctionalBlock whose parameters sit in ParamsByGuid. Nearly every query walks this tree
 * linearly: guid collectors gather parameter guids, and GetParameterRef resolves a guid to the
 * first block, array or parameter carrying it. Writes from raw bytes go through SetGobexValue,
 * which dispatches on DataType and multiplies floats by TargetScale. GetSimpleParametersValue
 * reverses that scaling and returns the raw uint form. IsConsistent checks range and step size,
 * and Dispose clears the collections so a replaced model holds no references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalvetia.Drarodex.Output;
using System.Resources;
using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Owns the block tree, the definition lists and the separate ParameterReferences list; callers
    /// resolve parameters by guid rather than holding a position in the tree.
    /// </summary>
    public class ModelRoot : IDisposable
    {
        /// <summary>
        /// Copy constructor: blocks and arrays are rebuilt through their own copy constructors,
        /// while the definition lists and the enum dictionary are new containers holding the same
        /// element references. With a null model only the block dictionary is created and the other
        /// collections stay null.
        /// </summary>
        public ModelRoot(ModelRoot model)
        {

            // Created before the null check so even a copy made from null has an empty, usable
            // block dictionary.
            FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase>();
            if (model != null)
                foreach (var element in model.FuncBlocksAndArraysByGuid)
                {
                    // Every entry that is not an array is cast to FunctionalBlock, so an entry of
                    // any other type makes the cast throw InvalidCastException.
                    if (element.Value is FunctionalBlockArray)
                    {
                        var farr = (FunctionalBlockArray)element.Value;
                        // Keyed by the clone's own Guid rather than the source key; Add throws
                        // ArgumentException if two entries yield the same Guid.
                        FuncBlocksAndArraysByGuid.Add(farr.Guid, new FunctionalBlockArray(farr));
                    }
                    else
                    {
                        var fn = (FunctionalBlock)element.Value;
                        FuncBlocksAndArraysByGuid.Add(fn.Guid, new FunctionalBlock(fn));
                    }
                }

            if (model != null)
            {
                // The new dictionary holds the same EnumTypeDefinition instances, so editing a
                // definition affects both models.
                EnumDefinesByGuid = new Dictionary<uint, EnumTypeDefinition>(model.EnumDefinesByGuid);
                CombinedFunctionDefinitions = new List<jalvetia.x1meta.CombinedFunctionDefinition>(model.CombinedFunctionDefinitions);
                ExceptionHandlerParams = new List<jalvetia.x1meta.ExceptionHandlerParams>(model.ExceptionHandlerParams);
                FunctionDefinitions = new List<jalvetia.x1meta.FunctionDefinition>(model.FunctionDefinitions);
                EnumDefinesByGuid = new Dictionary<uint, EnumTypeDefinition>(model.EnumDefinesByGuid);
                SwitchDefinitions = new List<jalvetia.x1meta.SwitchDefinition>(model.SwitchDefinitions);
                ExceptionHandlerParams = new List<jalvetia.x1meta.ExceptionHandlerParams>(model.ExceptionHandlerParams);
                // Copied as stored; it is not recounted from the cloned blocks.
                CountOfParams = model.CountOfParams;
            }
        }

        /// <summary>
        /// Leaves the block dictionary and definition lists null until they are assigned through
        /// their setters; GetAllparamGuids, GetParameterRef and SetTextContainer check for a null
        /// block dictionary, and Dispose uses null-conditional clears.
        /// </summary>
        public ModelRoot()
        {
        }


        /// <summary>
        /// Searches every parameter in every block and array block for the first with a matching
        /// guid, hands it the bytes through SetGobexValue and stops. Block and array guids are
        /// never matched here, and an unknown guid changes nothing and reports nothing.
        /// </summary>
        public void SetSimpleValueForGuid(byte[] value, uint guid)
        {
            foreach (var funcBlock in FuncBlocksAndArraysByGuid)
            {
                if (funcBlock.Value is FunctionalBlockArray)
                {
                    // Array entries add one more level: each contained FunctionalBlock is searched
                    // in turn.
                    foreach (var afb in ((FunctionalBlockArray)funcBlock.Value).FnBlocksByGuid)
                        foreach (var pg in afb.Value.ParamsByGuid)
                        {
                            BaseParameter bpar = pg.Value;
                            if (bpar.Guid == guid)
                            {
                                SetGobexValue(bpar, value);
                                return;
                            }
                        }
                }
                else
                {
                    foreach (var pg in ((FunctionalBlock)funcBlock.Value).ParamsByGuid)
                    {
                        BaseParameter bpar = pg.Value;
                        if (bpar.Guid == guid)
                        {
                            SetGobexValue(bpar, value);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Collects the guid of every parameter in the tree, in dictionary enumeration order. A
        /// guid that appears in several blocks is added once per occurrence, and a null block
        /// dictionary gives an empty list.
        /// </summary>
        public List<uint> GetAllparamGuids()
        {
            var result = new List<uint>();
            var parameterList = this.FuncBlocksAndArraysByGuid;
            if (parameterList != null)
                foreach (var funcBlock in parameterList)
                {
                    if (funcBlock.Value is FunctionalBlockArray)
                    {
                        foreach (var afb in ((FunctionalBlockArray)funcBlock.Value).FnBlocksByGuid)
                            foreach (var pg in afb.Value.ParamsByGuid)
                            {
                                BaseParameter bpar = pg.Value;
                                result.Add(bpar.Guid);
                            }
                    }
                    else
                    {
                        foreach (var bp in ((FunctionalBlock)funcBlock.Value).ParamsByGuid)
                        {
                            var ebParam = bp.Value;
                            result.Add(ebParam.Guid);
                        }

                    }
                }
            return result;
        }

        /// <summary>
        /// Same walk as GetAllparamGuids, keeping only parameters whose NonClonable flag is false.
        /// </summary>
        public List<uint> GetAllClonableParamGuids()
        {
            var result = new List<uint>();

            foreach (var funcBlock in this.FuncBlocksAndArraysByGuid)
            {
                if (funcBlock.Value is FunctionalBlockArray)
                {
                    foreach (var afb in ((FunctionalBlockArray)funcBlock.Value).FnBlocksByGuid)
                        foreach (var pg in afb.Value.ParamsByGuid)
                        {
                            BaseParameter bpar = pg.Value;
                            if (!bpar.NonClonable)
                                result.Add(bpar.Guid);
                        }
                }
                else
                {
                    foreach (var bp in ((FunctionalBlock)funcBlock.Value).ParamsByGuid)
                    {
                        var ebParam = bp.Value;
                        if (!ebParam.NonClonable)
                            result.Add(ebParam.Guid);
                    }

                }
            }
            return result;
        }


        /// <summary>
        /// A stored count set by callers or copied from another model; nothing in this class
        /// derives it from the blocks.
        /// </summary>
        public int CountOfParams { get; set; }

        /// <summary>
        /// Returns the NonClonable parameters as the set difference of all guids minus clonable
        /// guids, each resolved through GetParameterRef. Example: all guids [1, 2, 3] and clonable
        /// [1, 3] leave [2]. If a block shares a guid with a parameter, GetParameterRef returns the
        /// block first and the "as" cast puts null in the list.
        /// </summary>
        public List<BaseParameter> GetAllReferencesParams()
        {
            var paramsGuidList = GetAllparamGuids();
            var allClonableGuids = GetAllClonableParamGuids();

            // List.Contains inside Where, followed by a full tree search per guid, makes this
            // quadratic in the number of parameters.
            var result = paramsGuidList.Where(paramGuid => !allClonableGuids.Contains(paramGuid)).Select(paramreferenceGuid=> GetParameterRef(paramreferenceGuid) as BaseParameter).ToList();
            return result;
        }

        /// <summary>
        /// Same difference as GetAllReferencesParams but returns the guids without resolving them.
        /// </summary>
        public List<uint> GetAllReferencesParamsGuids()
        {
            var paramsGuidList = GetAllparamGuids();
            var allClonableGuids = GetAllClonableParamGuids();

            var result = paramsGuidList.Where(paramGuid => !allClonableGuids.Contains(paramGuid)).ToList();
            return result;
        }

        /// <summary>
        /// Collects guids of parameters whose AddToPatch flag is set, walking the tree like
        /// GetAllparamGuids.
        /// </summary>
        public List<uint> GetAllPatchParamsGuids()
        {
            var result = new List<uint>();

            foreach (var funcBlock in this.FuncBlocksAndArraysByGuid)
            {
                if (funcBlock.Value is FunctionalBlockArray)
                {
                    foreach (var afb in ((FunctionalBlockArray)funcBlock.Value).FnBlocksByGuid)
                        foreach (var pg in afb.Value.ParamsByGuid)
                        {
                            BaseParameter bpar = pg.Value;
                            if (bpar.AddToPatch)
                                result.Add(bpar.Guid);
                        }
                }
                else
                {
                    foreach (var bp in ((FunctionalBlock)funcBlock.Value).ParamsByGuid)
                    {
                        var ebParam = bp.Value;

                        if (ebParam.AddToPatch)
                            result.Add(ebParam.Guid);
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Lets go of the model's blocks, parameters and definitions (the parameters hold handlers
        /// on each other), so a replaced model is not kept alive
        /// </summary>
        public void Dispose()
        {
            FuncBlocksAndArraysByGuid?.Clear();
            EnumDefinesByGuid?.Clear();
            // No null check is needed because ParameterReferences is a get-only property
            // initialized at construction.
            ParameterReferences.Clear();
            SwitchDefinitions?.Clear();
            FunctionDefinitions?.Clear();
            CombinedFunctionDefinitions?.Clear();
            ExceptionHandlerParams?.Clear();
        }

        /// <summary>
        /// Parameters the model holds outside its function blocks
        /// </summary>
        public List<BaseParameter> ParameterReferences { get; } = new List<BaseParameter>();

        public Dictionary<uint, EnumTypeDefinition> EnumDefinesByGuid { get; set; }
        /// <summary>
        /// Values are either FunctionalBlockArray or FunctionalBlock; the constructor's copy loop
        /// and every walker treat anything that is not an array as a FunctionalBlock.
        /// </summary>
        public Dictionary<uint, EntityBase> FuncBlocksAndArraysByGuid { get; set; }

        /// <summary>
        /// Search order is fixed. For an array, its own guid is checked first, then each contained
        /// block (the block guid before its parameters). For a plain block, its guid comes before
        /// its parameters. The first match wins, and null is returned when nothing matches or the
        /// dictionary is null.
        /// </summary>
        public EntityBase GetParameterRef(uint guid)
        {
            EntityBase result = null;
            if (FuncBlocksAndArraysByGuid != null)
            {
                foreach (var bblock in FuncBlocksAndArraysByGuid)
                {
                    if (bblock.Value is FunctionalBlockArray)
                    {
                        var bblockArray = ((FunctionalBlockArray)bblock.Value);
                        if (bblockArray.Guid == guid)
                        {
                            result = bblockArray;
                            // Leaves the outer loop, and the array is returned through the final
                            // return.
                            break;
                        }
                        else
                        {
                            foreach (var eachafb in bblockArray.FnBlocksByGuid)
                            {
                                result = CheckFunctionalBlock(eachafb.Value, guid);
                                // Each miss sets result back to null, so the value returned at the
                                // end is null when nothing matched.
                                if (result != null) return result;
                            }
                        }
                    }
                    else
                    {
                        result = CheckFunctionalBlock(bblock.Value as FunctionalBlock, guid);
                        if (result != null) return result;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Compares the block's own guid before any parameter guid, so a block and a parameter
        /// sharing a guid always resolve to the block.
        /// </summary>
        private EntityBase CheckFunctionalBlock(FunctionalBlock eachafb, uint guid)
        {
            EntityBase result = null;
            if (eachafb.Guid == guid)
                return eachafb;
            else
            {
                foreach (var solop in eachafb.ParamsByGuid)
                {
                    var bp = solop.Value;
                    if (bp.Guid == guid)
                    {
                        return bp;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Interprets the first four bytes of value according to the parameter's DataType, using
        /// BitConverter in machine byte order. Only Enum, Float and Int32 are written; String,
        /// ByteArray and any other type fall through the switch unchanged.
        /// </summary>
        public static void SetGobexValue(BaseParameter bpar, byte[] value)
        {
            switch (bpar.DataType)
            {
                case ParameterDataType.Enum:
                    SetEnumValue(bpar, value);
                    break;
                case ParameterDataType.Float:
                    SetFloatValue(bpar, value);
                    break;
                case ParameterDataType.Int32:
                    SetIntegerValue(bpar, value);
                    break;
            }
        }

        private static void SetFloatValue(BaseParameter bpar, byte[] value)
        {
            // BitConverter throws when value is null or shorter than four bytes; this exception is
            // not caught here.
            var actualValue = BitConverter.ToSingle(value, 0);
            if (bpar is Float32Parameter)
            {
                Float32Parameter f32bpar = (Float32Parameter)bpar;
                // A TargetScale of 0 or 1 means no scaling. Example: raw 2.5 with TargetScale 10
                // is stored as 25, and GetSimpleParametersValue divides by 10 again, so the round
                // trip returns 2.5.
                if (f32bpar.Float32ParamTypeRef.TargetScale != 0 && f32bpar.Float32ParamTypeRef.TargetScale != 1f)
                {
                    actualValue = actualValue * f32bpar.Float32ParamTypeRef.TargetScale;
                }
                f32bpar.ActualValue = actualValue;
            }
            else if (bpar is Float32MonitorValue)
            {
                Float32MonitorValue mf32bpar = (Float32MonitorValue)bpar;
                if (mf32bpar.Float32ParamTypeRef.TargetScale != 0 && mf32bpar.Float32ParamTypeRef.TargetScale != 1f)
                {
                    actualValue = actualValue * mf32bpar.Float32ParamTypeRef.TargetScale;
                }
                mf32bpar.ActualValue = actualValue;
            }

        }

        private static void SetEnumValue(BaseParameter bpar, byte[] value)
        {
            // Enumerator values arrive as four-byte unsigned integers and are stored without
            // validation against the enumerator list; IsConsistent checks membership later.
            var actualEnumValue = BitConverter.ToUInt32(value, 0);
            // Only the editable and monitor enum classes are written; any other class with the
            // Enum DataType is left unchanged.
            if (bpar is EnumParameter)
            {
                EnumParameter ebpar = (EnumParameter)bpar;
                ebpar.ActualValue = actualEnumValue;
            }
            else if (bpar is EnumMonitorValue)
            {
                EnumMonitorValue mebpar = (EnumMonitorValue)bpar;
                mebpar.ActualValue = actualEnumValue;
            }
        }

        private static void SetIntegerValue(BaseParameter bpar, byte[] value)
        {
            // Starts at 0 so that when conversion throws (null or short array), 0 is what gets
            // written.
            int actualIntTempValue = 0;
            try
            {
                actualIntTempValue = (int)BitConverter.ToInt32(value, 0);
            }
            catch (Exception execpt)
            {

            }
            if (bpar is Int32Parameter)
            {
                Int32Parameter ibpar = (Int32Parameter)bpar;
                // Exceptions from the setter are caught, so a rejected value never propagates to
                // SetSimpleValueForGuid.
                try
                {
                    ibpar.ActualValue = actualIntTempValue;
                }
                catch (Exception execpt)
                {

                }
            }
            else if (bpar is Int32MonitorValue)
            {
                Int32MonitorValue mibpar = (Int32MonitorValue)bpar;

                try
                {
                    mibpar.ActualValue = actualIntTempValue;
                }
                catch (Exception execpt)
                {

                }
            }
        }

        /// <summary>
        /// Produces the raw form of a parameter's current value: a boxed int 0 for a null
        /// parameter, a uint for Float and Int32, the ActualValue as is for Enum, and the value
        /// object itself for String and ByteArray. Any other DataType throws.
        /// </summary>
        public static object GetSimpleParametersValue(BaseParameter parameter)
        {
            object result = 0;
            if (parameter != null)
            {
                switch (parameter.DataType)
                {
                    case ParameterDataType.Enum:
                        if (parameter is EnumMonitorValue)
                            result = ((EnumMonitorValue)parameter).ActualValue;
                        else
                            result = ((EnumParameter)parameter).ActualValue;
                        break;
                    case ParameterDataType.Float:
                        if (parameter is Float32MonitorValue)
                        {
                            var mParam = (Float32MonitorValue)parameter;
                            var mF = mParam.ActualValue;
                            // Undoes the scaling applied in SetFloatValue before the bits are
                            // taken.
                            if (mParam.Float32ParamTypeRef.TargetScale != 0 && mParam.Float32ParamTypeRef.TargetScale != 1f)
                                mF = mF / mParam.Float32ParamTypeRef.TargetScale;
                            // Reinterprets the float's bits as a uint rather than converting
                            // numerically. Example: 2.5f becomes 0x40200000, not 2.
                            result = BitConverter.ToUInt32(BitConverter.GetBytes(mF), 0);
                            break;
                        }
                        // A Float parameter that is not a monitor value is assumed to be a
                        // Float32Parameter; the cast throws for any other class.
                        var lParam = ((Float32Parameter)parameter);
                        var F = lParam.ActualValue;

                        if (lParam.Float32ParamTypeRef.TargetScale != 0 && lParam.Float32ParamTypeRef.TargetScale != 1f)
                            F = F / lParam.Float32ParamTypeRef.TargetScale;

                        result = BitConverter.ToUInt32(BitConverter.GetBytes(F), 0);

                        break;
                    case ParameterDataType.Int32:
                        if (parameter is Int32MonitorValue)
                            result = (uint)((Int32MonitorValue)parameter).ActualValue;
                        else
                            result = (uint)((Int32Parameter)parameter).ActualValue;
                        break;
                    case ParameterDataType.String:
                        result = ((StringParameter)parameter).ActualValue;
                        break;
                    case ParameterDataType.ByteArray:
                        result = ((ByteArrayParameter)parameter).ActualValue;
                        break;
                    default:
                        throw new Exception("Unknown datatype - GetSimpleParametersValue");
                }
            }
            return result;
        }


        /// <summary>
        /// Returns the PendingWriteValue of an editable parameter. Unlike GetSimpleParametersValue,
        /// it applies no TargetScale division and no float-to-uint bit reinterpretation; only Int32
        /// is cast to uint. The casts assume non-monitor classes and throw for monitor values.
        /// </summary>
        public static object GetPentingParametersValue(BaseParameter parameter)
        {
            object result = 0;
            if (parameter != null)
            {
                switch (parameter.DataType)
                {
                    case ParameterDataType.Enum:
                        result = ((EnumParameter)parameter).PendingWriteValue;
                        break;
                    case ParameterDataType.Float:
                        result = ((Float32Parameter)parameter).PendingWriteValue;
                        break;
                    case ParameterDataType.Int32:
                        result = (uint)((Int32Parameter)parameter).PendingWriteValue;
                        break;
                    case ParameterDataType.String:
                        result = ((StringParameter)parameter).PendingWriteValue;
                        break;
                    case ParameterDataType.ByteArray:
                        result = ((ByteArrayParameter)parameter).PendingWriteValue;
                        break;
                    default:
                        throw new Exception("Unknown datatype - GetPentingParametersValue");
                }
            }
            return result;
        }  

        /// <summary>
        /// Reads AccessMode from the parameter's type definition. A null parameter, or one whose
        /// class does not match its DataType (such as a monitor value), keeps
        /// EE_ACCESS_MODE_ALWAYS. An unknown DataType throws.
        /// </summary>
        public static EAccessMode GetParametersAccLevel(BaseParameter parameter)
        {
            EAccessMode result = EAccessMode.EE_ACCESS_MODE_ALWAYS;
            if (parameter != null)
            {
                switch (parameter.DataType)
                {
                    case ParameterDataType.Enum:
                        if (parameter is EnumParameter)
                            result = ((EnumParameter)parameter).EnumParamTypeRef.AccessMode;
                        break;
                    case ParameterDataType.Float:
                        if (parameter is Float32Parameter)
                            result = ((Float32Parameter)parameter).Float32ParamTypeRef.AccessMode;
                        break;
                    case ParameterDataType.Int32:
                        if (parameter is Int32Parameter)
                            result = ((Int32Parameter)parameter).Int32ParamTypeRef.AccessMode;
                        break;
                    case ParameterDataType.String:
                        if (parameter is StringParameter)
                            result = ((StringParameter)parameter).StringTypeRef.AccessMode;
                        break;
                    case ParameterDataType.ByteArray:
                        if (parameter is ByteArrayParameter)
                            result = ((ByteArrayParameter)parameter).ParameterType.AccessMode;
                        break;
                    default:
                        throw new Exception("Unknown datatype - GetParametersAccLevel");
                }
            }

            return result;
        }

        /// <summary>
        /// Instance overload that resolves the guid and returns the raw uint value. Unlike the
        /// static overload, it throws for an unknown guid and for any block or array.
        /// </summary>
        public uint GetSimpleParametersValue(uint guid)
        {
            var bParameter = GetParameterRef(guid);
            uint result = 0;
            // BuildingBlock is tested before FunctionalBlockArray and FunctionalBlock, so it gets
            // its own message whatever else it derives from.
            if (bParameter != null && bParameter is BuildingBlock)
            {
                throw new Exception("GUID - Building Block is not suppoerted");
            }
            if (bParameter != null && bParameter is FunctionalBlockArray)
            {
                throw new Exception("GUID -Functional Block Array is not suppoerted");
            }
            if (bParameter != null && bParameter is FunctionalBlock)
            {
                throw new Exception("GUID - Functional Block is not suppoerted");
            }
            else if (bParameter != null && bParameter is BaseParameter)
            {
                // Unboxes to uint, which matches the uint bit patterns produced for Float and
                // Int32. A String or ByteArray value is not a boxed uint, so this cast throws
                // InvalidCastException.
                result = (uint)GetSimpleParametersValue(bParameter as BaseParameter);
            }
            else
            {
                throw new Exception("GUID - is not supported");
            }
            return result;
        }

        /// <summary>
        /// Points every parameter and its type definition, plus an enum's display type, at the
        /// given language storage. Each guid is re-resolved through GetParameterRef, so the cost is
        /// quadratic in the parameter count.
        /// </summary>
        internal void SetTextContainer(SystemLanguageStorage textContainer)
        {
            if (FuncBlocksAndArraysByGuid != null)
            {
                var guids = GetAllparamGuids();
                foreach (var guid in guids)
                {
                    var entity = GetParameterRef(guid);
                    entity.TextContainer = textContainer;
                    if (entity is EnumParameter)
                    {
                        ((EnumParameter)entity).EnumParamTypeRef.EnumDispTypeRef.TextContainer = textContainer;
                        ((EnumParameter)entity).EnumParamTypeRef.TextContainer = textContainer;
                    }
                    if (entity is Float32Parameter)
                        ((Float32Parameter)entity).Float32ParamTypeRef.TextContainer = textContainer;
                    if (entity is Int32Parameter)
                        ((Int32Parameter)entity).Int32ParamTypeRef.TextContainer = textContainer;
                    if (entity is StringParameter)
                        ((StringParameter)entity).StringTypeRef.TextContainer = textContainer;
                }
            }
        }


        /// <summary>
        /// Resolves each parameter guid and keeps those whose DataType is String; a guid that
        /// resolves to a block gives null and is skipped.
        /// </summary>
        internal List<StringParameter> GetAllStringParams()
        {
            var result = new List<StringParameter>();
            foreach (var guid in GetAllparamGuids())
            {
                var guidRef = GetParameterRef(guid) as BaseParameter;
                if (guidRef != null && guidRef.DataType == ParameterDataType.String)
                {
                    result.Add((StringParameter)guidRef);
                }
            }

            return result;
        }

        public List<jalvetia.x1meta.SwitchDefinition> SwitchDefinitions { get; set; }

        public List<jalvetia.x1meta.FunctionDefinition> FunctionDefinitions { get; set; }

        public List<jalvetia.x1meta.CombinedFunctionDefinition> CombinedFunctionDefinitions { get; set; }

        public List<jalvetia.x1meta.ExceptionHandlerParams> ExceptionHandlerParams { get; set; }

        /// <summary>
        /// Convenience overload that discards the deviation messages and returns only the verdict.
        /// </summary>
        public bool IsConsistent()
        {
            var deviations = new List<string>();
            return IsConsistent(out deviations);
        }

        /// <summary>
        /// Checks every editable parameter and keeps going after a failure, so deviations lists
        /// every problem rather than only the first. Int32 and Float values must lie within
        /// AbsoluteMinimum..AbsoluteMaximum and must equal ParamHelper.StepSized of themselves.
        /// Enum values must be among EnumeratorValues. Monitor values, strings and byte arrays are
        /// not checked.
        /// </summary>
        public bool IsConsistent(out List<string> deviations)
        {
            bool result = true;
            deviations = new List<string>();
            var allGuids = GetAllparamGuids();
            foreach (var uid in allGuids)
            {
                var guidRef = GetParameterRef(uid) as BaseParameter;
                if (guidRef != null)
                    switch (guidRef.DataType)
                    {
                        case ParameterDataType.Int32:
                            {
                                var int32Param = guidRef as Int32Parameter;
                                if (int32Param == null)
                                    break;
                                var guidRefTemp = int32Param.Int32ParamTypeRef;
                                // The range test comes first, so the step test only runs on
                                // in-range values; the step message is never produced for an
                                // out-of-range value.
                                if ((Int32)guidRef.ActualValue > guidRefTemp.AbsoluteMaximum || (Int32)guidRef.ActualValue < guidRefTemp.AbsoluteMinimum)
                                {
                                    result = false;
                                    var logLine = String.Format("Parameter actual value is out of range: Guid[{0}] Name:[{1}] Value:[{2}] Min[{3}] Max[{4}]", guidRef.Guid, guidRefTemp.ActLangDisplayName, guidRef.ActualValue, guidRefTemp.AbsoluteMinimum, guidRefTemp.AbsoluteMaximum);
                                    deviations.Add(logLine);

                                }
                                else
                                {
                                    // A value is on a step exactly when StepSized returns it
                                    // unchanged; NoDecimals is passed because the value is an
                                    // integer.
                                    var roundedValue = (Int32)ParamHelper.StepSized((Int32)guidRef.ActualValue, guidRefTemp.StepSize, guidRefTemp.AbsoluteMinimum, guidRefTemp.AbsoluteMaximum, Float32Kind.NoDecimals);
                                    if ((Int32)guidRef.ActualValue != roundedValue)
                                    {
                                        result = false;
                                        var logLine = String.Format("Parameter actual value is out of step size: Guid[{0}] Name:[{1}] Value:[{2}] Min[{3}] Max[{4}] Step[{5}]", guidRef.Guid, guidRefTemp.ActLangDisplayName, guidRef.ActualValue, guidRefTemp.AbsoluteMinimum, guidRefTemp.AbsoluteMaximum, guidRefTemp.StepSize);
                                        deviations.Add(logLine);
                                    }
                                }
                            }
                            break;
                        case ParameterDataType.Enum:
                            {
                                var enumParam = guidRef as EnumParameter;
                                if (enumParam == null)
                                    break;
                                var guidRefTemp = enumParam.EnumParamTypeRef;
                                // The uint unboxing assumes the enum ActualValue is a boxed uint,
                                // which is the type SetEnumValue assigns.
                                if (!guidRefTemp.EnumDispTypeRef.EnumeratorValues.Contains((uint)guidRef.ActualValue))
                                {
                                    result = false;
                                    var logLine = String.Format("Parameter actual value is out of range: Guid[{0}] Name:[{1}] Value:[{2}]", guidRef.Guid, guidRefTemp.ActLangDisplayName, guidRef.ActualValue);
                                    deviations.Add(logLine);
                                }
                            }
                            break;
                        case ParameterDataType.Float:
                            {
                                var float32Param = guidRef as Float32Parameter;
                                if (float32Param == null)
                                    break;
                                var guidRefTemp = float32Param.Float32ParamTypeRef;
                                // Digits are clipped to the precision given by Float32Kind before
                                // both tests, so the range message reports the clipped value.
                                var clippedValue = VariableParameterConverter.ClipDigits((Single)guidRef.ActualValue, guidRefTemp.Float32Kind);
                                if (clippedValue > guidRefTemp.AbsoluteMaximum ||
                                clippedValue < guidRefTemp.AbsoluteMinimum)
                                {
                                    result = false;
                                    var logLine = String.Format("Parameter actual value is out of range: Guid[{0}] Name:[{1}] Value:[{2}] Min[{3}] Max[{4}]", guidRef.Guid, guidRefTemp.ActLangDisplayName, clippedValue, guidRefTemp.AbsoluteMinimum, guidRefTemp.AbsoluteMaximum);
                                    deviations.Add(logLine);

                                }
                                else
                                {
                                    var roundedValue = ParamHelper.StepSized((Single)clippedValue, guidRefTemp.StepSize, guidRefTemp.AbsoluteMinimum, guidRefTemp.AbsoluteMaximum, guidRefTemp.Float32Kind);
                                    // The 0.000001 tolerance absorbs float rounding between the
                                    // clipped value and the step-snapped one; equality is not
                                    // required.
                                    if ((Math.Abs((Single)clippedValue - roundedValue) > 0.000001))
                                    {
                                        result = false;
                                        var logLine = String.Format("Parameter actual value is out step size: Guid[{0}] Name:[{1}] Value:[{2}] Min[{3}] Max[{4}] Step[{5}]", guidRef.Guid, guidRefTemp.ActLangDisplayName, guidRef.ActualValue, guidRefTemp.AbsoluteMinimum, guidRefTemp.AbsoluteMaximum, guidRefTemp.StepSize);
                                        deviations.Add(logLine);
                                    }
                                }
                            }
                            break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Copies ActualValue from a detached parameter, such as one returned by GetParameter, onto
        /// the model's parameter with the same guid. The copy only happens when both have the same
        /// editable class. ByteArray and monitor values are not handled, a missing guid is ignored,
        /// and no TargetScale conversion is applied.
        /// </summary>
        public void SetSimpleValueFromParam(BaseParameter param)
        {
            if (param != null)
            {
                switch (param.DataType)
                {
                    case ParameterDataType.Enum:
                        {
                            var bpar = param as EnumParameter;
                            if (bpar != null)
                            {
                                var evalue = GetParameterRef(bpar.Guid ) as EnumParameter;
                                if (evalue != null)
                                {
                                    evalue.ActualValue = bpar.ActualValue;
                                    return;
                                }
                            }
                            break;
                        }
                    case ParameterDataType.Float:
                        {
                            var bpar = param as Float32Parameter;
                            if (bpar != null)
                            {
                                var fvalue = GetParameterRef(bpar.Guid) as Float32Parameter;
                                if (fvalue != null)
                                {
                                    fvalue.ActualValue = bpar.ActualValue;
                                    return;
                                }
                            }
                            break;
                        }
                    case ParameterDataType.Int32:
                        {
                            var bpar = param as Int32Parameter;
                            if (bpar != null)
                            {
                                var ivalue = GetParameterRef(bpar.Guid) as Int32Parameter;
                                if (ivalue != null)
                                {
                                    ivalue.ActualValue = bpar.ActualValue;
                                    return;
                                }
                            }
                            break;
                        }
                    case ParameterDataType.String:
                        {
                            var bpar = param as StringParameter;
                            if (bpar != null)
                            {
                                var svalue = GetParameterRef(bpar.Guid) as StringParameter;
                                if (svalue != null)
                                {
                                    svalue.ActualValue = bpar.ActualValue;
                                    return;
                                }
                            }
                            break;
                        }
                }
            }
        }    
    
        /// <summary>
        /// Returns a new instance built by the matching copy constructor, so edits to it do not
        /// reach the model until written back with SetSimpleValueFromParam. BuildingBlock is tested
        /// first. A ByteArray parameter, any unlisted DataType or an unknown guid yields null.
        /// </summary>
        public void GetParameter(uint guid, out EntityBase entity)
        {
            var newEntity = GetParameterRef(guid);
            if (newEntity != null && newEntity is BuildingBlock)
            {
                entity = new BuildingBlock(newEntity as BuildingBlock);
            }
            else if (newEntity != null && newEntity is FunctionalBlockArray)
            {
                entity = new FunctionalBlockArray(newEntity as FunctionalBlockArray);
            }
            else if (newEntity != null && newEntity is FunctionalBlock)
            {
                entity = new FunctionalBlock(newEntity as FunctionalBlock);
            }
            else if (newEntity != null && newEntity is BaseParameter)
            {
                var bpar = newEntity as BaseParameter;
                switch (bpar.DataType)
                {
                     
                    case ParameterDataType.Enum: 
                        entity = new EnumParameter(bpar as EnumParameter);
                        break; 
                    case ParameterDataType.Float: 
                        entity = new Float32Parameter(bpar as Float32Parameter);
                        break; 
                    case ParameterDataType.Int32:
                        entity = new Int32Parameter(bpar as Int32Parameter);
                        break;
                    case ParameterDataType.String:
                        entity = new StringParameter(bpar as StringParameter);
                        break;
                    default:
                        entity = null;
                        break;
                }
            }
            else entity = null;

        }
    }
   
}
