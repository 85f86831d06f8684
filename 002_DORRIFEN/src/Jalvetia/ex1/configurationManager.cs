// Tags of the blocks of an XPA parameter file. The values are the block tags that the reader
// (Core.Logic.XPAHandler.DataBlockTag) dispatches on.
namespace jalvetia.ex1.logicalMaster.configurationManager.protobuftypes
{
    [global::ProtoBuf.ProtoContract(Name = @"XpaDataBlock")]
    public enum XpaDataBlock
    {
        [global::ProtoBuf.ProtoEnum(Name = @"EconaMeta")]
        EconaMeta = 0xE901,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaMenutree")]
        EconaMenutree = 0xE902,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaDevicelist")]
        EconaDevicelist = 0xE903,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaText")]
        EconaText = 0xE904,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaHelptext")]
        EconaHelptext = 0xE905,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaParameterValues")]
        EconaParameterValues = 0xE907,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaBuffers")]
        EconaBuffers = 0xE90A,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaMonitorMeta")]
        EconaMonitorMeta = 0xE90D,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaPatchParameterValues")]
        EconaPatchParameterValues = 0xE90E,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaMonitorParameterValues")]
        EconaMonitorParameterValues = 0xE90F,
        [global::ProtoBuf.ProtoEnum(Name = @"EconaMonitortree")]
        EconaMonitortree = 0xE910,
        /// <summary>
        /// Group of the configuration manager's blocks; a sub-tag of X1ConfigurationManagerXpaTags
        /// is or-ed in.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"From_X1_logicalmaster_configurationmanager_proto")]
        From_X1_logicalmaster_configurationmanager_proto = 0xE900,
        /// <summary>
        /// The fault history block.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"From_X1_ex1_logicalmaster_errorhandling_proto")]
        From_X1_ex1_logicalmaster_errorhandling_proto = 0xE90C,
    }
}

namespace jalvetia.ex1.logicalMaster.configurationManager
{
    /// <summary>
    /// Sub-tags of the configuration manager's XPA blocks (or-ed into
    /// XpaDataBlock.From_X1_logicalmaster_configurationmanager_proto).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"X1ConfigurationManagerXpaTags")]
    public enum X1ConfigurationManagerXpaTags
    {
        [global::ProtoBuf.ProtoEnum(Name = @"CM_XPA_SEAT_PRESETS")]
        CM_XPA_SEAT_PRESETS = 0x0B,
    }
}
