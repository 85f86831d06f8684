/*
 * Validates variable type sizes from id-keyed memory streams.
 */
using System.Collections.Generic;
using System.IO;

namespace DORRIFEN.Logic.VarType
{
    public interface IVarTypeService
    {
        /// <summary>
        /// The optional onlineOperation argument is false unless a caller passes true.
        /// </summary>
        bool CheckVarTypeSizes(Dictionary<uint, MemoryStream> varTypes, bool onlineOperation = false);
    }
}
