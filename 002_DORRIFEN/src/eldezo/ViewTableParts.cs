// Sub-messages of ViewTable (sippAndPuffIndication, softKeys); the callers use them only as field types.
namespace eldezo
{
    [global::ProtoBuf.ProtoContract(Name = @"SippAndPuffIndication")]
    public partial class SippAndPuffIndication : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds fields read from the wire that the class declares no member for, so protobuf-net
        /// writes them back out when the message is serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Creates that store only when createIfMissing is true; otherwise it returns null while
        /// nothing has been stored.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"SoftKeys")]
    public partial class SoftKeys : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same unknown-field store as in SippAndPuffIndication.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
