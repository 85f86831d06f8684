using Jalvetia.Econ.Core.DataModel;

namespace jalvetia.x1menutree.v00
{
    public partial class X1MenuNode
    {
        public X1MenuNode()
        {
        }

        /// <summary>
        /// Copies the node with copies of its sub nodes and new leaf lists, so a search can cut
        /// the copy down without touching the original tree. The leafs themselves are shared.
        /// </summary>
        public X1MenuNode(X1MenuNode other)
        {
            guid = other.guid;
            textguid = other.textguid;
            order = other.order;
            flags = other.flags;
            icon_guid = other.icon_guid;
            HideIfDeviceNotPresent = other.HideIfDeviceNotPresent;
            Refresh = other.Refresh;
            VisibleReference = other.VisibleReference;
            VisibleCondition = other.VisibleCondition;
            VisibleValue = other.VisibleValue;
            leafs.AddRange(other.leafs);
            foreach (var subNode in other.sub_nodes)
            {
                sub_nodes.Add(new X1MenuNode(subNode));
            }
        }
    }

    public partial class X1MenuLeaf
    {
        /// <summary>
        /// The parameter that child_guid names, once the tree is joined to a model; not part of
        /// the stored tree.
        /// </summary>
        public BaseParameter ChildReference { get; set; }
    }
}
