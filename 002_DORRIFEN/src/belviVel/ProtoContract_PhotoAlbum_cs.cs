/*
 * Defines two protobuf-net messages. Photo carries a required file name and display text under
 * tags 1 and 2. PhotoAlbum nests Photo entries as a repeated field under tag 1. Each class keeps
 * unknown fields in its own extension object, so they survive a round trip.
 */
namespace belviVel
{
  [global::ProtoBuf.ProtoContractAttribute(Name=@"Photo")]
  public class Photo : global::ProtoBuf.IExtensible
  {
    public Photo() {}
    
    private string _fileName;
    /// <summary>
    /// IsRequired makes the serializer write this field even when it holds a default value.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"fileName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string fileName
    {
      get { return _fileName; }
      set { _fileName = value; }
    }
    private string _displayText;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"displayText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string displayText
    {
      get { return _displayText; }
      set { _displayText = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Extensible.GetExtensionObject builds the store on first use only when createIfMissing is
    /// true; otherwise it can return null.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::ProtoBuf.ProtoContractAttribute(Name=@"PhotoAlbum")]
  public class PhotoAlbum : global::ProtoBuf.IExtensible
  {
    public PhotoAlbum() {}   
    private readonly global::System.Collections.Generic.List<Photo> _photo = new global::System.Collections.Generic.List<Photo>();
    [global::ProtoBuf.ProtoMemberAttribute(1, Name=@"photo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Photo> photo
    {
      get { return _photo; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
