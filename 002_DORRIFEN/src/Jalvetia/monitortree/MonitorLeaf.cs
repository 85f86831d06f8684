/*
 * Holds one leaf of a monitor tree as a protobuf-net message: a required child guid, optional
 * scalars that remember whether they were set, and repeated lists of icon guids, device ids,
 * references and visibility entries. Each optional scalar keeps a nullable backing field. Its
 * public property reads 0 or false when unset, its Specified property reports and toggles
 * presence, and its ShouldSerialize and Reset methods let the serializer skip unset fields. List
 * properties have no setter, so the serializer and callers add to the same list instance. Fields
 * on the wire that this class does not declare are kept through the extension object.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace jalvetia.monitortree
{
    [global::ProtoBuf.ProtoContract(Name = @"MonitorLeaf")]
    public class MonitorLeaf : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required field 1, always written as a four-byte fixed32, even when it is 0.
        /// </summary>
        private uint _child_guid;
        /// <summary>
        /// Null means field 2 was never set. The getter then reports 0, so only orderSpecified
        /// tells an explicit 0 apart from an absent value.
        /// </summary>
        private int? _order;
        private uint? _icon_guid;

        /// <summary>
        /// The five lists are created once and never replaced. An empty list writes nothing for its
        /// field number.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _dependencyIconGuids = new global::System.Collections.Generic.List<uint>();
        private readonly global::System.Collections.Generic.List<uint> _deviceIdvisible = new global::System.Collections.Generic.List<uint>();
        private readonly global::System.Collections.Generic.List<uint> _deviceIdInvisible = new global::System.Collections.Generic.List<uint>();
        private readonly global::System.Collections.Generic.List<jalvetia.monitortree.MonReference> _dependencyRefParamList = new global::System.Collections.Generic.List<jalvetia.monitortree.MonReference>();
        private readonly global::System.Collections.Generic.List<jalvetia.monitortree.MonVisibility> _visibility = new global::System.Collections.Generic.List<jalvetia.monitortree.MonVisibility>();
        private uint? _HideIfDeviceNotPresent;
        private bool? _Refresh;
        private uint? _VisibleReference;
        private uint? _VisibleCondition;
        private int? _VisibleValue;
        /// <summary>
        /// Store for fields this class does not declare, created only on demand by
        /// GetExtensionObject.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"child_guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint child_guid
        {
            get { return _child_guid; }
            set { _child_guid = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"order", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int order
        {
            get { return _order ?? default(int); }
            set { _order = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool orderSpecified
        {
            get { return _order != null; }
            // Acts only when the requested state differs from the current one. On a leaf with no
            // order, setting true stores 0 (the getter's default) so the field gets written.
            // Setting false on a leaf with order 5 clears it back to null, after which order reads
            // 0.
            set { if (value == (_order == null)) _order = value ? this.order : (int?)null; }
        }
        /// <summary>
        /// protobuf-net calls this by naming convention to decide whether field 2 is written, and
        /// Resetorder below clears it the same way. The same pair exists for each optional scalar.
        /// </summary>
        private bool ShouldSerializeorder() { return orderSpecified; }
        private void Resetorder() { orderSpecified = false; }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"icon_guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint icon_guid
        {
            get { return _icon_guid ?? default(uint); }
            set { _icon_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool icon_guidSpecified
        {
            get { return _icon_guid != null; }
            set { if (value == (_icon_guid == null)) _icon_guid = value ? this.icon_guid : (uint?)null; }
        }
        private bool ShouldSerializeicon_guid() { return icon_guidSpecified; }
        private void Reseticon_guid() { icon_guidSpecified = false; }

        /// <summary>
        /// Repeated fixed32 values, with no packed encoding requested, so each guid is written as
        /// its own tagged four-byte entry.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"dependencyIconGuids", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<uint> dependencyIconGuids
        {
            get { return _dependencyIconGuids; }
        }

        [global::ProtoBuf.ProtoMember(5, Name = @"deviceIdvisible", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<uint> deviceIdvisible
        {
            get { return _deviceIdvisible; }
        }

        [global::ProtoBuf.ProtoMember(6, Name = @"deviceIdInvisible", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<uint> deviceIdInvisible
        {
            get { return _deviceIdInvisible; }
        }

        /// <summary>
        /// Each reference is encoded as a separate length-delimited entry of field 7; its inner
        /// layout is defined by MonReference.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"dependencyRefParamList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<jalvetia.monitortree.MonReference> dependencyRefParamList
        {
            get { return _dependencyRefParamList; }
        }

        [global::ProtoBuf.ProtoMember(8, Name = @"visibility", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<jalvetia.monitortree.MonVisibility> visibility
        {
            get { return _visibility; }
        }

        /// <summary>
        /// A uint, not a bool, written as fixed32 only when set.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"HideIfDeviceNotPresent", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint HideIfDeviceNotPresent
        {
            get { return _HideIfDeviceNotPresent ?? default(uint); }
            set { _HideIfDeviceNotPresent = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool HideIfDeviceNotPresentSpecified
        {
            get { return _HideIfDeviceNotPresent != null; }
            set { if (value == (_HideIfDeviceNotPresent == null)) _HideIfDeviceNotPresent = value ? this.HideIfDeviceNotPresent : (uint?)null; }
        }
        private bool ShouldSerializeHideIfDeviceNotPresent() { return HideIfDeviceNotPresentSpecified; }
        private void ResetHideIfDeviceNotPresent() { HideIfDeviceNotPresentSpecified = false; }

        /// <summary>
        /// Nullable so that an explicit false can be told apart from an unset field; the getter
        /// returns false in both cases.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"Refresh", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Refresh
        {
            get { return _Refresh ?? default(bool); }
            set { _Refresh = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool RefreshSpecified
        {
            get { return _Refresh != null; }
            set { if (value == (_Refresh == null)) _Refresh = value ? this.Refresh : (bool?)null; }
        }
        private bool ShouldSerializeRefresh() { return RefreshSpecified; }
        private void ResetRefresh() { RefreshSpecified = false; }

        /// <summary>
        /// TwosComplement on a uint writes a varint, so small values take one byte instead of the
        /// four used by the fixed32 fields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"VisibleReference", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint VisibleReference
        {
            get { return _VisibleReference ?? default(uint); }
            set { _VisibleReference = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool VisibleReferenceSpecified
        {
            get { return _VisibleReference != null; }
            set { if (value == (_VisibleReference == null)) _VisibleReference = value ? this.VisibleReference : (uint?)null; }
        }
        private bool ShouldSerializeVisibleReference() { return VisibleReferenceSpecified; }
        private void ResetVisibleReference() { VisibleReferenceSpecified = false; }

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"VisibleCondition", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint VisibleCondition
        {
            get { return _VisibleCondition ?? default(uint); }
            set { _VisibleCondition = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool VisibleConditionSpecified
        {
            get { return _VisibleCondition != null; }
            set { if (value == (_VisibleCondition == null)) _VisibleCondition = value ? this.VisibleCondition : (uint?)null; }
        }
        private bool ShouldSerializeVisibleCondition() { return VisibleConditionSpecified; }
        private void ResetVisibleCondition() { VisibleConditionSpecified = false; }

        /// <summary>
        /// Written as a plain varint without zigzag encoding, so any negative VisibleValue takes
        /// ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"VisibleValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int VisibleValue
        {
            get { return _VisibleValue ?? default(int); }
            set { _VisibleValue = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool VisibleValueSpecified
        {
            get { return _VisibleValue != null; }
            set { if (value == (_VisibleValue == null)) _VisibleValue = value ? this.VisibleValue : (int?)null; }
        }
        private bool ShouldSerializeVisibleValue() { return VisibleValueSpecified; }
        private void ResetVisibleValue() { VisibleValueSpecified = false; }
        /// <summary>
        /// Explicit interface implementation that protobuf-net uses to store or read back unknown
        /// fields, creating the store only when createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
