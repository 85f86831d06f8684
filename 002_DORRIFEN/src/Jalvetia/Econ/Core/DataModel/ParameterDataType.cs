namespace Jalvetia.Econ.Core.DataModel
{
    public enum ParameterDataType
    {
        /// <summary>
        /// Undefined is 0, so a default value is never a valid type.
        /// </summary>
        Undefined = 0,
        Enum = 1,
        Int32 = 2,
        Q16 = 3,
        Float = 4,
        String = 5,
        ByteArray = 6,
        Reference = 7
    }
}
