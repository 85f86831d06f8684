/*
 * Defines a protobuf-net message with a required XfpVersion under tag 1, a repeated XfwFile field
 * under tag 2 and a required unsigned integer under tag 3. It also keeps an extension store for
 * unrecognized fields.
 */
namespace belviVel
{
  [global::ProtoBuf.ProtoContractAttribute(Name=@"XfwList")]
  public class XfwList : global::ProtoBuf.IExtensible
  {
    public XfwList() {}
    
    private XfpVersion _xfpVersion;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"xfpVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public XfpVersion xfpVersion
    {
      get { return _xfpVersion; }
      set { _xfpVersion = value; }
    }
    /// <summary>
    /// The list has no setter and starts empty rather than null, so deserialization adds XfwFile
    /// entries to this existing instance.
    /// </summary>
    private readonly global::System.Collections.Generic.List<XfwFile> _xfwFile = new global::System.Collections.Generic.List<XfwFile>();
    [global::ProtoBuf.ProtoMemberAttribute(2, Name=@"xfwFile", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<XfwFile> xfwFile
    {
      get { return _xfwFile; }
    }
  
    private uint _isUnconditional;
    /// <summary>
    /// TwosComplement writes the uint as a plain varint rather than with zigzag encoding.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"isUnconditional", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint isUnconditional
    {
      get { return _isUnconditional; }
      set { _isUnconditional = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
