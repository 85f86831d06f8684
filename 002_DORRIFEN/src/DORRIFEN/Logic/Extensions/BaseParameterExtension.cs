/*
 * Works out a parameter's access mode from the type-specific definition behind it and turns that
 * mode into display text. AccessMode switches on the parameter's DataType, casts the parameter to
 * the matching class and reads AccessMode from that class's type reference. AccessModeToString
 * calls AccessMode and maps the result to the localized texts it shares with
 * ProgrammerstatePropertyConverter. A null parameter gives EAccessMode.Always from AccessMode and
 * an empty string from AccessModeToString. An unsupported data type throws in both.
 */
using System;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.Logic.Extensions
{
    public static class BaseParameterExtension
    {
        /// <summary>
        /// Converts EAccessMode enum to translated AccessMode string
        /// </summary>
        /// <param name="parameter">BaseParameter class instance</param>
        /// <returns> Translated AccessMode string</returns>
        public static string AccessModeToString(this BaseParameter parameter)
        {
            var accessMode = string.Empty;

            if (parameter == null)
            {
                return accessMode;
            }

            // The four modes named below reuse the programmer-state resource strings, so they read
            // the same as the state display.
            switch (parameter.AccessMode())
            {
                case EAccessMode.PowerCycle:
                    accessMode = AppResources.Txt_PrgState_PowerCycle;
                    break;

                case EAccessMode.OutputInhibit:
                    accessMode = AppResources.Txt_PrgState_OutputInhibit;
                    break;

                case EAccessMode.DriveInhibit:
                    accessMode = AppResources.Txt_PrgState_DriveInhibit;
                    break;

                case EAccessMode.Programming:
                    accessMode = AppResources.Txt_PrgState_Programming;
                    break;

                case EAccessMode.Always:
                    // Always gets a fixed text that is not taken from the resources, so it stays
                    // untranslated in every language.
                    accessMode = "ALWAYS";
                    break;

                default:
                    // Other modes show their enum member name, resolved through a second
                    // AccessMode call; a value with no defined name gives null.
                    accessMode = Enum.GetName(typeof (EAccessMode), parameter.AccessMode());
                    break;
            }

            return accessMode;
        }

        /// <summary>
        /// Retrieves AccessMode from BaseParameter class instance. 
        /// AccessMode variable is only available in certains classes as type specific BaseParameterType. 
        /// </summary>
        /// <param name="parameter">BaseParameter class instance</param>
        /// <returns>EAccessMode enum value</returns>
        public static EAccessMode AccessMode(this BaseParameter parameter)
        {
            // Always is also the result when the cast for a data type fails, for example a
            // DATATYPE_UINT8 parameter that is not an EnumParameter.
            var accessMode = EAccessMode.Always;

            if (parameter == null)
            {
                return accessMode;
            }

            var type = parameter.DataType;

            switch (type)
            {
                case ParameterDataType.DATATYPE_UINT8:
                    var dataParameter = parameter as EnumParameter;
                    if (dataParameter != null)
                    {
                        accessMode = dataParameter.EnumParamTypeRef.AccessMode;
                    }
                    break;

                case ParameterDataType.DATATYPE_REAL32:
                    var realParameter = parameter as Float32Parameter;
                    if (realParameter != null)
                    {
                        accessMode = realParameter.Float32ParamTypeRef.AccessMode;
                    }
                    break;

                case ParameterDataType.DATATYPE_INT32:
                    var intParameter = parameter as Int32Parameter;
                    if (intParameter != null)
                    {
                        accessMode = intParameter.Int32ParamTypeRef.AccessMode;
                    }
                    break;

                case ParameterDataType.DATATYPE_STRING:
                    var stringParameter = parameter as StringParameter;
                    if (stringParameter != null)
                    {
                        accessMode = stringParameter.StringTypeRef.AccessMode;
                    }
                    break;

                case ParameterDataType.DATATYPE_BYTE_ARRAY:
                    var byteArrayParameter = parameter as ByteArrayParameter;
                    if (byteArrayParameter != null)
                    {
                        // Byte-array parameters expose their definition through ParameterType
                        // rather than through a TypeRef property like the other cases.
                        accessMode = byteArrayParameter.ParameterType.AccessMode;
                    }
                    break;

                default:
                    // Any other DataType lands here. Because AccessModeToString calls this method,
                    // the exception reaches its callers too.
                    throw new Exception("Unknown parameter data type in BaseParameterExtension.AccessMode");
            }
            return accessMode;
        }
    }
}
