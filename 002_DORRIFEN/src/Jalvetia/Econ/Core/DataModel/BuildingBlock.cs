using System.Collections.Generic;

namespace Jalvetia.Econ.Core.DataModel
{
   /// <summary>
   /// Entity that groups blocks and arrays by numeric key.
   /// </summary>
   internal class BuildingBlock:EntityBase
    {
       public BuildingBlock(BuildingBlock oldBuildingBlock)
            : base(oldBuildingBlock)
        {
            // Builds a new dictionary, so adding or removing keys on the copy leaves the source
            // untouched, but the entries themselves are shared. A null argument throws here.
            FnBlocksAndArraysByGuid = new Dictionary<uint, EntityBase>(oldBuildingBlock.FnBlocksAndArraysByGuid);
        }

       /// <summary>
       /// Dictionary containing all parameters by guid as the key.
       /// </summary>
       public Dictionary<uint, EntityBase> FnBlocksAndArraysByGuid {get; set;}
    }
}
