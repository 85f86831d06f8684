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

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
