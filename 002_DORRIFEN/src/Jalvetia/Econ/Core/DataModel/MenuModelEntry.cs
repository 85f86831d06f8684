/*
 * Builds the in-memory menu tree from menu tree nodes and leaves. MenuModelNode turns an
 * X1MenuNode into a node with sub entries, leaf parameters and hidden nodes, and MenuModelParam
 * turns an X1MenuLeaf into a leaf that points at a BaseParameter. Both share the ordering and
 * visibility fields of MenuModelEntry. GetAllParameters gathers parameters from a node and from
 * one level below it, RemoveParameterByGuid removes leaves from the same places, and Dispose
 * empties the tree after disposing the nested nodes.
 */
using System.Collections.Generic;
using System.Linq;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.DataModel.Menu;
using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.DataModel
{
    public abstract class MenuModelEntry
    {
        internal uint Guid { get; set; }

        internal uint TextGuid { get; set; }

        internal uint IconGuid { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Sort key used by CompareByOrder; lower values come first.
        /// </summary>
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

        /// <summary>
        /// Starts as true through the _IsVisible initializer and changes only when a caller sets
        /// it.
        /// </summary>
        public bool IsVisible 
        {
            get { return _IsVisible; }
            set { _IsVisible = value; }
        }

        internal static int CompareByOrder(MenuModelEntry x, MenuModelEntry y)
        {
            // Comparison for List.Sort: orders 3 and 5 give -2, so the entry with order 3 sorts
            // first; equal orders give 0.
            return (x.Order - y.Order);
        }


        private bool _IsVisible = true;
    }

    /// <summary>
    /// MenuModelNode
    /// </summary>
    public class MenuModelNode : MenuModelEntry, System.IDisposable
    {
        public List<MenuModelParam> Leafs;

        public List<MenuModelNode> HiddenNodes;

        public MenuModelNode(X1MenuNode node)
        {
            // A null node gives an entry with all defaults that is still visible.
            if (node != null)
            {
                TextGuid = node.textguid;
                Order = node.order;
                Guid = node.guid;
                IconGuid = node.icon_guid;
                // AsTable is true whenever the table flag bit is set in node.flags, whatever the
                // other bits hold.
                AsTable = (node.flags & (uint)JalvetiaTranslation.TrnMenuNodeFlags.TrnFlagIsTable) != 0;
                HideIfNotPresentGuid = node.HideIfDeviceNotPresent;
                VisibleReference = node.VisibleReference;
                VisibleValue = node.VisibleValue;
                // Any nonzero VisibleCondition maps to true, and zero maps to false.
                EqualCondition = node.VisibleCondition != 0 ? true : false;
                Refresh = node.Refresh;
            }
        }

        public MenuModelNode()
        {
        }

        public bool AsTable { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<MenuModelEntry> SubEntries { get; set; }


        public List<BaseParameter> GetAllParameters()
        {
            // Null leaves and leaves without a Param are skipped, and a parameter referenced by
            // several leaves is added once for each leaf.
            List<BaseParameter> parameters = new List<BaseParameter>();
            if (Leafs != null)
            {
                foreach (MenuModelParam param in Leafs)
                {
                    if (param != null)
                    {
                        if (param.Param != null)
                        {
                            parameters.Add(param.Param);
                        }
                    }
                }
            }

            if (SubEntries != null) 
            {
                // The foreach casts every sub entry to MenuModelNode, so a MenuModelParam stored
                // in SubEntries makes this loop throw InvalidCastException.
                foreach (MenuModelNode node in SubEntries)
                {
                    if (node.Leafs != null)
                    {
                        foreach (MenuModelParam param in node.Leafs)
                        {
                            if (param != null)
                            {
                                if (param.Param != null)
                                {
                                    parameters.Add(param.Param);
                                }
                            }
                        }
                    }
                    // The hidden nodes of each sub entry are read only for their own leaves; no
                    // deeper SubEntries are visited.
                    if (node.HiddenNodes != null)
                    {
                        foreach (MenuModelNode hiddenNode in node.HiddenNodes)
                        {
                            if (hiddenNode.Leafs != null)
                            {
                                foreach (MenuModelParam param in hiddenNode.Leafs)
                                {
                                    if (param != null)
                                    {
                                        if (param.Param != null)
                                        {
                                            parameters.Add(param.Param);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (HiddenNodes != null)
            {
                foreach (MenuModelNode node in HiddenNodes)
                {
                    if (node.Leafs != null)
                    {
                        foreach (MenuModelParam param in node.Leafs)
                        {
                            if (param != null)
                            {
                                if (param.Param != null)
                                {
                                    parameters.Add(param.Param);
                                }
                            }
                        }
                    }

                }
            }
            return parameters;

        }

        /// <summary>
        /// Lets go of the node's tree (its sub nodes, each disposed, its leafs and hidden nodes),
        /// so a dropped menu no longer holds the model's parameters.
        /// </summary>
        public void Dispose()
        {
            // OfType skips MenuModelParam entries, which are removed only by the Clear below; a
            // null SubEntries loops over an empty list.
            foreach (MenuModelNode node in SubEntries?.OfType<MenuModelNode>().ToList() ?? new List<MenuModelNode>())
            {
                // Child nodes are disposed before this node's collections are cleared, so the
                // whole tree below this node is emptied recursively.
                node.Dispose();
            }
            SubEntries?.Clear();
            Leafs?.Clear();
            HiddenNodes?.Clear();
        }

        /// <summary>
        /// Removes the parameter from the nodes GetAllParameters reads: this node, its sub nodes and their hidden nodes, and its hidden nodes.
        /// </summary>
        public void RemoveParameterByGuid(uint guid)
        {
            // A leaf is removed when its Param.Guid matches. Null leaves and leaves without a
            // Param compare unequal and stay.
            Leafs?.RemoveAll(param => param?.Param?.Guid == guid);
            // Unlike GetAllParameters, OfType here skips sub entries that are not nodes instead of
            // failing on them.
            foreach (MenuModelNode node in SubEntries?.OfType<MenuModelNode>() ?? Enumerable.Empty<MenuModelNode>())
            {
                node.Leafs?.RemoveAll(param => param?.Param?.Guid == guid);
                node.HiddenNodes?.ForEach(hiddenNode => hiddenNode.Leafs?.RemoveAll(param => param?.Param?.Guid == guid));
            }

            HiddenNodes?.ForEach(node => node.Leafs?.RemoveAll(param => param?.Param?.Guid == guid));
        }
    }

    public class MenuModelParam : MenuModelEntry
    {
        public uint ChildGuid { get; set; }

        public BaseParameter Param { get; set; }

        public bool IsSystemFunction { get; set; }

        public uint? Flags { get; set; }

        public MenuModelParam(X1MenuLeaf aLeaf)
        {
            // aLeaf is dereferenced without a check, so it must be non-null. Guid, TextGuid and
            // Name keep their defaults.
            ChildGuid = aLeaf.child_guid;
            Flags = aLeaf.flags;
            Order = aLeaf.order;
            IsSystemFunction = aLeaf.IsSysFunct;
            HideIfNotPresentGuid  = aLeaf.HideIfDeviceNotPresent;
            VisibleReference = aLeaf.VisibleReference;
            VisibleValue = aLeaf.VisibleValue;
            EqualCondition = aLeaf.VisibleCondition != 0 ? true : false; 
            Refresh = aLeaf.Refresh;

        }
    }
}
