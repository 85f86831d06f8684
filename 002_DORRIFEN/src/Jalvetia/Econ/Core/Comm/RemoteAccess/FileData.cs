/*
 * Defines a protobuf-net message that carries a file name plus optional payload, offset, total
 * size, caching flag and log text. Each optional field is held in a nullable backing field, so
 * "never set" stays distinct from a default value. The paired Specified properties and
 * ShouldSerialize/Reset methods read or clear that state and decide which fields get written. Wire
 * fields without a matching member are kept in the extension object.
 */
#pragma warning disable CS1591

namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    [global::ProtoBuf.ProtoContractAttribute(Name = @"FileData")]
    public class FileData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null in any of these means "not set". A set field is serialized even when it holds 0,
        /// false or an empty string.
        /// </summary>
        private string _fileName;
        private byte[] _data;
        private int? _offset;
        private int? _totalSize;
        private bool? _useCaching;
        private string _LogText;
        /// <summary>
        /// Created on demand by Extensible.GetExtensionObject, and only when asked with
        /// createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Field 1 is marked required, so it has no Specified or ShouldSerialize pair.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"fileName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string fileName
        {
            get => _fileName;
            set => _fileName = value;
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] data
        {
            get => _data ?? default;
            set => _data = value;
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool dataSpecified
        {
            get => _data != null;
            set { if (value == (_data == null)) _data = value ? this.data : default; }
        }
        private bool ShouldSerializedata() => dataSpecified;
        private void Resetdata() => dataSpecified = false;
        /// <summary>
        /// TwosComplement writes a plain varint, so a negative offset takes ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int offset
        {
            // An unset offset reads as 0, so only offsetSpecified tells it apart from an explicit
            // 0.
            get => _offset ?? default;
            set => _offset = value;
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool offsetSpecified
        {
            get => _offset != null;
            // Setting true on an unset offset stores the current getter value: null becomes 0.
            // Setting false on a set offset makes it null. Any other call changes nothing.
            set { if (value == (_offset == null)) _offset = value ? this.offset : (int?)null; }
        }
        /// <summary>
        /// protobuf-net calls this by naming convention to decide whether field 3 is written.
        /// </summary>
        private bool ShouldSerializeoffset() => offsetSpecified;
        private void Resetoffset() => offsetSpecified = false;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"totalSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int totalSize
        {
            get => _totalSize ?? default;
            set => _totalSize = value;
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool totalSizeSpecified
        {
            get => _totalSize != null;
            set { if (value == (_totalSize == null)) _totalSize = value ? this.totalSize : (int?)null; }
        }
        private bool ShouldSerializetotalSize() => totalSizeSpecified;
        private void ResettotalSize() => totalSizeSpecified = false;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"useCaching", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool useCaching
        {
            get => _useCaching ?? default;
            set => _useCaching = value;
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool useCachingSpecified
        {
            get => _useCaching != null;
            set { if (value == (_useCaching == null)) _useCaching = value ? this.useCaching : (bool?)null; }
        }
        private bool ShouldSerializeuseCaching() => useCachingSpecified;
        private void ResetuseCaching() => useCachingSpecified = false;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"LogText", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string LogText
        {
            // An unset LogText reads as an empty string, not null.
            get => _LogText ?? "";
            set => _LogText = value;
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool LogTextSpecified
        {
            get => _LogText != null;
            // Setting true on an unset LogText stores "" through the getter, so an empty string is
            // then serialized.
            set { if (value == (_LogText == null)) _LogText = value ? this.LogText : default; }
        }
        private bool ShouldSerializeLogText() => LogTextSpecified;
        private void ResetLogText() => LogTextSpecified = false;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
  => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}

#pragma warning restore CS1591
