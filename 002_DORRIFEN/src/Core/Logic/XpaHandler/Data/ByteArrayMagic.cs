using ProtoBuf;

namespace Core.Logic.XPAHandler.Data
{
  /// <summary>
  /// Value 1024 is written to files; changing it makes saved byte arrays unreadable.
  /// </summary>
  [ProtoContract(Name="ByteArrayMagic")]
  public enum ByteArrayMagic
  {
    /// <summary>
    /// current xpa magic (all new xpa BAs are saved with this Magic)
    /// </summary>
    [ProtoEnum(Name = "CURRENT", Value = 1024)]
    CURRENT = 0x0400
  }
}
