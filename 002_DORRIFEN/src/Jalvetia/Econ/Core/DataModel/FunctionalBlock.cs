using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.DataModel
{
    [DataContractAttribute]
    public class FunctionalBlock : EntityBase
    {
        #region properties

        /// <summary>
        /// Gets or sets a reference to the functionaltype of this functional block.
        /// </summary>
        [DataMember]
        public FunctionalBlockType FbtRef { get; set; }

        [DataMember]
        internal bool SelectionMarker { get; set; } = false;

        /// <summary>
        /// Gets or sets the parametervalues of this functional block.
        /// </summary>
        [DataMember]
        public Dictionary<uint, BaseParameter> ParamsByGuid { get; set; }

        #endregion

        #region ctor

        public FunctionalBlock(FunctionalBlock oldFuncktionalblock) :
            base(oldFuncktionalblock)
        {
            // Parameters are cloned one by one, so the copy can be edited without touching the
            // source block's parameters. A null ParamsByGuid in the source throws.
            ParamsByGuid = new System.Collections.Generic.Dictionary<uint, BaseParameter>();
            foreach (var param in oldFuncktionalblock.ParamsByGuid)
            {
                // FbtRef is not cloned; the copy shares the source block's type reference.
                this.ParamsByGuid.Add(param.Key, param.Value.Clone());
            }
            SelectionMarker = oldFuncktionalblock.SelectionMarker;
            FbtRef = oldFuncktionalblock.FbtRef;
        }

        public FunctionalBlock()
        {

        }

        #endregion
    }
}
