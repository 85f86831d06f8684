				
/*
 * Holds a protobuf-net message with two text lines, three ValueUInt32 sub-messages named progress,
 * ofTotal and percent, and an optional background colour. The sub-message fields use null for
 * absent. bgColor keeps a nullable backing field, so a missing colour reads as color_blue but is
 * written only once set. Nothing here derives percent from progress and ofTotal; each value is
 * stored as given.
 */
namespace eldezo
{
  [global::ProtoBuf.ProtoContract(Name=@"UpdateScreen")]
  public class UpdateScreen : global::ProtoBuf.IExtensible
  {
    private jalvetia_ex1_common_datatypes.Text _line1 = null;
    private jalvetia_ex1_common_datatypes.Text _line2 = null;
    /// <summary>
    /// These three are independent references. Any of them can be null, so readers must check each
    /// one before use.
    /// </summary>
    private jalvetia_ex1_common_datatypes.ValueUInt32 _progress = null;
    private jalvetia_ex1_common_datatypes.ValueUInt32 _ofTotal = null;
    private jalvetia_ex1_common_datatypes.ValueUInt32 _percent = null;
    private eldezo.UpdateScreen.Color? _bgColor = null;
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// line1 and line2 are separate fields 1 and 2; either can be present without the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"line1", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.Text line1
    {
      get { return _line1; }
      set { _line1 = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"line2", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.Text line2
    {
      get { return _line2; }
      set { _line2 = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"progress", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.ValueUInt32 progress
    {
      get { return _progress; }
      set { _progress = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ofTotal", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.ValueUInt32 ofTotal
    {
      get { return _ofTotal; }
      set { _ofTotal = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"percent", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.ValueUInt32 percent
    {
      get { return _percent; }
      set { _percent = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"bgColor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.UpdateScreen.Color bgColor
    {
      // Falls back to color_blue, value 0, when absent. An explicit color_blue still counts as
      // present and is written as field 6 with the value 0.
      get { return _bgColor ?? UpdateScreen.Color.color_blue; }
      set { _bgColor = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool bgColorSpecified
    {
      get { return _bgColor != null; }
      set
      {
        // Changes presence only. True on an absent colour stores color_blue and marks it set,
        // while false on a set colour clears it to null.
        if (value == (_bgColor == null))
          _bgColor = value ? this.bgColor : (eldezo.UpdateScreen.Color?)null;
      }
    }
    /// <summary>
    /// Keeps an unset colour off the wire, so a reader sees no field 6 and its own getter supplies
    /// color_blue.
    /// </summary>
    private bool ShouldSerializebgColor() { return bgColorSpecified; }
    private void ResetbgColor() { bgColorSpecified = false; }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    /// <summary>
    /// Written as plain integers through TwosComplement; for example, color_red goes on the wire as
    /// 2.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"Color")]
    public enum Color
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"color_blue", Value=0)]
      color_blue = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"color_green", Value=1)]
      color_green = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"color_red", Value=2)]
      color_red = 2
    }
  
  }
  
}
