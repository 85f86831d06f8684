using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Jalvetia.Econ.Core.DataModel
{
    [DataContractAttribute]
    public class FunctionalBlockType : EntityBase
    {
        #region properties

        /// <summary>
        /// Gets or sets the parametertypes describing the parameterfieldlayout of this functionalblocktype.
        /// </summary>
        public Dictionary<uint, BaseParameterType> ParamTypesByGuid { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// ParamTypesByGuid stays null until it is assigned.
        /// </summary>
        public FunctionalBlockType()
        {
        }

        #endregion
    }
}
