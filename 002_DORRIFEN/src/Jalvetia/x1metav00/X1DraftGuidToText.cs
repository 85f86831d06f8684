/*
 * Pairs a required fixed32 guid with a required text string as one protobuf-net message, used as
 * an element of the store's g2t list. Both fields are always written, the guid as four bytes even
 * when it is 0, and unknown wire fields are kept through the extension object.
 */
using System.Xml.Serialization;

namespace jalvetia.x1metav00
{
    [global::ProtoBuf.ProtoContract(Name = @"X1DraftGuidToText")]
    public class X1DraftGuidToText : global::ProtoBuf.IExtensible
    {
        private uint _guid;
        private string _text;
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
