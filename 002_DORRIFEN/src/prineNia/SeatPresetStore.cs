/*
 * Describes, as protobuf-net contracts, the seat presets data. A SeatPresetStore holds a list of
 * SeatPreset entries and a list of SeatPresetGroup entries. Each preset carries an optional
 * numeric Id, its name as a list of LanguageText and an optional SeatConfig. Both classes keep
 * fields not declared here in an extension object, so those fields survive a read followed by a
 * write.
 */
namespace prineNia
{
  /// <summary>
  /// A named seat configuration shipped with the system.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"SeatPreset")]
  public class SeatPreset : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Null means the Id was absent from the data. The getter then gives 0, so IdSpecified is the
    /// only way to tell an absent Id from an Id of 0.
    /// </summary>
    private uint? _Id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint Id
    {
      get { return _Id ?? default(uint); }
      set { _Id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool IdSpecified
    {
      get { return _Id != null; }
      // Acts only when the wanted state differs from the current one. Setting true on an absent Id
      // stores 0 (the getter's default), so the Id is then written as 0. Setting false clears it.
      set { if (value == (_Id == null)) _Id = value ? this.Id : (uint?)null; }
    }
    /// <summary>
    /// protobuf-net finds these two methods by their names: the Id is written only while it is set,
    /// and resetting it makes it absent again.
    /// </summary>
    private bool ShouldSerializeId() { return IdSpecified; }
    private void ResetId() { IdSpecified = false; }

    /// <summary>
    /// The preset's name in each language.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"Name")]
    public global::System.Collections.Generic.List<LanguageText> Name { get; } = new global::System.Collections.Generic.List<LanguageText>();

    private SeatConfig _Config = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Config", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public SeatConfig Config
    {
      get { return _Config; }
      set { _Config = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The seat presets file (SEATPRES): the presets the system offers.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"SeatPresetStore")]
  public partial class SeatPresetStore : global::ProtoBuf.IExtensible
  {
    private readonly global::System.Collections.Generic.List<SeatPreset> _Presets = new global::System.Collections.Generic.List<SeatPreset>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Presets", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SeatPreset> Presets
    {
      get { return _Presets; }
    }

    // Field 2: own number (no .proto at hand).
    [global::ProtoBuf.ProtoMember(2, Name=@"PresetGroups")]
    public global::System.Collections.Generic.List<SeatPresetGroup> PresetGroups { get; } = new global::System.Collections.Generic.List<SeatPresetGroup>();

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
