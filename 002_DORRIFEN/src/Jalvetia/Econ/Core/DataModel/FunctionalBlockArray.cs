using System.Collections.Generic;
using System.Linq;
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
            // Each block is copied through its copy constructor, so changing a block of the copy
            // leaves the source array as it is.
            this.FnBlocksByGuid = oldFunctionalBlockArray.FnBlocksByGuid.ToDictionary(block => block.Key, block => new FunctionalBlock(block.Value));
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
