/*
 * Describes a protobuf-net message with an optional title text and an optional Button colour. The
 * enum uses a nullable backing field plus a Specified flag. This keeps "never set" apart from "set
 * to Grey", even though both read back as Button_Grey.
 */
using jalvetia_ex1_common_datatypes;
using ProtoBuf;
using System.ComponentModel;
using System.Xml.Serialization;

namespace eldezo
{
  [ProtoContract(Name = @"MainCommunicationDevice")]
  public class MainCommunicationDevice : global::ProtoBuf.IExtensible
  {
    private TextAsString _titleText;
    private MainCommunicationDevice.Button? _button = null;

    [ProtoMember(1, IsRequired = false, Name = @"titleText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public TextAsString titleText
    {
      get { return _titleText; }
      set { _titleText = value; }
    }
    [ProtoMember(2, IsRequired = false, Name = @"button", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public MainCommunicationDevice.Button button
    {
      // When unset, reads return Button_Grey, the enum's zero value, while buttonSpecified stays
      // false.
      get { return _button ?? MainCommunicationDevice.Button.Button_Grey; }
      set { _button = value; }
    }
    [XmlIgnore]
    public bool buttonSpecified
    {
      get { return _button != null; }
      // Acts only when the flag would change. True on an unset field stores the getter's fallback
      // (Grey), and false clears it. Setting true when a colour is already stored keeps that
      // colour.
      set { if (value == (_button == null)) _button = value ? this.button : (MainCommunicationDevice.Button?)null; }
    }
    /// <summary>
    /// protobuf-net picks these up by name. An unset button is not written, while an explicitly
    /// assigned Grey is written as 0.
    /// </summary>
    private bool ShouldSerializebutton() { return buttonSpecified; }
    private void Resetbutton() { buttonSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    [ProtoContract(Name = @"Button")]
    public enum Button
    {
      [ProtoEnum(Name = @"Button_Grey", Value = 0)]
      Button_Grey = 0,
      [ProtoEnum(Name = @"Button_Yellow", Value = 1)]
      Button_Yellow = 1,
      [ProtoEnum(Name = @"Button_Blue", Value = 2)]
      Button_Blue = 2,
    }
  }
}
