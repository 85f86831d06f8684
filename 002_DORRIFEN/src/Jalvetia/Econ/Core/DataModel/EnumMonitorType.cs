using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using System.Linq;



namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Represents the type of the monitor, i.e. the description and the generic properties of that monitor.
    /// </summary>
    class EnumMonitorType : BaseMonitorType
    {

        /// <summary>
        /// extend copy constructor
        /// </summary>
        /// <param name="oldType"></param>
        public EnumMonitorType(EnumMonitorType oldType)
            : base(oldType)
        {
            if (oldType != null)
            {
                // The display enum definition is shared by reference, not duplicated.
                DefaultValue = oldType.DefaultValue;
                EnumDispTypeRef = oldType.EnumDispTypeRef;
            }
            else
            {
                // A null source still gets an empty definition, so later lookups on
                // EnumDispTypeRef find an object.
                EnumDispTypeRef = new EnumTypeDefinition();
            }
        }

        /// <summary>
        /// import from metamodel type enum
        /// </summary>
        /// <param name="typeEnum"></param>
        public void ImportFromMetaModel(X1MetaParamTypeEnum typeEnum)
        {
            if (typeEnum != null)
            {
                // Only the default value is taken from the meta model; a null input leaves the
                // type unchanged.
                DefaultValue = typeEnum.default_val;
            }
        }

        public EnumMonitorType()
            : base()
        {
        }

        /// <summary>
        /// getter, setter for  DefaultValue property
        /// </summary>
        public uint DefaultValue { get; set; }

        /// <summary>
        /// getter, setter for  EnumDispTypeRef property
        /// </summary>
        public EnumTypeDefinition EnumDispTypeRef { get; set; }      
    }

 }
