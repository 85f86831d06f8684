using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The parameters written to the connected system in this session, by guid, each as a copy
    /// of the value that was written last.
    /// </summary>
    public static class ParameterUndoHandler
    {
        private static readonly Dictionary<uint, BaseParameter> ModifiedParameters = new Dictionary<uint, BaseParameter>();

        public static void AddModifiedParameter(BaseParameter parameter)
        {
            ModifiedParameters[parameter.Guid] = parameter.Clone();
        }

        public static void DictionaryClear()
        {
            ModifiedParameters.Clear();
        }
    }
}
