namespace prineNia
{
  /// <summary>
  /// The seat configuration of a device or of a preset.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"SeatConfig")]
  public partial class SeatConfig : global::ProtoBuf.IExtensible
  {
    private readonly global::System.Collections.Generic.List<BasicSeatFunction> _basicSeatFunctions = new global::System.Collections.Generic.List<BasicSeatFunction>();
    [global::ProtoBuf.ProtoMember(1, Name=@"basicSeatFunctions", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<BasicSeatFunction> basicSeatFunctions
    {
      get { return _basicSeatFunctions; }
    }

    // Fields 2-8: own sequential numbers (no .proto at hand), like the seat messages in SeatConfigParts.cs.
    [global::ProtoBuf.ProtoMember(2, Name=@"actuators")]
    public global::System.Collections.Generic.List<Actuator> actuators { get; } = new global::System.Collections.Generic.List<Actuator>();

    [global::ProtoBuf.ProtoMember(3, Name=@"combinedSeatFunctions")]
    public global::System.Collections.Generic.List<CombinedSeatFunction> combinedSeatFunctions { get; } = new global::System.Collections.Generic.List<CombinedSeatFunction>();

    [global::ProtoBuf.ProtoMember(4, Name=@"restrictions")]
    public global::System.Collections.Generic.List<Restriction> restrictions { get; } = new global::System.Collections.Generic.List<Restriction>();

    [global::ProtoBuf.ProtoMember(5, Name=@"fallbackRestrictions")]
    public global::System.Collections.Generic.List<Restriction> fallbackRestrictions { get; } = new global::System.Collections.Generic.List<Restriction>();

    [global::ProtoBuf.ProtoMember(6, Name=@"hwAssignments")]
    public global::System.Collections.Generic.List<HardwareAssignment> hwAssignments { get; } = new global::System.Collections.Generic.List<HardwareAssignment>();

    /// <summary>
    /// The module list of the older mapping format.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"moduleConfigLegacy")]
    public ModuleConfig moduleConfigLegacy { get; set; }

    /// <summary>
    /// Id of the seat preset this configuration was made from; 0 for none.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, Name=@"PresetIdReference", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint PresetIdReference { get; set; }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
