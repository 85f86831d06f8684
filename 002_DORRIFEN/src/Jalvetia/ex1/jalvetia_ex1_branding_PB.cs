// Branding of a device: the OEM it is branded for, when, and its branding serial.
namespace jalvetia_ex1_branding_PB
{
    [global::ProtoBuf.ProtoContract(Name = @"DeviceBranding")]
    public partial class DeviceBranding : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1, a varint whose key byte is 0x08, so an oemId of 300 goes on the wire as 08 AC
        /// 02. A value of 0 is not written, so a reader cannot tell 0 from an absent field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"oemId")]
        public uint oemId { get; set; }

        /// <summary>
        /// Field 2, key byte 0x10; like oemId, it decodes to 0 when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"brandingSerial")]
        public uint brandingSerial { get; set; }

        /// <summary>
        /// Nested message under key 0x1A. When it is null nothing is written, and a message without
        /// it leaves date null, so readers must check for null before using it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"date")]
        [global::System.ComponentModel.DefaultValue(null)]
        public Date date { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"deviceIdentity")]
        [global::System.ComponentModel.DefaultValue(null)]
        public DeviceIdentity deviceIdentity { get; set; }

        /// <summary>
        /// SystemBranding declares no fields, so whatever the sender put in it is kept only as its
        /// extension data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"systemBranding")]
        [global::System.ComponentModel.DefaultValue(null)]
        public SystemBranding systemBranding { get; set; }

        /// <summary>
        /// Holds fields whose numbers this class does not declare, so they are written back on
        /// serialization instead of being dropped.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Date")]
    public partial class Date : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"year")]
        public uint year { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"month")]
        public uint month { get; set; }

        /// <summary>
        /// Year, month and day are stored as read, with no range check.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"day")]
        public uint day { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"DeviceIdentity")]
    public partial class DeviceIdentity : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"index")]
        public uint index { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"SystemBranding")]
    public partial class SystemBranding : global::ProtoBuf.IExtensible
    {

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
