namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// A parameter of an XPA file that describes the device rather than the chair's configuration.
    /// </summary>
    public class XpaParameterMetaData
    {
        /// <summary>
        /// The largest VARTYPE block, in bytes, that the device takes. The id is an own choice: the
        /// tree does not give it; a file without it leaves VarTypeService at its default size.
        /// </summary>
        public static XpaParameterMetaData MaxBulkLength { get; } = new XpaParameterMetaData(0x0F0000F0);

        private XpaParameterMetaData(uint unitId)
        {
            UnitId = unitId;
        }

        public uint UnitId { get; }
    }
}
