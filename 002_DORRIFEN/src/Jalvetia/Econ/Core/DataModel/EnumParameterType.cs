using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Logic;


namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// The same operation on different controller contains each a different enum type definition list with a different list of guids
    /// The parameter type stores the enum type definition list server for this particular controller.
    /// </summary>
    public class EnumParameterType : BaseParameterType
    {
        #region Constructors

        public EnumParameterType(EnumParameterType oldType)
            : base(oldType)
        {
            // A null source gives an empty enum definition, not a null one.
            if (oldType != null)
            {
                DefaultValue = oldType.DefaultValue;
                // The definition is shared by reference with the source.
                EnumDispTypeRef = oldType.EnumDispTypeRef;                            
            }
            else
                EnumDispTypeRef = new EnumTypeDefinition();
        }

        #endregion

        /// <summary>
        /// import a meta model enum definition.
        /// </summary>
        /// <param name="typeEnum"></param>
        public void ImportFromMetaModel(jalvetia.x1meta.X1MetaParamTypeEnum typeEnum)
        {
            if (typeEnum != null)
            {
                // Only the default value is taken from the meta model.
                DefaultValue = typeEnum.default_val;
            }
        }

        public EnumParameterType()
        {
        }

        #region Properties

        public uint DefaultValue { get; set; }

        public EnumTypeDefinition EnumDispTypeRef { get; set; }

        #endregion

    }
}
