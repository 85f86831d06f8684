namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// bin parameter type, this object never changes and should be defined once per type found. So
    /// all bin parameter objects will reference to one and the same bin type object.
    /// </summary>
    public class BinParameterType : BaseParameterType
    {
        /// <summary>
        /// The default value array is shared by reference with the source type. A null source is
        /// not checked here.
        /// </summary>
        public BinParameterType(BinParameterType oldType) : base(oldType)
        {
                DefaultValue = oldType.DefaultValue;
                MaxLen = oldType.MaxLen;
                MinLen = oldType.MinLen;
                Unit = oldType.Unit;
        }
        public BinParameterType() { }
        
        /// <summary>
        ///  Maximum length (if no connect  type is  defined). In case a  connect type is defined, this column is not used.
        /// </summary>
        public uint MaxLen { get; set; }

        /// <summary>
        ///  Minimum length (if no connect  type is  defined). In case a  connect type is defined, this column is not used.
        /// </summary>
         public uint MinLen { get; set; }

         /// <summary>
         ///  Defualt Value
         /// </summary>
         public byte[] DefaultValue { get; set; }

         /// <summary>
         /// unit of the parameter
         /// </summary>
         public uint Unit { get; set; }
    }
}
