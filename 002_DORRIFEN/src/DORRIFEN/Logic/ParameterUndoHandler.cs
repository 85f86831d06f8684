using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The parameters written to the connected system in this session, each with the value it had before its first change.
    /// </summary>
    public static class ParameterUndoHandler
    {
        private static readonly Dictionary<uint, object> _originalValues = new Dictionary<uint, object>();

        public static void AddModifiedParameter(BaseParameter parameter)
        {
            if (parameter != null && !_originalValues.ContainsKey(parameter.Guid))
            {
                _originalValues.Add(parameter.Guid, parameter.ActualValue);
            }
        }

        public static void DictionaryClear()
        {
            _originalValues.Clear();
        }
    }
}
