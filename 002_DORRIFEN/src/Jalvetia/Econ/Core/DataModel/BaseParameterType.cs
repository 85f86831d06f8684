using Jalvetia.Drarodex.Output;
using System.Linq;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Base class for a parameter has the basic properties of a parameter type
    /// The same parameter type is used by each of the objects deserialized from file.
    /// </summary>
    public abstract class BaseParameterType : EntityBase
    {
        #region Constructors

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="oldType"></param>
        protected BaseParameterType(BaseParameterType oldType)
            : base(oldType)
        {
            // A null source leaves access mode, references and access groups at their defaults.
            if (oldType != null)
            {
                AccessMode = oldType.AccessMode;
                // The block type references are shared with the source, not duplicated.
                BaseParentRef = oldType.BaseParentRef;
                FbtRef = oldType.FbtRef;
                ReadAccessGroup = oldType.ReadAccessGroup;
                WriteAccessGroup = oldType.WriteAccessGroup;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected BaseParameterType() { }

        #endregion

        #region Properties

        /// <summary>
        /// access mode ( can read or write )
        /// </summary>
        public Jalvetia.Drarodex.Output.EAccessMode AccessMode { get; set; }

        /// <summary>
        /// reference to the block type the parameter type is in
        /// </summary>        
        internal FunctionalBlockType BaseParentRef { get; set; }

        /// <summary>
        /// reference to the enum param type
        /// </summary>        
        internal FunctionalBlockType FbtRef { get; set; }

        /// <summary>
        /// read access required to display this field in EconFull
        /// </summary>
        public uint ReadAccessGroup { get; set; }

        /// <summary>
        /// write access required to display,enable editing of this field in EconFull
        /// </summary>
        public uint WriteAccessGroup { get; set; }

        #endregion

    }
}
