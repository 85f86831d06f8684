/*
 * Keeps one shared parameter value container and moves values between it and a model tree of
 * functional blocks, block arrays and typed parameters. Loading runs from InitParameterValues
 * through InitFbParamValues to ReadParameterList, which looks up each parameter's guid in the
 * stored container's typed lists and sets its actual and connect values.
 * DuplicateContainerToRootModel does the same directly from a given container. Saving goes the
 * other way, turning enum, float, int32 and string parameters into typed data blocks, with strings
 * stored as UTF-8 bytes. The lookups read the static field, so it must be set before any read.
 */
using System;
using System.Collections.Generic;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.DataModel;

namespace Core.Logic.XPAHandler
{
    /// <summary>
    /// Implements the parameter handling of the XYZ parameter values.
    /// </summary>
    public static class ParameterValueHandler
    {
        #region *** Member ***

        /// <summary>
        /// property for connection to ParameterValueDataContainer
        /// </summary>
        private static ParameterValueDataContainer _parameterValueDataContainer;
       
        /// <summary>
        /// Bitshift for getting the guid type
        /// </summary>
        public const int GuidTypeBitShift = 0x10;

        /// <summary>
        /// The guid mask for extracting the data type.
        /// </summary>
        public const uint GuidTypeMask = 0x00007FFFu;

        #endregion

        #region *** property ***
        /// <summary>
        /// getting the ParameterValueData
        /// </summary>
        public static ParameterValueDataContainer ParameterValueData
        {
            // Returns the stored container, or null before the first assignment.
            get
            {
                return _parameterValueDataContainer;
            }

            set
            {
                // Stores a new container built from the assigned value rather than that reference,
                // so the getter returns a different object than the one passed in.
                _parameterValueDataContainer = new ParameterValueDataContainer(value);
            }
        }
        #endregion

        #region *** methods ***

        /// <summary>
        /// init the parameterValue and the parameterValueData
        /// </summary>
        /// <param name="aModelRoot">the model root</param>
        /// <param name="aParameterValueDataContainer">the DataContainer from Economizer</param>
        public static void InitParameterValues(ModelRoot aModelRoot, ParameterValueDataContainer aParameterValueDataContainer)
        {
            // A null container leaves both the stored container and the model unchanged.
            if (aParameterValueDataContainer == null)
            {
                return;
            }

            // The container is stored before the list checks below. It stays in place even when
            // one of its lists is null and the method returns without reading anything.
            ParameterValueData  = aParameterValueDataContainer;
           
            // check if data valid!
            if (ParameterValueData == null)
            {
                return;
            }

            // All four typed lists must exist, because the lookups in ReadParameterList enumerate
            // each of them. Any null list ends the method before the model is touched.
            if (ParameterValueData.DataBlockEnumContainer == null)
            {
                return;
            }

            if (ParameterValueData.DataBlockFloatContainer == null)
            {
                return;
            }

            if (ParameterValueData.DataBlockInt32Container == null)
            {
                return;
            }

            if (ParameterValueData.DataBlockStringContainer == null)
            {
                return;
            }

            // group the parameters and read 32 parameters by a parameter list
            var parameterList = new List<BaseParameter>(32);

            // A missing model, or a model without its block dictionary, throws. Unlike a missing
            // container, this is an error, and it happens after the container has already been
            // stored.
            if (aModelRoot !=  null)
            {
                var funcBlocksAndArraysByGuid = aModelRoot.FuncBlocksAndArraysByGuid;
                if (funcBlocksAndArraysByGuid != null)
                {
                    foreach (var item in funcBlocksAndArraysByGuid)
                    {
                        // Block arrays are unpacked into their member blocks. Every other entry is
                        // cast directly to FunctionalBlock, so an entry of another type throws
                        // InvalidCastException.
                        if (item.Value is FunctionalBlockArray)
                        {
                            foreach (var item1 in ((FunctionalBlockArray)item.Value).FnBlocksByGuid)
                            {
                                // One list is shared across all blocks, so a batch of 32 can span
                                // several blocks.
                                InitFbParamValues(item1.Value.ParamsByGuid, parameterList);    
                            }
                        }
                        else
                        {
                            InitFbParamValues(((FunctionalBlock)item.Value).ParamsByGuid, parameterList);
                        }
                    }
                }
                else
                {
                    throw new Exception("Parameter meta file have not been loaded properly !");
                }
            }
            else
            {
                throw new Exception("Parameter meta file have not been loaded properly !");
            }

            // Reads the collected parameters after every block has been visited. A model with no
            // enum, int32, float or string parameters reads nothing.
            if (parameterList.Count > 0)
            {
                ReadParameterList(parameterList);
            }
        }
        /// <summary>
        /// Init the patch parameter in the root model.
        /// </summary>
        /// <param name="aModelRoot"></param>
        /// <param name="patchParameterValueDataContainer"></param>
        public static void InitPatchParameters(ModelRoot aModelRoot, PatchParameterValueDataContainer patchParameterValueDataContainer)
        {
            // A null container does nothing. Its four lists are enumerated without checks,
            // however, so each of them must be non-null.
            if (patchParameterValueDataContainer == null)
            {
                return;
            }

            // Guids from all four lists are gathered into one list. A guid that appears in more
            // than one list is flagged more than once, which has the same effect as flagging it
            // once.
            var patchGuids = new List<uint>();
            
            foreach (var enumBlock in patchParameterValueDataContainer.DataBlockEnumContainer)
            {
                patchGuids.Add(enumBlock.Guid);
            }

            foreach (var floatBlock in patchParameterValueDataContainer.DataBlockFloatContainer)
            {
                patchGuids.Add(floatBlock.Guid);
            }

            foreach (var int32Block in patchParameterValueDataContainer.DataBlockInt32Container)
            {
                patchGuids.Add(int32Block.Guid);
            }

            foreach (var stringBlock in patchParameterValueDataContainer.DataBlockStringContainer)
            {
                patchGuids.Add(stringBlock.Guid);
            }

            // Each guid must resolve to a BaseParameter in the model; otherwise the as-cast yields
            // null and setting AddToPatch throws NullReferenceException. This method only sets
            // flags and never clears them.
            foreach (var guid in patchGuids)
            {
                (aModelRoot.GetParameterRef(guid) as BaseParameter).AddToPatch = true;
            }
        }

        /// <summary>
        /// init the value of Fb parameters
        /// </summary>
        /// <param name="aParameterDictionary">the parameterd dictionary of a FB</param>
        /// <param name="aParameterList">the temp parameter list</param>
        private static void InitFbParamValues(Dictionary<uint, BaseParameter> aParameterDictionary, List<BaseParameter> aParameterList)
        {
            // A block without a parameter dictionary contributes nothing.
            if (aParameterDictionary == null)
            {
                return;
            }

            // init parameter data
            foreach (var item in aParameterDictionary)
            {
                var parameter = item.Value;
                var paramDataType = parameter.DataType;
                // Only the four value types that have a typed list in the container are collected.
                // Parameters of any other data type are skipped.
                switch (paramDataType)
                {
                    case ParameterDataType.Enum:
                    case ParameterDataType.Int32:
                    case ParameterDataType.Float:
                    case ParameterDataType.String:
                        {
                            aParameterList.Add(parameter);

                            // read the parameter list when 32 parameters are collected
                            if (aParameterList.Count == 32)
                            {
                                // Triggers a read at the moment the shared list holds exactly 32
                                // entries.
                                ReadParameterList(aParameterList);
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// read the parameter list
        /// </summary>
        /// <param name="aParameter">parameter list</param>
        private static void ReadParameterList(IEnumerable<BaseParameter> aParameter)
        {
            // read all parameter
            foreach (var item in aParameter)
            {
                var guid = item.Guid;
                var dataType = item.DataType;

                // Dispatches on DataType, and the matching as-cast must also succeed. If it fails,
                // the value is looked up but not applied, and the parameter is left as it was.
                switch (dataType)
                {
                    case ParameterDataType.Int32:
                        {
                            // A guid missing from the int32 list yields 0 through FirstOrDefault,
                            // and the parameter is still marked ConnectValid with that 0.
                            var value = GetValueFromIn32List(guid);

                            // set the value of the parameter and bind to parameter value object and set the connect value
                            var int32 = item as Int32Parameter;
                            if (int32 != null)
                            {
                                // ActualValue and ConnectValue receive the same loaded value, and
                                // ConnectValid marks the connect value as set.
                                int32.ActualValue = value;
                                int32.ConnectValue = value;
                                int32.ConnectValid = true;
                            }
                        }
                        break;
                    case ParameterDataType.Enum:
                        {
                            // A guid missing from the enum list yields 0 and is applied like a
                            // found value.
                            var value = GetValueFromEnumList(guid);

                            // set the value of the parameter and bind to parameter value object and set the connect value
                            var enumTemp = item as EnumParameter;
                            if (enumTemp != null)
                            {
                                enumTemp.ActualValue = value;
                                enumTemp.ConnectValue = value;
                                enumTemp.ConnectValid = true;
                            }
                        }
                        break;
                    case ParameterDataType.Float:
                        {
                            // A guid missing from the float list yields 0f and is applied like a
                            // found value.
                            var value = GetValueFromFloatList(guid);

                            // set the value of the parameter and bind to parameter value object and set the connect value
                            var float32 = item as Float32Parameter;
                            if (float32 != null)
                            {
                                float32.ActualValue = value;
                                float32.ConnectValue = value;
                                float32.ConnectValid = true;
                            }
                        }
                        break;
                    case ParameterDataType.String:
                        {
                            // A missing guid, or an entry whose bytes are null, becomes a one-byte
                            // zero array. Decoding it gives a one-character string holding U+0000,
                            // not an empty string.
                            byte[] value = GetValueFromStringList(guid) ?? new byte[1];
                            // Invalid UTF-8 sequences are decoded to replacement characters
                            // instead of throwing.
                            var valueAsString = System.Text.Encoding.UTF8.GetString(value, 0, value.Length);

                            // set the value of the parameter and bind to parameter value object and set the connect value
                            var str = item as StringParameter;
                            if (str != null)
                            {
                                str.ActualValue = valueAsString;
                                str.ConnectValue = valueAsString;
                                str.ConnectValid = true;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// get the value from a enum list
        /// </summary>
        /// <param name="aGuid">the guid of the value</param>
        /// <returns>the value as uint</returns>
        private static uint GetValueFromEnumList(uint aGuid)
        {
            // Filters the stored container's enum list by guid and takes the first value, so later
            // duplicates are ignored and no match gives 0. The stored container and its list must
            // be non-null, or this throws.
            return System.Linq.Enumerable.FirstOrDefault(
                System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Where(_parameterValueDataContainer.DataBlockEnumContainer, parameterValue => parameterValue.Guid == aGuid), 
                    parameterValue => parameterValue.ActualValue));
        }

        /// <summary>
        /// get the value from a in32 list
        /// </summary>
        /// <param name="aGuid">the guid of the value</param>
        /// <returns>the value as int</returns>
        private static Int32 GetValueFromIn32List(uint aGuid)
        {
            // Same lookup over the int32 list: the first match wins, and no match gives 0.
            return System.Linq.Enumerable.FirstOrDefault
                (
                    System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(_parameterValueDataContainer.DataBlockInt32Container, parameterValue => parameterValue.Guid == aGuid), 
                    parameterValue => parameterValue.ActualValue
                    ));
        }

        /// <summary>
        /// get the value from a float list
        /// </summary>
        /// <param name="aGuid">the guid of the value</param>
        /// <returns>the value as float</returns>
        private static float GetValueFromFloatList(uint aGuid)
        {
            // Same lookup over the float list: the first match wins, and no match gives 0f.
            return System.Linq.Enumerable.FirstOrDefault
                (
                    System.Linq.Enumerable.Select
                    (   
                        System.Linq.Enumerable.Where(_parameterValueDataContainer.DataBlockFloatContainer, parameterValue => parameterValue.Guid == aGuid),
                        parameterValue => parameterValue.ActualValue
                    ));
        }

        /// <summary>
        /// get the value from a string list
        /// </summary>
        /// <param name="aGuid">the guid of the value</param>
        /// <returns>the value as byte array</returns>
        private static byte [] GetValueFromStringList(uint aGuid)
        {
            // Same lookup over the string list: no match gives null, which ReadParameterList
            // replaces with a one-byte zero array.
            return System.Linq.Enumerable.FirstOrDefault
                (
                    System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Where(_parameterValueDataContainer.DataBlockStringContainer, parameterValue => parameterValue.Guid == aGuid),
                    parameterValue => parameterValue.ActualValue
                    ));
        }

        /// <summary>
        /// write all string parameter
        /// </summary>
        /// <param name="aModelRoot">the model roots</param>
        /// <param name="aStringParameterList">the read string value list</param>
        public static void WriteStringParameterValue(ModelRoot aModelRoot, List<StringParameter> aStringParameterList)
        {
            // write all parameter
            foreach (var item in aModelRoot.FuncBlocksAndArraysByGuid)
            {
                // The model root and its block dictionary are used without checks, so both must be
                // non-null. Arrays are unpacked into member blocks as in InitParameterValues.
                if (item.Value is FunctionalBlockArray)
                {
                    foreach (var item1 in ((FunctionalBlockArray)item.Value).FnBlocksByGuid)
                    {
                        WriteStringParamValues(item1.Value.ParamsByGuid, aStringParameterList);
                    }
                }
                else
                {
                    WriteStringParamValues(((FunctionalBlock)item.Value).ParamsByGuid, aStringParameterList);
                }
            }
        }

        /// <summary>
        /// write the string param values
        /// </summary>
        /// <param name="aParameterDictionary">parameter dictionary</param>
        /// <param name="aStringParameterList">string param list</param>
        private static void WriteStringParamValues(Dictionary<uint, BaseParameter> aParameterDictionary, List<StringParameter> aStringParameterList)
        {
            if (aParameterDictionary == null)
            {
                return;
            }

            // write string param values
            foreach (var item in aParameterDictionary)
            {
                // A parameter flagged as String must really be a StringParameter, because its Guid
                // is read in the comparison below.
                if (item.Value.DataType == ParameterDataType.String)
                {
                    var strParam = item.Value as StringParameter;

                    // search for string value
                    foreach (var itemStr in aStringParameterList)
                    {
                        // Every list entry is compared, so a guid that appears twice is applied
                        // twice and the later entry wins. ConnectValid is not changed here.
                        if (itemStr.Guid == strParam.Guid)
                        {
                            // ok found
                            strParam.ActualValue = itemStr.ActualValue;
                            strParam.ConnectValue = itemStr.ConnectValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// build a string parameter list
        /// </summary>
        /// <param name="aModelRoot">model roots</param>
        /// <returns>string parameter list</returns>
        public static List<StringParameter> GetStringParameterList(ModelRoot aModelRoot)
        {
            // Starts empty, so the caller always gets a list and never null.
            var strParamList = new List<StringParameter>();

            // A null model, or one whose CountOfParams is zero, returns the empty list.
            if ((aModelRoot != null) && (aModelRoot.CountOfParams > 0))
            {
                foreach (var item in aModelRoot.FuncBlocksAndArraysByGuid)
                {
                    if (item.Value is FunctionalBlockArray)
                    {
                        foreach (var item1 in ((FunctionalBlockArray)item.Value).FnBlocksByGuid)
                        {
                            var tempStrList = GetStringParams(item1.Value.ParamsByGuid);
                            // GetStringParams returns null for a block without a dictionary, and
                            // such blocks are skipped.
                            if (tempStrList != null)
                            {
                                strParamList.AddRange(tempStrList);
                            }
                        }
                    }
                    else
                    {
                        var tempStrList = GetStringParams(((FunctionalBlock)item.Value).ParamsByGuid);
                        if (tempStrList != null)
                        {
                            strParamList.AddRange(tempStrList);
                        }
                    }
                }
            }

            return strParamList;
        }

        /// <summary>
        /// get the string params from a param list
        /// </summary>
        /// <param name="aParameterDictionary">parameter dictionary</param>
        /// <returns>string param list</returns>
        private static List<StringParameter> GetStringParams(Dictionary<uint, BaseParameter> aParameterDictionary)
        {
            var strParamList = new List<StringParameter>();

            if (aParameterDictionary == null)
            {
                // Returns null rather than an empty list; GetStringParameterList checks for it.
                return null;
            }

            foreach (var item in aParameterDictionary)
            {
                if (item.Value.DataType == ParameterDataType.String)
                {
                    // The list holds the model's own StringParameter objects, so changing an entry
                    // later changes the parameter in the model. A String-typed entry that is not a
                    // StringParameter is added as null.
                    var strParam = item.Value as StringParameter;
                    strParamList.Add(strParam);
                }
            }

            return strParamList;
        }
       
        /// <summary>
        /// get if uid is a string parameter
        /// </summary>
        /// <param name="uid"></param>
        /// <returns>is string param</returns>
        public static bool IsStringParameter(uint uid)
        {
            // extract the origin uid type
            uint type = uid >> GuidTypeBitShift & GuidTypeMask;

            // The shift binds tighter than the mask, so the type is taken from bits 16 to 30 of
            // the uid. Example: 0x80CB0005 shifted by 16 gives 0x80CB; masking with 0x7FFF gives
            // 0xCB, which is 203, so the result is true. The top bit never affects the result.
            return type == 203;
        }
        #endregion

        /// <summary>
        /// Duplicate the root model to data container.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="container"></param>
        public static void DuplicateRootModelToContainer(ModelRoot model, out ParameterValueDataContainer container)
        {
            //Workaround to force the functionalBlokcsAndArraysByGuid dictionary to be built.
            Dictionary<uint, EntityBase> functionalBlocksAndArraysByGuid = model.FuncBlocksAndArraysByGuid;

            // A fresh container is created on each call and returned through out, so the stored
            // container is not touched here.
            container = new ParameterValueDataContainer();

            // Set model magic.
            container.Magic = ParameterMagic.CURRENT;

            // Get all param by guids.
            List<uint> allParamGuidsfromModel = model.GetAllparamGuids();

            // Convert each param to the data container.
            foreach (uint guid in allParamGuidsfromModel)
            {
                // Get a guid.
                EntityBase guidValue = model.GetParameterRef(guid);

                // Types are checked in the order enum, float, int32, string, and each parameter
                // lands in the list of the first type it matches. Parameters of any other type are
                // left out, and HasChanged is copied from WasModified.
                if (guidValue is EnumParameter)
                {
                    container.DataBlockEnumContainer.Add(
                        new DataBlockEnum()
                        {
                            ActualValue = (guidValue as EnumParameter).ActualValue,
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as EnumParameter).WasModified
                        });
                }
                else if (guidValue is Float32Parameter)
                {
                    container.DataBlockFloatContainer.Add(
                        new DataBlockFloat()
                        {                           
                            ActualValue = (guidValue as Float32Parameter).ActualValue,
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as Float32Parameter).WasModified
                        });
                }
                else if (guidValue is Int32Parameter)
                {
                    container.DataBlockInt32Container.Add(
                        new DataBlockInt32()
                        {                            
                            ActualValue = (guidValue as Int32Parameter).ActualValue,
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as Int32Parameter).WasModified
                        });
                }
                else if (guidValue is StringParameter)
                {
                    // A null string is stored as an empty string, which encodes to an empty byte
                    // array, so this path never puts null bytes into the container.
                    var valueAsString = ((guidValue as StringParameter).ActualValue == null) ? String.Empty : ((guidValue as StringParameter).ActualValue);
                    container.DataBlockStringContainer.Add(
                        new DataBlockString()
                        {                           
                            ActualValue = System.Text.Encoding.UTF8.GetBytes(valueAsString),
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as StringParameter).WasModified
                        });
                }
            }
        }

        /// <summary>
        /// Builds a patch container the way DuplicateRootModelToContainer does, but only from the
        /// guids that GetAllPatchParamsGuids returns, and hands it back as the return value instead
        /// of through an out parameter.
        /// </summary>
        public static PatchParameterValueDataContainer CreatePatchParameterValueContainer(ModelRoot metaData)
        {
            // Get all param by guids.
            List<uint> allPatchParamGuidsfromModel = metaData.GetAllPatchParamsGuids();
            var container = new PatchParameterValueDataContainer();

            // Set model magic.
            container.Magic = ParameterMagic.CURRENT;

            // Convert each param.
            foreach (uint guid in allPatchParamGuidsfromModel)
            {
                // Get a guid.
                EntityBase guidValue = metaData.GetParameterRef(guid);

                if (guidValue is EnumParameter)
                {
                    container.DataBlockEnumContainer.Add(
                        new DataBlockEnum()
                        {
                            ActualValue = (guidValue as EnumParameter).ActualValue,
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as EnumParameter).WasModified
                        });
                }
                else if (guidValue is Float32Parameter)
                {
                    container.DataBlockFloatContainer.Add(
                        new DataBlockFloat()
                        {
                            ActualValue = (guidValue as Float32Parameter).ActualValue,
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as Float32Parameter).WasModified
                        });
                }
                else if (guidValue is Int32Parameter)
                {
                    container.DataBlockInt32Container.Add(
                        new DataBlockInt32()
                        {
                            ActualValue = (guidValue as Int32Parameter).ActualValue,
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as Int32Parameter).WasModified
                        });
                }
                else if (guidValue is StringParameter)
                {
                    // As above, a null string becomes an empty UTF-8 byte array.
                    var valueAsString = ((guidValue as StringParameter).ActualValue == null) ? String.Empty : ((guidValue as StringParameter).ActualValue);
                    container.DataBlockStringContainer.Add(
                        new DataBlockString()
                        {
                            ActualValue = System.Text.Encoding.UTF8.GetBytes(valueAsString),
                            Guid = guidValue.Guid,
                            HasChanged = (guidValue as StringParameter).WasModified
                        });
                }
            }
            // A model with no patch guids yields a container with Magic set and nothing added to
            // its lists.
            return container;
        }

        /// <summary>
        /// Writes each container entry back into the model by guid. Entries whose guid resolves to
        /// nothing, or to a parameter of another type, are skipped silently. Lists are processed in
        /// the order enum, int32, float, string, and a guid repeated within one list keeps the last
        /// entry's value.
        /// </summary>
        private static void DuplicateContainerToRootModel(ModelRoot metaData, ParameterValueDataContainer parameterValues)
        {
            // Update all blocks enum.
            foreach (DataBlockEnum dataBlockEnum in parameterValues.DataBlockEnumContainer)
            {
                EnumParameter param = metaData.GetParameterRef(dataBlockEnum.Guid) as EnumParameter;

                if (param != null)
                {
                    param.ActualValue = dataBlockEnum.ActualValue;
                    param.ConnectValue = dataBlockEnum.ActualValue;
                    param.ConnectValid = true;
                }
            }

            // Update all blocks int32.
            foreach (DataBlockInt32 dataBlockInt32 in parameterValues.DataBlockInt32Container)
            {
                Int32Parameter param = metaData.GetParameterRef(dataBlockInt32.Guid) as Int32Parameter;

                if (param != null)
                {
                    param.ActualValue = dataBlockInt32.ActualValue;
                    param.ConnectValue = dataBlockInt32.ActualValue;
                    param.ConnectValid = true;
                }
            }

            // Update all blocks float.
            foreach (DataBlockFloat dataBlockFloat in parameterValues.DataBlockFloatContainer)
            {
                Float32Parameter param = metaData.GetParameterRef(dataBlockFloat.Guid) as Float32Parameter;

                if (param != null)
                {
                    param.ActualValue = dataBlockFloat.ActualValue;
                    param.ConnectValue = dataBlockFloat.ActualValue;
                    param.ConnectValid = true;
                }
            }

            // Update all blocks string.
            foreach (DataBlockString dataBlockString in parameterValues.DataBlockStringContainer)
            {
                StringParameter param = metaData.GetParameterRef(dataBlockString.Guid) as StringParameter;

                if (param != null)
                {
                    // Convert byte array to string.
                    var tempValue = dataBlockString.ActualValue ?? new byte[0];
                    // Null bytes decode to an empty string here, whereas ReadParameterList turns a
                    // missing entry into U+0000.
                    var valueAsString = System.Text.Encoding.UTF8.GetString(tempValue, 0, tempValue.Length);

                    param.ActualValue = valueAsString;
                    param.ConnectValue = valueAsString;
                    param.ConnectValid = true;
                }
            }        
        }
        
        /// <summary>
        /// Replaces the stored container with one built from the model's current values, passed
        /// through the wrapping setter. A null model leaves the stored container unchanged. Unlike
        /// the two-argument overload, nothing is written into the model.
        /// </summary>
        public static void InitParameterValues(ModelRoot aModelRoot)
        {
            if (aModelRoot != null)
            {
                ParameterValueDataContainer tempContainer = null;
                DuplicateRootModelToContainer(aModelRoot, out tempContainer);
                ParameterValueData = tempContainer;
            }
        }

        /// <summary>
        /// Writes values directly from the given container into the model without storing it, so
        /// ParameterValueData still returns the previously stored container afterwards.
        /// </summary>
        public static void InitRootModel(ModelRoot metaData, ParameterValueDataContainer parameterValues)
        {
            DuplicateContainerToRootModel(metaData, parameterValues);
        }
    }
}
