/*
 * Protobuf-net message for a single parameter: a required guid sent as fixed 32-bit, an optional
 * fixed 32-bit simple_val and an optional varint error_code. The optional fields use nullable
 * backing fields so that an absent field can be told apart from zero. Their Specified properties
 * and ShouldSerialize and Reset methods are the members the serializers recognise for skipping
 * absent fields. IExtensible keeps any fields this contract does not declare.
 */
using System.Xml.Serialization;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands
{
    [global::ProtoBuf.ProtoContract(Name=@"X1Gobex")]
    public  class X1Gobex : global::ProtoBuf.IExtensible
    {
        private uint _guid;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private uint? _simple_val;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"simple_val", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public uint simple_val
        {
            // An absent value reads as 0, so check simple_valSpecified to tell an absent field
            // from a real 0.
            get { return _simple_val ?? default(uint); }
            set { _simple_val = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool simple_valSpecified
        {
            get { return _simple_val != null; }
            // Acts only when presence changes: setting true on an absent field stores 0, setting
            // false drops the value, and any other set leaves it unchanged.
            set { if (value == (_simple_val == null)) _simple_val = value ? simple_val : (uint?)null; }
        }
        private bool ShouldSerializesimple_val() { return simple_valSpecified; }
        private void Resetsimple_val() { simple_valSpecified = false; }
        private uint? _error_code;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"error_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint error_code
        {
            get { return _error_code ?? default(uint); }
            set { _error_code = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool error_codeSpecified
        {
            get { return _error_code != null; }
            set { if (value == (_error_code == null)) _error_code = value ? error_code : (uint?)null; }
        }
        private bool ShouldSerializeerror_code() { return error_codeSpecified; }
        private void Reseterror_code() { error_codeSpecified = false; }
      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
