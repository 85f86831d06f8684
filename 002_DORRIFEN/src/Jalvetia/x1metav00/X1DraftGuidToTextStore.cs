/*
 * Serializes a whole guid-to-text table as one protobuf-net message. It holds a fixed32 magic
 * value, varint major and minor versions and a language string, all required and so always
 * written, followed by the repeated g2t entries. The list has no setter, so deserialization and
 * callers add entries to the same instance. Nothing in this class checks the magic value or the
 * versions.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace jalvetia.x1metav00
{
    [global::ProtoBuf.ProtoContract(Name = @"X1DraftGuidToTextStore")]
    public class X1DraftGuidToTextStore : global::ProtoBuf.IExtensible
    {
        private uint _magic;
        private uint _major_version;
        private uint _minor_version;
        private string _language;
        /// <summary>
        /// Entries keep their wire order. Finding a guid means scanning the list, and two entries
        /// with the same guid both survive a round trip.
        /// </summary>
        private readonly global::System.Collections.Generic.List<jalvetia.x1metav00.X1DraftGuidToText> _g2t = new global::System.Collections.Generic.List<jalvetia.x1metav00.X1DraftGuidToText>();
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"magic", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint magic
        {
            get { return _magic; }
            set { _magic = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"major_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint major_version
        {
            get { return _major_version; }
            set { _major_version = value; }
        }
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"minor_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint minor_version
        {
            get { return _minor_version; }
            set { _minor_version = value; }
        }
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"language", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string language
        {
            get { return _language; }
            set { _language = value; }
        }
        [global::ProtoBuf.ProtoMember(5, Name = @"g2t", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<jalvetia.x1metav00.X1DraftGuidToText> g2t
        {
            get { return _g2t; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
