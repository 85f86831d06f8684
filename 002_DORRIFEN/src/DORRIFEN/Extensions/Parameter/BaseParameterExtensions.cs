/*
 * Extension methods that read a parameter's access mode, write access level and type object from
 * whichever typed parameter class it is. AccessMode branches first on the DataType field and then
 * checks the runtime class. GetParameterType matches on the runtime class alone.
 * AccessModeToString turns the mode that AccessMode returns into display text.
 */
using System;

using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;

using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.Extensions.Parameter
{
    public static class BaseParameterExtensions
    {
        /// <summary>
        /// A null parameter gives an empty string. The four modes that have resources get localized
        /// text, and ALWAYS is a fixed literal in every language. Any other value falls back to its
        /// enum constant name, which Enum.GetName returns as null for a value with no named
        /// constant.
        /// </summary>
        public static string AccessModeToString(this BaseParameter parameter)
        {
            string accessModeAsStr = string.Empty;
            if (parameter == null) return accessModeAsStr;

            EAccessMode accessMode = parameter.AccessMode();
            switch (accessMode)
            {
                case EAccessMode.ACCESSMODE_POWER_CYCLE:
                    accessModeAsStr = AppResources.Txt_PrgState_PowerCycle;
                    break;
                case EAccessMode.ACCESSMODE_OUTPUT_INHIBIT:
                    accessModeAsStr = AppResources.Txt_PrgState_OutputInhibit;
                    break;
                case EAccessMode.ACCESSMODE_DRIVE_INHIBIT:
                    accessModeAsStr = AppResources.Txt_PrgState_DriveInhibit;
                    break;
                case EAccessMode.ACCESSMODE_PROGRAMMING:
                    accessModeAsStr = AppResources.Txt_PrgState_Programming;
                    break;
                case EAccessMode.ACCESSMODE_ALWAYS:
                    accessModeAsStr = "ALWAYS";
                    break;
                default:
                    accessModeAsStr = Enum.GetName(typeof(EAccessMode), accessMode);
                    break;
            }

            return accessModeAsStr;
        }

        /// <summary>
        /// Returns ALWAYS for null, and also when DataType names a kind but the object is not the
        /// matching class, for example DataType INT32_TYPE on an object that is not an
        /// Int32Parameter. A DataType outside the five handled kinds throws instead of defaulting.
        /// </summary>
        public static EAccessMode AccessMode(this BaseParameter parameter)
        {
            EAccessMode accessMode = EAccessMode.ACCESSMODE_ALWAYS;

            if (parameter == null) return accessMode;

            switch (parameter.DataType)
            {
                case ParameterDataType.ENUM_TYPE:
                    if (parameter is EnumParameter enumParam)
                        accessMode = enumParam.EnumParamTypeRef.AccessMode;
                    break;

                case ParameterDataType.FLOAT32_TYPE:
                    if (parameter is Float32Parameter float32Param)
                        accessMode = float32Param.Float32ParamTypeRef.AccessMode;
                    break;

                case ParameterDataType.INT32_TYPE:
                    if (parameter is Int32Parameter int32Param)
                        accessMode = int32Param.Int32ParamTypeRef.AccessMode;
                    break;

                case ParameterDataType.STRING_TYPE:
                    if (parameter is StringParameter stringParam)
                        accessMode = stringParam.StringTypeRef.AccessMode;
                    break;

                // Byte array parameters take their mode from ParameterType, a member the other
                // kinds do not use here.
                case ParameterDataType.BYTE_ARRAY_TYPE:
                    if (parameter is ByteArrayParameter byteArrayParam)
                        accessMode = byteArrayParam.ParameterType.AccessMode;
                    break;

                default:
                    throw new Exception("Unknown parameter data type in BaseParameterExtension.AccessMode");
            }

            return accessMode;
        }

        /// <summary>
        /// The access level needed to write the parameter: its type's WriteAccessGroup. UNKNOWN
        /// (no level known) for null and for a parameter kind without such a type.
        /// </summary>
        public static EAccessLevel GetWriteAccessLevel(this BaseParameter parameter)
        {
            // The cast keeps the raw WriteAccessGroup number as the enum value.
            var type = parameter.GetParameterType();
            return type == null ? EAccessLevel.UNKNOWN : (EAccessLevel)type.WriteAccessGroup;
        }

        /// <summary>
        /// The parameter's type, null for null and for a parameter kind without one.
        /// </summary>
        public static BaseParameterType GetParameterType(this BaseParameter parameter)
        {
            // Type patterns never match null, so a null parameter reaches the discard arm and
            // gives null.
            return parameter switch
            {
                Float32Parameter p => p.Float32ParamTypeRef,
                Int32Parameter p => p.Int32ParamTypeRef,
                EnumParameter p => p.EnumParamTypeRef,
                StringParameter p => p.StringTypeRef,
                _ => null
            };
        }
    }
}
