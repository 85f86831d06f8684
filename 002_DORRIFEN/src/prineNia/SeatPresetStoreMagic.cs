/*
 * Protobuf enum of seat preset store markers; CURRENT is 1025, one above VERSION_1.
 */
using ProtoBuf;

namespace prineNia
{
  [ProtoContract(Name = @"SeatPresetStoreMagic")]
  public enum SeatPresetStoreMagic
  {
    [ProtoEnum(Name = @"VERSION_1", Value = 1024)]
    VERSION_1 = 1024,
    [ProtoEnum(Name = @"CURRENT", Value = 1025)]
    CURRENT = 1025
  }
}
