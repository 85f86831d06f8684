// Seat configuration contract (protobuf-net 2.x): which physical end-switch input of a module
// stands for a logical end switch of the seat.
namespace prineNia
{
    [global::ProtoBuf.ProtoContract(Name = @"EndswitchBinding")]
    public partial class EndswitchBinding : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"logicalEndswitchId")]
        public uint logicalEndswitchId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"physicalEndswitchId")]
        public uint physicalEndswitchId { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
