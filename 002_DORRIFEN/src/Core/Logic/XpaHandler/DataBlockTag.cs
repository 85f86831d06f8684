/*
 * Defines the numeric tags that identify data blocks, with UnknownBlock as the catch-all for
 * unknown tags, plus shared error message strings for file and stream reads.
 */
using System;

namespace Core.Logic.XPAHandler
{
  public enum DataBlockTag
  {
    Undefined = 0,
    /// <summary>
    /// Header tags lie in 0xE8xx; content tags run from 0xE901 to 0xE910 and skip 0xE909.
    /// </summary>
    XpaHeader = 0xE853,
    XphHeader = 0xE865,
    XpaFactoryDefaultsHeader = 0xE858,
    MetaData = 0xE901,
    MenuTree = 0xE902,
    DeviceData = 0xE903,
    UiText = 0xE904,
    HelpText = 0xE905,
    ErrorText = 0xE906,
    ParamValueData = 0xE907,
    Specific = 0xE908,
    ByteArraysValueData = 0xE90A,
    SeatPresetsStore = 0xE90B,
    SysErrorHistory = 0xE90C,
    MonitorMetaData = 0xE90D,
    PatchParamValueData = 0xE90E,
    MonitorValueData = 0xE90F,
    MonitorTree = 0xE910,
    /// <summary>
    /// A tag this version does not know; such blocks are skipped when read.
    /// </summary>
    UnknownBlock = 0xFFFF
  }

  /// <summary>
  /// These are const, so their text is compiled into each caller, and a changed message takes
  /// effect there only after the caller is rebuilt.
  /// </summary>
  public static class XpaHandlerErnvironment
  {
    public const String FILENOTEXISTS = "File not exists";
    public const String COULDNOTCREATEFILE = "Could not create file";
    public const String COULDNOTREADFILE = "Could not read file";
    public const String COULDNOTREADRAWDATA = "Could not read raw data";
    public const String COULDNOTREADSTREAM = "Could not read file content from stream";
  }
}
