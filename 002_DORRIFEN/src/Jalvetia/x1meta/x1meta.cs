/*
 * Protobuf-net enums covering enum definition styles, float precision kinds, monitored value data
 * types and monitor object types. Each member's ProtoEnum name and value repeat its C# name and
 * number, so serialized data maps one-to-one onto the members. Renumbering a member would misread
 * data written with the old number. In three of the enums zero is the undefined or invalid member,
 * while in MonitorDataType zero is a real type.
 */
using ProtoBuf;

namespace jalvetia.x1meta
{
  [ProtoContract(Name = @"X1DM_ENUMDEF_STYLE")]
  public enum X1DM_ENUMDEF_STYLE
  {
    [ProtoEnum(Name = @"X1ENUDS_UNDEFINED", Value = 0)]
    X1ENUDS_UNDEFINED = 0,
    [ProtoEnum(Name = @"X1ENUDS_ETORGUID", Value = 1)]
    X1ENUDS_ETORGUID = 1,
    [ProtoEnum(Name = @"X1ENUDS_AUTOCNT", Value = 2)]
    X1ENUDS_AUTOCNT =  2,
    [ProtoEnum(Name = @"X1ENUDS_AUTOSET", Value = 3)]
    X1ENUDS_AUTOSET =  3,
    [ProtoEnum(Name = @"X1ENUDS_DESCRETE", Value = 4)]
    X1ENUDS_DESCRETE =  4,
  }

  [ProtoContract(Name = @"X1DM_F32_KIND")]
  public enum X1DM_F32_KIND
  {
    [ProtoEnum(Name = @"X1F32K_UNDEFINED", Value = 0)]
    X1F32K_UNDEFINED = 0,
    [ProtoEnum(Name = @"X1F32K_FULL", Value = 1)]
    X1F32K_FULL = 1,
    /// <summary>
    /// By name, the decimal count is the value minus two, e.g. X1F32K_ONE_DEC = 3 gives 1 decimal
    /// and X1F32K_FOUR_DEC = 6 gives 4.
    /// </summary>
    [ProtoEnum(Name = @"X1F32K_NO_DEC", Value = 2)]
    X1F32K_NO_DEC =  2,
    [ProtoEnum(Name = @"X1F32K_ONE_DEC", Value = 3)]
    X1F32K_ONE_DEC =  3,
    [ProtoEnum(Name = @"X1F32K_TWO_DEC", Value = 4)]
    X1F32K_TWO_DEC =  4,
    [ProtoEnum(Name = @"X1F32K_THREE_DEC", Value = 5)]
    X1F32K_THREE_DEC =  5,
    [ProtoEnum(Name = @"X1F32K_FOUR_DEC", Value = 6)]
    X1F32K_FOUR_DEC =  6,
  }

  [ProtoContract(Name = @"MonitorDataType")]
  public enum MonitorDataType
  {
    /// <summary>
    /// Zero, the enum's default value, is Data_Type_Int8 here and not an undefined marker.
    /// </summary>
    [ProtoEnum(Name = @"Data_Type_Int8", Value = 0)]
    Data_Type_Int8 = 0,
    [ProtoEnum(Name = @"Data_Type_Uint8", Value = 1)]
    Data_Type_Uint8 = 1,
    [ProtoEnum(Name = @"Data_Type_Int16", Value = 2)]
    Data_Type_Int16 = 2,
    [ProtoEnum(Name = @"Data_Type_Uint16", Value = 3)]
    Data_Type_Uint16 = 3,
    [ProtoEnum(Name = @"Data_Type_Int32", Value = 4)]
    Data_Type_Int32 = 4,
    [ProtoEnum(Name = @"Data_Type_Uint32", Value = 5)]
    Data_Type_Uint32 = 5,
    [ProtoEnum(Name = @"Data_Type_Float32", Value = 6)]
    Data_Type_Float32 = 6,
    [ProtoEnum(Name = @"Data_Type_Bool", Value = 7)]
    Data_Type_Bool = 7,
  }

  [ProtoContract(Name = @"MonitorObjectType")]
  public enum MonitorObjectType
  {
    [ProtoEnum(Name = @"OBJECT_TYPE_INVALID", Value = 0)]
    OBJECT_TYPE_INVALID = 0,
    [ProtoEnum(Name = @"OBJECT_TYPE_RPDO", Value = 1)]
    OBJECT_TYPE_RPDO = 1,
    [ProtoEnum(Name = @"OBJECT_TYPE_TPDO", Value = 2)]
    OBJECT_TYPE_TPDO = 2,
    [ProtoEnum(Name = @"OBJECT_TYPE_CSDO", Value = 3)]
    OBJECT_TYPE_CSDO = 3,
    [ProtoEnum(Name = @"OBJECT_TYPE_SSDO", Value = 4)]
    OBJECT_TYPE_SSDO = 4,
    [ProtoEnum(Name = @"OBJECT_TYPE_MRPDO", Value = 5)]
    OBJECT_TYPE_MRPDO = 5,
    [ProtoEnum(Name = @"OBJECT_TYPE_MTPDO", Value = 6)]
    OBJECT_TYPE_MTPDO = 6,
  }
}
