/*
 * Defines the protobuf-net data contracts for a menu tree that is saved and loaded as one object
 * graph. MonitorTreeStore is the root and holds MonitorMenus; each menu holds root MonitorNodes,
 * which nest further nodes and hold MonitorLeaf items. Nodes may carry visibility rules as
 * MonVisibility entries with MonVisTable rows, and MonRefTable rows have the same kind of shape
 * under MonReference. Each optional scalar keeps a nullable backing field so that "absent" stays
 * distinct from a stored zero; the matching Specified property and ShouldSerialize method let
 * protobuf-net and XmlSerializer skip a field that is absent. Every class keeps an extension
 * object, so unknown fields survive a load and save.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


namespace jalvetia.monitortree
{
    #region File Format
    /*
 
   MonitorTreeStore 
     - MonitorMenu "Service"  
          - MonitorNode "top-level-node-1"
          -             "top-level-node-2"
          -             "top-level-node-3"
          -             "top-level-node-4"
                - MonitorNode "sub-node-4.1"
                - MonitorNode "sub-node-4.2"
                - MonitorNode "sub-node-4.3"
                    - MonitorLeaf "device-1"
                    - MonitorLeaf "device-2"
                - MonitorNode "sub-node-4.4"
                - MonitorNode "sub-node-4.5"
                    - MonitorLeaf "Param-1"
                    - MonitorLeaf "Param-2"
 
     - MonitorMenu "Normal User" 
          - MonitorNode "top-level-node-1"
          -             "top-level-node-2"
          -             "top-level-node-3"
 
     - MonitorMenu "Troubleshoot"
          - MonitorNode "top-level-node-1,
*/
    #endregion
    #region Monitor Nodes
    [ProtoBuf.ProtoContract(Name = @"MonitorNode")]    
    public class MonitorNode : global::ProtoBuf.IExtensible, global::System.IDisposable
    {
        /// <summary>
        /// Tag 1 is required, so it is written even when 0. FixedSize encodes it as a 4-byte
        /// fixed32 rather than a varint.
        /// </summary>
        private uint _guid;
        /// <summary>
        /// ID of this node: Just for debugging, not required to run
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// Required tag 2, also written as a fixed 4 bytes whatever its value.
        /// </summary>
        private uint _textguid;
        /// <summary>
        /// ID used to find string/caption to be displayed on controls
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"textguid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint textguid
        {
            get { return _textguid; }
            set { _textguid = value; }
        }

        /// <summary>
        /// Null means the field was absent from the input. The getter then returns 0, so a caller
        /// must read orderSpecified to tell "absent" from an explicit 0. TwosComplement makes this
        /// a varint, so a negative value takes 10 bytes on the wire.
        /// </summary>
        private int? _order;
        /// <summary>
        /// Always 0: Just for debugging
        /// when specified, use to select nodes from parent with order=1 (child 1/2, and 2/2) by example
        /// we need to be able to access the two parts of the tab control separately
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"order", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int order
        {
            get { return _order ?? default(int); }
            set { _order = value; }
        }
        /// <summary>
        /// The setter changes state only when the flag flips. For example, with _order null,
        /// setting true makes value == (true) hold, so _order becomes this.order, which is 0. With
        /// _order 5, setting false clears it to null. Setting true while 5 is stored keeps 5.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool orderSpecified { get => _order != null; set { if (value == (_order == null)) _order = value ? this.order : (int?)null; } }
        /// <summary>
        /// Serializers that follow the ShouldSerialize naming pattern call this to leave out tag 3
        /// when no value was set.
        /// </summary>
        private bool ShouldSerializeorder() => orderSpecified;
        /// <summary>
        /// Returns the field to the absent state through the Specified setter, not to 0.
        /// </summary>
        private void Resetorder() => orderSpecified = false;

        /// <summary>
        /// The list is readonly and has only a getter, so protobuf-net fills it by adding items.
        /// Deserializing into a node that already has leafs therefore appends to them. An empty
        /// list writes nothing for tag 4.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonitorLeaf> _leafs = new global::System.Collections.Generic.List<MonitorLeaf>();
        /// <summary>
        ///  each item represents a specific control (via type) to be displayed
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"leafs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonitorLeaf> leafs
        {
            get { return _leafs; }
        }

        /// <summary>
        /// Each element is a full MonitorNode, so the tree can nest to any depth. Dispose walks
        /// this list recursively.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonitorNode> _sub_nodes = new global::System.Collections.Generic.List<MonitorNode>();
        /// <summary>
        ///  nested MonitorNodes are just tabs 
        ///  such as a "Setup" device tab, "Hidden" hidden parameters such as CC firmware version numbers
        ///  a top-level IAP node called "All For Debugging"  which contains all leaf items in a list for debugging
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"sub_nodes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonitorNode> sub_nodes
        {
            get { return _sub_nodes; }
        }

        /// <summary>
        /// A varint field. When it is absent it reads as 0 and so behaves like the vertical case
        /// unless asTableSpecified is checked.
        /// </summary>
        private uint? _asTable;
        /// <summary>
        /// if this node can be horizontal with columns
        /// if 0 its just a vertical display 
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"asTable", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint asTable
        {
            get { return _asTable ?? default(uint); }
            set { _asTable = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool asTableSpecified { get => _asTable != null; set { if (value == (_asTable == null)) _asTable = value ? this.asTable : (uint?)null; } }
        private bool ShouldSerializeasTable() => asTableSpecified;
        private void ResetasTable() => asTableSpecified = false;

        /// <summary>
        /// Optional fixed32. When it is absent the getter returns 0, which cannot be told apart
        /// from a stored 0 without icon_guidSpecified.
        /// </summary>
        private uint? _icon_guid;
        /// <summary>
        ///  used to show an icon next to a MonitorLeaf
        ///  such as a Green Dot status control next to Faults
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"icon_guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint icon_guid
        {
            get { return _icon_guid ?? default(uint); }
            set { _icon_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool icon_guidSpecified { get => _icon_guid != null; set { if (value == (_icon_guid == null)) _icon_guid = value ? this.icon_guid : (uint?)null; } }
        private bool ShouldSerializeicon_guid() => icon_guidSpecified;
        private void Reseticon_guid() => icon_guidSpecified = false;

        /// <summary>
        /// A repeated fixed32 without IsPacked, so protobuf-net writes each id with its own tag 8
        /// header. An empty list emits nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _deviceIdvisible = new global::System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(8, Name = @"deviceIdvisible", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public List<uint> deviceIdvisible
        {
            get { return _deviceIdvisible; }
        }

        /// <summary>
        /// Written like deviceIdvisible but under tag 9. The ids are kept as a plain list, so
        /// duplicates are allowed and kept in order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _deviceIdInvisible = new global::System.Collections.Generic.List<uint>();
        /// <summary>
        /// when non-zero, we enable(or have it as readonly) if any of these are present on the same page
        /// when zero, we disable if any of these are on the same page
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, Name = @"deviceIdInvisible", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public List<uint> deviceIdInvisible
        {
            get { return _deviceIdInvisible; }
        }

        /// <summary>
        /// This field has no access modifier, so it is private. Its wire tag is 11 although it is
        /// declared before tag 10, because the tag number, not the position in the class,
        /// identifies each field.
        /// </summary>
        uint? _HideIfDeviceNotPresent;
        /// <summary>
        /// special handling for hiding Fault widgets when deviceID 0x1CF0 is present
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"HideIfDeviceNotPresent", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint HideIfDeviceNotPresent
        {
            get { return _HideIfDeviceNotPresent ?? default(uint); }
            set { _HideIfDeviceNotPresent = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool HideIfDeviceNotPresentSpecified { get => _HideIfDeviceNotPresent != null; set { if (value == (_HideIfDeviceNotPresent == null)) _HideIfDeviceNotPresent = value ? this.HideIfDeviceNotPresent : (uint?)null; } }
        private bool ShouldSerializeHideIfDeviceNotPresent() => HideIfDeviceNotPresentSpecified;
        private void ResetHideIfDeviceNotPresent() => HideIfDeviceNotPresentSpecified = false;


        /// <summary>
        /// Tag 10 holds a repeated nested message. Each MonVisibility is decoded as its own object
        /// and added to this readonly list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonVisibility> _visibility = new global::System.Collections.Generic.List<MonVisibility>();
        /// <summary>
        /// alternative visibility algorithm
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, Name = @"visibility", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonVisibility> visibility
        {
            get { return _visibility; }
        }

        /// <summary>
        /// A nullable bool. Absent reads as false, and DataFormat.Default encodes a set value as a
        /// varint 0 or 1.
        /// </summary>
        private bool? _Refresh;

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"Refresh", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Refresh
        {
            get { return _Refresh ?? false; }
            set { _Refresh = value; }
        }

        [XmlIgnore]
        public bool RefreshSpecified { get => _Refresh != null; set { if (value == (_Refresh == null)) _Refresh = value ? this.Refresh : (bool?)null; } }
        private bool ShouldSerializeRefresh() => RefreshSpecified;
        private void ResetRefresh() => RefreshSpecified = false;


        /// <summary>
        /// Tags 13, 14 and 15 are three optional values that are each tracked on their own. Any one
        /// of them can be present without the others, and each reads as 0 when absent.
        /// </summary>
        private uint? _VisibleReference;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"VisibleReference", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint VisibleReference
        {
            get { return _VisibleReference ?? default(uint); }
            set { _VisibleReference = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        public bool VisibleReferenceSpecified { get => _VisibleReference != null; set { if (value == (_VisibleReference == null)) _VisibleReference = value ? this.VisibleReference : (uint?)null; } }
        private bool ShouldSerializeVisibleReference() => VisibleReferenceSpecified;
        private void ResetVisibleReference() => VisibleReferenceSpecified = false;

        /// <summary>
        /// An unsigned varint. Its Specified flag is separate from those of VisibleReference and
        /// VisibleValue.
        /// </summary>
        private uint? _VisibleCondition;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"VisibleCondition", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint VisibleCondition
        {
            get { return _VisibleCondition ?? default(uint); }
            set { _VisibleCondition = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool VisibleConditionSpecified { get => _VisibleCondition != null; set { if (value == (_VisibleCondition == null)) _VisibleCondition = value ? this.VisibleCondition : (uint?)null; } }
        private bool ShouldSerializeVisibleCondition() => VisibleConditionSpecified;
        private void ResetVisibleCondition() => VisibleConditionSpecified = false;

        /// <summary>
        /// Unlike the two fields before it, this one is a signed int, so negative values can be
        /// stored. They take 10 bytes each as a varint.
        /// </summary>
        private int? _VisibleValue;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"VisibleValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int VisibleValue
        {
            get { return _VisibleValue ?? default(int); }
            set { _VisibleValue = value; }        
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool VisibleValueSpecified { get => _VisibleValue != null; set { if (value == (_VisibleValue == null)) _VisibleValue = value ? this.VisibleValue : (int?)null; } }
        private bool ShouldSerializeVisibleValue() => VisibleValueSpecified;
        private void ResetVisibleValue() => VisibleValueSpecified = false;

	
        /// <summary>
        /// Holds the fields whose tags this class does not declare, so they are written back out
        /// when the node is serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// An explicit interface implementation, reached only through IExtensible. With
        /// createIfMissing false it can return null when no extension data exists.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Releases the sub tree: the sub nodes first, then the lists of this node.
        /// </summary>
        public void Dispose()
        {
            // Depth-first: every child subtree is cleared before this node's own lists. The
            // null-conditional call lets a null entry in the list pass without an exception.
            foreach (MonitorNode subNode in sub_nodes)
            {
                subNode?.Dispose();
            }
            // Must come after the loop, because clearing the list while the foreach is enumerating
            // it would throw InvalidOperationException. Leaf objects are only removed from the
            // list, not disposed. Scalar fields keep their values, so the node stays usable but is
            // empty.
            sub_nodes.Clear();
            leafs.Clear();
        }
    }
    #endregion	
    #region Monitor Menu
    /// <summary>
    /// One entry in MonitorTreeStore.menues. It groups a set of root nodes under a menu_level and a
    /// guid, as with the "Service" and "Normal User" menus in the format sketch above.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"MonitorMenu")]
    public class MonitorMenu : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required tag 1, written as a varint even when 0.
        /// </summary>
        private uint _menu_level;

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"menu_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint menu_level
        {
            get { return _menu_level; }
            set { _menu_level = value; }
        }
        
        /// <summary>
        /// Top-level nodes of this menu. MonitorMenu has no Dispose, so releasing these subtrees
        /// means calling Dispose on each node.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonitorNode> _root_nodes = new global::System.Collections.Generic.List<MonitorNode>();
        [global::ProtoBuf.ProtoMember(2, Name = @"root_nodes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonitorNode> root_nodes
        {
            get { return _root_nodes; }
        }

        /// <summary>
        /// Its tag number is 3 although it is declared after root_nodes (tag 2). It is fixed32 like
        /// MonitorNode.guid.
        /// </summary>
        private uint _guid;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Keeps unknown menu fields so they survive a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    #endregion
    #region Monitor Tree
    /// <summary>
    /// Root message of the saved tree. Loading one of these restores every menu, node and leaf
    /// beneath it.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"MonitorTreeStore")]
    public class MonitorTreeStore : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required fixed32, always written as 4 bytes. No class here compares it against any
        /// expected value.
        /// </summary>
        private uint _magic;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"magic", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint magic
        {
            get { return _magic; }
            set { _magic = value; }
        }
        /// <summary>
        /// Both version numbers are required varints. These classes store them but do not act on
        /// them.
        /// </summary>
        private uint _major_version;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"major_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint major_version
        {
            get { return _major_version; }
            set { _major_version = value; }
        }
        private uint _minor_version;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"minor_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint minor_version
        {
            get { return _minor_version; }
            set { _minor_version = value; }
        }

        /// <summary>
        /// The menus in the order they were read. The list appends on deserialize like every other
        /// readonly list here.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonitorMenu> _menues = new global::System.Collections.Generic.List<MonitorMenu>();
        [global::ProtoBuf.ProtoMember(4, Name = @"menues", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonitorMenu> menues
        {
            get { return _menues; }
        }

        /// <summary>
        /// Keeps unknown top-level fields so they survive a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	#endregion
	#region MonVisibility
	/// <summary>
	/// One visibility rule in MonitorNode.visibility. It pairs a required referenceParam with a
	/// list of MonVisTable rows.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name = @"MonVisibility")]
    public class MonVisibility : global::ProtoBuf.IExtensible
    {
		/// <summary>
		/// Required varint, written even when 0.
		/// </summary>
		private uint _referenceParam;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"referenceParam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint referenceParam
        {
            get { return _referenceParam; }
            set { _referenceParam = value; }
        }

        /// <summary>
        /// Repeated nested message. It can be empty, in which case the rule has no rows.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonVisTable> _visibilityTable = new global::System.Collections.Generic.List<MonVisTable>();
        [global::ProtoBuf.ProtoMember(2, Name = @"visibilityTable", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonVisTable> visibilityTable
        {
            get { return _visibilityTable; }
        }

        /// <summary>
        /// Keeps unknown fields of this rule.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    #endregion
    #region MonReference
    /// <summary>
    /// Has the same shape as MonVisibility, a required referenceParam plus rows, but its rows are
    /// MonRefTable.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"MonReference")]
    public class MonReference : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required tag 1 varint.
        /// </summary>
        private uint _referenceParam;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"referenceParam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint referenceParam
        {
            get { return _referenceParam; }
            set { _referenceParam = value; }
        }

        /// <summary>
        /// Repeated MonRefTable rows under tag 2. Empty writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MonRefTable> _referenceTable = new global::System.Collections.Generic.List<MonRefTable>();
        [global::ProtoBuf.ProtoMember(2, Name = @"referenceTable", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MonRefTable> referenceTable
        {
            get { return _referenceTable; }
        }

        /// <summary>
        /// Keeps unknown fields of this message.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    #endregion
    #region MonVisTable
    /// <summary>
    /// One row of a MonVisibility table: a value list plus an optional enabledMin and enabledMax.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"MonVisTable")]
    public class MonVisTable : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A repeated unsigned varint without IsPacked, so each value carries its own tag header.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _values = new global::System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(1, Name = @"values", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> values
        {
            get { return _values; }
        }

        /// <summary>
        /// Optional. When it is absent it reads as 0, so a caller must check enabledMinSpecified to
        /// tell no lower bound apart from a bound of 0.
        /// </summary>
        private uint? _enabledMin;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"enabledMin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint enabledMin
        {
            get { return _enabledMin ?? default(uint); }
            set { _enabledMin = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool enabledMinSpecified { get => _enabledMin != null; set { if (value == (_enabledMin == null)) _enabledMin = value ? this.enabledMin : (uint?)null; } }
        private bool ShouldSerializeenabledMin() => enabledMinSpecified;
        private void ResetenabledMin() => enabledMinSpecified = false;

        /// <summary>
        /// Optional like enabledMin. An absent value also reads as 0, so it needs
        /// enabledMaxSpecified.
        /// </summary>
        private uint? _enabledMax;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"enabledMax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint enabledMax
        {
            get { return _enabledMax ?? default(uint); }
            set { _enabledMax = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool enabledMaxSpecified { get => _enabledMax != null; set { if (value == (_enabledMax == null)) _enabledMax = value ? this.enabledMax : (uint?)null; } }
        private bool ShouldSerializeenabledMax() => enabledMaxSpecified;
        private void ResetenabledMax() => enabledMaxSpecified = false;

        /// <summary>
        /// Keeps unknown fields of this row.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
	#endregion
	#region MonRefTable
	/// <summary>
	/// One row of a MonReference table, with two value lists, two optional range values and two
	/// optional flags.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name = @"MonRefTable")]
    public class MonRefTable : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A repeated unsigned varint under tag 1, one header per value.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _values = new global::System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(1, Name = @"values", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> values
        {
            get { return _values; }
        }

        /// <summary>
        /// Declared second but uses tag 4, because tags 2 and 3 belong to the range fields below.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _enabledValues = new global::System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(4, Name = @"enabledValues", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> enabledValues
        {
            get { return _enabledValues; }
        }

        /// <summary>
        /// Optional varint that reads as 0 when absent. Use rangeMinDependencySpecified to tell
        /// absent apart from 0.
        /// </summary>
        private uint? _rangeMinDependency;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"rangeMinDependency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint rangeMinDependency
        {
            get { return _rangeMinDependency ?? default(uint); }
            set { _rangeMinDependency = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool rangeMinDependencySpecified { get => _rangeMinDependency != null; set { if (value == (_rangeMinDependency == null)) _rangeMinDependency = value ? this.rangeMinDependency : (uint?)null; } }
        private bool ShouldSerializerangeMinDependency() => rangeMinDependencySpecified;
        private void ResetrangeMinDependency() => rangeMinDependencySpecified = false;

        /// <summary>
        /// The tag 3 counterpart of rangeMinDependency, with the same absent-reads-as-0 rule.
        /// </summary>
        private uint? _rangeMaxDependency;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"rangeMaxDependency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint rangeMaxDependency
        {
            get { return _rangeMaxDependency ?? default(uint); }
            set { _rangeMaxDependency = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool rangeMaxDependencySpecified { get => _rangeMaxDependency != null; set { if (value == (_rangeMaxDependency == null)) _rangeMaxDependency = value ? this.rangeMaxDependency : (uint?)null; } }
        private bool ShouldSerializerangeMaxDependency() => rangeMaxDependencySpecified;
        private void ResetrangeMaxDependency() => rangeMaxDependencySpecified = false;
        
        /// <summary>
        /// Optional bool. When absent it reads as false, the same as a stored false, unless
        /// valueIsMinDependencySpecified is checked.
        /// </summary>
        private bool? _valueIsMinDependency;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"valueIsMinDependency", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool valueIsMinDependency
        {
            get { return _valueIsMinDependency ?? false; }
            set { _valueIsMinDependency = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool valueIsMinDependencySpecified { get => _valueIsMinDependency != null; set { if (value == (_valueIsMinDependency == null)) _valueIsMinDependency = value ? this.valueIsMinDependency : (bool?)null; } }
        private bool ShouldSerializevalueIsMinDependency() => valueIsMinDependencySpecified;
        private void ResetvalueIsMinDependency() => valueIsMinDependencySpecified = false;

        /// <summary>
        /// Tag 6 counterpart of valueIsMinDependency, with the same rule that absent reads as
        /// false.
        /// </summary>
        private bool? _valueIsMaxDependency;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"valueIsMaxDependency", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool valueIsMaxDependency
        {
            get { return _valueIsMaxDependency ?? false; }
            set { _valueIsMaxDependency = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool valueIsMaxDependencySpecified { get => _valueIsMaxDependency != null; set { if (value == (_valueIsMaxDependency == null)) _valueIsMaxDependency = value ? this.valueIsMaxDependency : (bool?)null; } }
        private bool ShouldSerializevalueIsMaxDependency() => valueIsMaxDependencySpecified;
        private void ResetvalueIsMaxDependency() => valueIsMaxDependencySpecified = false;

        /// <summary>
        /// Keeps unknown fields of this row so they survive a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
#endregion
}
