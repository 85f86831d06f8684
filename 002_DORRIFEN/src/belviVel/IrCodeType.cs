/*
 * Protobuf-serialized IR code types; values 1 to 4 are unused, so RC5 and RC6 keep numbers 5 and
 * 6.
 */
using ProtoBuf;

namespace belviVel
{
  [ProtoContract(Name = @"IrCodeType")]
  public enum IrCodeType
  {
    [ProtoEnum(Name = @"IRCT_STANDARD", Value = 0)]
    IRCT_STANDARD = 0,
    [ProtoEnum(Name = @"IRCT_RC5", Value = 5)]
    IRCT_RC5 = 5,
    [ProtoEnum(Name = @"IRCT_RC6", Value = 6)]
    IRCT_RC6 = 6
  }
}
