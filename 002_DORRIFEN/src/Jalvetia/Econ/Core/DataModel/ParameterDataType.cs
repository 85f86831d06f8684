/*
 * Names a parameter's value type with eight distinct values, zero to seven. Every further member
 * is an alias compiled to one of them, so aliases compare equal and a switch may list only one
 * name per value. For an aliased value, ToString may return any of its names.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    public enum ParameterDataType
    {
        Undefined = 0,
        Enum = 1,
        Int32 = 2,
        Q16 = 3,
        Float = 4,
        String = 5,
        ByteArray = 6,
        Reference = 7,

        // The same values under the names other callers use.
        UNDEFINED = Undefined,
        Unknown = Undefined,
        ENUM = Enum,
        ENUM_TYPE = Enum,
        enumeration = Enum,
        /// <summary>
        /// DATATYPE_UINT8 is an alias of Enum, not an integer kind, so it compares equal to Enum.
        /// </summary>
        DATATYPE_UINT8 = Enum,
        Int = Int32,
        Integer = Int32,
        INTEGER = Int32,
        INTEGER_DATA = Int32,
        IntegerParameter = Int32,
        INT32_TYPE = Int32,
        DT_INT32 = Int32,
        DATATYPE_INT32 = Int32,
        PARTYPE_INT32 = Int32,
        pdtInt = Int32,
        number = Int32,
        /// <summary>
        /// U32 also maps to Int32; no unsigned kind exists here.
        /// </summary>
        U32 = Int32,
        Float32 = Float,
        FLOAT = Float,
        FloatParameter = Float,
        FLOAT32_TYPE = Float,
        DT_FLOAT32 = Float,
        DATATYPE_REAL32 = Float,
        PARTYPE_FLOAT = Float,
        floatingPoint = Float,
        STRING_TYPE = String,
        DATATYPE_STRING = String,
        ptString = String,
        tString = String,
        text = String,
        string2048 = String,
        BYTE_ARRAY_TYPE = ByteArray,
        DATATYPE_BYTE_ARRAY = ByteArray,
        file_long2048 = ByteArray
    }
}
