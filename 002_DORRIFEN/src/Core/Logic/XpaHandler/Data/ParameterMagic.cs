using ProtoBuf;

namespace Core.Logic.XPAHandler.Data
{
  [ProtoContract(Name = "ParameterMagic")]
  public enum ParameterMagic
  {
    /// <summary>
    /// Both values are written into files; LEGACY is kept so older files can still be read.
    /// </summary>
    [ProtoEnum(Name = "LEGACY", Value = 1024)]
    LEGACY = 0x0400,

    /// <summary>
    /// current xpa magic (all new xpas are saved with this Magic)
    /// </summary>
    [ProtoEnum(Name = "CURRENT", Value = 1025)]
    CURRENT
  }

  /// <summary>
  /// Values after EconA follow on implicitly: X1313 is 3, Production 4, AVTS 5.
  /// </summary>
  public enum ProgrammerType
  {
    DorriFen = 0x0000,
    EconI = 0x0001,
    EconA = 0x0002,
    X1313,
    Production,
    AVTS,
    SeatModule_EthernetBus,
    Picture_Frame,
    /// <summary>
    /// Older programmers whose files the monitoring reads by version (MonitoringModel).
    /// </summary>
    XCL,
    XCAN
  }
}
