/*
 * Defines a protobuf-net message pairing a file name (TextAsStringLong, tag 1) with a display name
 * (TextAsString, tag 2). Both are optional, and a null value is left out when serialized. Fields
 * matching neither tag are held in extensionObject so they can be written back.
 */
using jalvetia_ex1_common_datatypes;
using ProtoBuf;
using System.ComponentModel;

namespace eldezo
{
  [ProtoContract(Name = @"MainPhotoalbum")]
  public class MainPhotoalbum : global::ProtoBuf.IExtensible
  {
    private TextAsStringLong _fileName;
    private TextAsString _displayName;

    [ProtoMember(1, IsRequired = false, Name = @"fileName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public TextAsStringLong fileName
    {
      get { return _fileName; }
      set { _fileName = value; }
    }
    [ProtoMember(2, IsRequired = false, Name = @"displayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public TextAsString displayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
