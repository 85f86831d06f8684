// Messages of the menu tree file (X1MenuTreeStore): the menus of each level with their nodes and
// the parameter leafs under them.
namespace jalvetia.x1menutree.v00
{
    [global::ProtoBuf.ProtoContract(Name = @"X1MenuTreeStore")]
    public partial class X1MenuTreeStore : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 of the store. protobuf-net finds each member on the wire by its number, not its
        /// name. Renumbering any ProtoMember in these classes would make existing files read into
        /// the wrong members. A zero is left out when writing and an absent field reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"major_version")]
        public uint major_version { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"minor_version")]
        public uint minor_version { get; set; }

        /// <summary>
        /// Get-only and created with the object, so it is never null. Reading a file adds each menu
        /// to this list, and an absent field leaves it empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"menues")]
        public global::System.Collections.Generic.List<X1Menu> menues { get; } = new global::System.Collections.Generic.List<X1Menu>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1Menu")]
    public partial class X1Menu : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"menu_level")]
        public uint menu_level { get; set; }

        /// <summary>
        /// The top nodes of one menu. Each node can carry further nodes under sub_nodes, so the
        /// tree has no fixed depth.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"root_nodes")]
        public global::System.Collections.Generic.List<X1MenuNode> root_nodes { get; } = new global::System.Collections.Generic.List<X1MenuNode>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MenuNode")]
    public partial class X1MenuNode : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"guid")]
        public uint guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"textguid")]
        public uint textguid { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"order")]
        public int order { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"leafs")]
        public global::System.Collections.Generic.List<X1MenuLeaf> leafs { get; } = new global::System.Collections.Generic.List<X1MenuLeaf>();

        /// <summary>
        /// The copy constructor gives each copy new sub node objects, and Dispose walks this same
        /// list. Disposing a copy therefore empties only the copy and leaves the original tree
        /// whole.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"sub_nodes")]
        public global::System.Collections.Generic.List<X1MenuNode> sub_nodes { get; } = new global::System.Collections.Generic.List<X1MenuNode>();

        [global::ProtoBuf.ProtoMember(6, Name = @"flags")]
        public uint flags { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"icon_guid")]
        public uint icon_guid { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"HideIfDeviceNotPresent")]
        public uint HideIfDeviceNotPresent { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"Refresh")]
        public bool Refresh { get; set; }

        /// <summary>
        /// Node and leaf carry the same three Visible fields with the same types, but under numbers
        /// 10 to 12 here and 7 to 9 in X1MenuLeaf.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, Name = @"VisibleReference")]
        public uint VisibleReference { get; set; }

        [global::ProtoBuf.ProtoMember(11, Name = @"VisibleCondition")]
        public uint VisibleCondition { get; set; }

        [global::ProtoBuf.ProtoMember(12, Name = @"VisibleValue")]
        public int VisibleValue { get; set; }

        /// <summary>
        /// Keeps fields read from a file that no member here declares, so writing the object back
        /// keeps them. GetExtensionObject with createIfMissing false returns null when there are
        /// none.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MenuLeaf")]
    public partial class X1MenuLeaf : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The copy constructor shares leaf objects between node copies, so a ChildReference set on
        /// a leaf is seen through every copy that holds it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"child_guid")]
        public uint child_guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"order")]
        public int order { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"flags")]
        public uint flags { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"IsSysFunct")]
        public bool IsSysFunct { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"HideIfDeviceNotPresent")]
        public uint HideIfDeviceNotPresent { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"Refresh")]
        public bool Refresh { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"VisibleReference")]
        public uint VisibleReference { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"VisibleCondition")]
        public uint VisibleCondition { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"VisibleValue")]
        public int VisibleValue { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    public partial class X1MenuNode : global::System.IDisposable
    {
        /// <summary>
        /// Releases the subtree: the sub nodes are disposed and both lists emptied.
        /// </summary>
        public void Dispose()
        {
            // Each sub node empties its own subtree before this node clears its lists, so the walk
            // goes depth first. Null entries are skipped.
            foreach (X1MenuNode subNode in sub_nodes)
            {
                subNode?.Dispose();
            }
            // The list is cleared only after the loop, because changing it while foreach runs over
            // it would throw InvalidOperationException.
            sub_nodes.Clear();
            // Leafs are only removed from this node's own list, not disposed. Each copy has its
            // own list, so other nodes that hold the same leaf objects keep them.
            leafs.Clear();
        }
    }
}
