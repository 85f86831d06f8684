/*
 * Defines a protobuf-net message holding four optional Text values and one optional Icon. Each
 * property passes straight through to its backing field. DefaultValue(null) keeps any member left
 * null off the wire. Fields read from a stream that match no tag here are kept through the
 * IExtensible hook, so they survive being written back out.
 */
using jalvetia_ex1_common_datatypes;
using ProtoBuf;
using System.ComponentModel;

namespace eldezo
{
  [ProtoContract(Name = @"MainClick2Phone")]
  public class MainClick2Phone : global::ProtoBuf.IExtensible
  {
    private Text _upperText;
    private Text _lowerText;
    private Text _leftText;
    private Text _rightText;
    private Icon _icon;

    [ProtoMember(1, IsRequired = false, Name = @"upperText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text upperText
    {
      get { return _upperText; }
      set { _upperText = value; }
    }
    [ProtoMember(2, IsRequired = false, Name = @"lowerText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text lowerText
    {
      get { return _lowerText; }
      set { _lowerText = value; }
    }
    [ProtoMember(4, IsRequired = false, Name = @"leftText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text leftText
    {
      get { return _leftText; }
      set { _leftText = value; }
    }
    [ProtoMember(5, IsRequired = false, Name = @"rightText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text rightText
    {
      get { return _rightText; }
      set { _rightText = value; }
    }
    /// <summary>
    /// Tag 3 sits between lowerText (2) and leftText (4). The tags, not the declaration order, fix
    /// each field's identity on the wire, so changing a number breaks data already stored or sent.
    /// </summary>
    [ProtoMember(3, IsRequired = false, Name = @"icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Icon icon
    {
      get { return _icon; }
      set { _icon = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// protobuf-net calls this to reach the store of unrecognised fields, creating it only when
    /// createIfMissing is true.
    /// </summary>
    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
