/*
 * Defines the monitor tree as plain data. MonitorModelNode holds ordered sub entries, leaf
 * parameters and hidden nodes, and MonitorModelParam links a leaf to its BaseParameter. Both carry
 * the same ordering and visibility fields as the menu model, but they have no constructors or
 * traversal of their own.
 */
using System.Collections.Generic;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.DataModel.Menu;
using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.DataModel
{
    public abstract class MonitorModelEntry
    {
        internal uint Guid { get; set; }

        internal uint TextGuid { get; set; }

        internal uint IconGuid { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
        /// <summary>
        /// HideIfNotPresentGuid
        /// </summary>
        public uint HideIfNotPresentGuid { get; set; }

        /// <summary>
        /// Refresh
        /// </summary>
        public bool Refresh { get; set; }
        /// <summary>
        /// VisibleReference
        /// </summary>
        public uint VisibleReference { get; set; }
        /// <summary>
        /// EqualCondition
        /// </summary>
        public bool EqualCondition { get; set; }
        /// <summary>
        /// VisibleValue
        /// </summary>
        public int VisibleValue { get; set; }
        internal static int CompareByOrder(MonitorModelEntry x, MonitorModelEntry y)
        {
            // Returns x.Order minus y.Order for sorting: orders 7 and 2 give 5, so the entry with
            // order 2 comes first.
            return (x.Order - y.Order);
        }
    }

    /// <summary>
    /// MonitorModelParam
    /// </summary>
    public class MonitorModelParam : MonitorModelEntry
    {
        public uint ChildGuid { get; set; }

        public BaseParameter Param { get; set; }    

        /// <summary>
        /// Nullable, so an entry with no flags can be told apart from one whose flags are zero.
        /// </summary>
        public uint? Flags { get; set; }    
    }

    /// <summary>
    /// MonitorModelNode
    /// </summary>
    public class MonitorModelNode : MonitorModelEntry
    {
        /// <summary>
        /// These are public fields, not properties, and they stay null until a caller assigns them.
        /// </summary>
        public List<MonitorModelParam> Leafs;

        public List<MonitorModelNode> HiddenNodes;

        public bool AsTable { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<MonitorModelEntry> SubEntries { get; set; }
    }
}
