/*
 * Declares two protobuf-net messages that each carry one optional Text under tag 1. They have the
 * same shape but are separate contracts under their own names. A null text is omitted on
 * serialization.
 */
using jalvetia_ex1_common_datatypes;
using ProtoBuf;
using System.ComponentModel;

namespace eldezo
{
  [ProtoContract(Name = @"MainSplashScreen")]
  public class MainSplashScreen : global::ProtoBuf.IExtensible
  {
    private Text _text;

    [ProtoMember(1, IsRequired = false, Name = @"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text text
    {
      get { return _text; }
      set { _text = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }


  /// <summary>
  /// Same layout as MainSplashScreen. Since both put a Text under tag 1 and the wire format carries
  /// no type name, bytes written from one read cleanly into the other.
  /// </summary>
  [ProtoContract(Name = @"MainSplashScreenProgress")]
  public class MainSplashScreenProgress : global::ProtoBuf.IExtensible
  {
    private Text _text;

    [ProtoMember(1, IsRequired = false, Name = @"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text text
    {
      get { return _text; }
      set { _text = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}
