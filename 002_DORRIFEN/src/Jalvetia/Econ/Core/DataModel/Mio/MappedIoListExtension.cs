using System.Collections.Generic;
using System.Linq;
using belviVel;

namespace Jalvetia.Econ.Core.DataModel.Mio
{
    /// <summary>
    /// Snapshots of a mapping list and their comparison, to tell whether the mapping was edited.
    /// </summary>
    public static class MappedIoListExtension
    {
        /// <summary>
        /// A copy of every mapping, so later edits of the list's mappings leave it unchanged.
        /// </summary>
        public static List<MappedIo> Clone(this ICollection<MappedIo> mappings)
        {
            return mappings.Select(mappedIo => mappedIo.Clone()).ToList();
        }

        /// <summary>
        /// True when both lists hold the same mappings (inputs, outputs, devices, input types) in
        /// the same order.
        /// </summary>
        public static bool Compare(this ICollection<MappedIo> mappings, ICollection<MappedIo> others)
        {
            if (others == null || mappings.Count != others.Count)
            {
                return false;
            }
            return mappings.Zip(others, (mine, theirs) => mine.inputId == theirs.inputId && mine.outputID == theirs.outputID
                                                          && mine.deciveId == theirs.deciveId && mine.inputType == theirs.inputType).All(same => same);
        }
    }
}
