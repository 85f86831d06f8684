/*
 * Defines a protobuf-net message that holds a repeated field of MappedIo entries under tag 1. It
 * also keeps an extension store, so unrecognized fields survive a read and write.
 */
namespace belviVel
{
  [global::ProtoBuf.ProtoContractAttribute(Name=@"MappedIoConfig")]
  public class MappedIoConfig : global::ProtoBuf.IExtensible
  {
    public MappedIoConfig() {}   
    /// <summary>
    /// The list is created once and has no setter, so deserialization appends entries to this
    /// instance and the list is never null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MappedIo> _mappedIo = new global::System.Collections.Generic.List<MappedIo>();
    [global::ProtoBuf.ProtoMemberAttribute(1, Name=@"mappedIo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MappedIo> mappedIo
    {
      get { return _mappedIo; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
