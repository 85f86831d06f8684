using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.DataModel
{
    [DataContractAttribute]
    public class FunctionalBlockArray : EntityBase
    {
        #region properties

        /// <summary>
        /// Gets or sets a reference to the base functionaltype of this functional blockarray.
        /// </summary>
        public FunctionalBlockType BaseFbtRef { get; set; }

        /// <summary>
        /// Gets or sets the functional blocks of this functional block array.
        /// </summary>
        public Dictionary<uint, FunctionalBlock> FnBlocksByGuid { get; set; }

        #endregion

        #region ctor

        public FunctionalBlockArray(FunctionalBlockArray oldFunctionalBlockArray) : 
                base(oldFunctionalBlockArray)
            {
            // The dictionary is new, but it holds the same FunctionalBlock instances, so changing
            // a block also changes it in the source array.
            this.FnBlocksByGuid = new Dictionary<uint, FunctionalBlock>(oldFunctionalBlockArray.FnBlocksByGuid);
            this.BaseFbtRef = oldFunctionalBlockArray.BaseFbtRef;
        }
        /// <summary>
        /// The default constructor leaves the block dictionary null.
        /// </summary>
        public FunctionalBlockArray()
        {
        }

        #endregion
    }
}
