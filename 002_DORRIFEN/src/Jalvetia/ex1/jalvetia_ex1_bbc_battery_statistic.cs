// Battery statistic of the battery charger (bbc) as read from and written to the controller.
namespace jalvetia_ex1_bbc_battery_statistic
{
    [global::ProtoBuf.ProtoContract(Name = @"BatteryStatisticData")]
    public partial class BatteryStatisticData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated field 1 of raw counters, created empty and only read; what each position means
        /// is not defined in this type.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"statData")]
        public global::System.Collections.Generic.List<uint> statData { get; } = new global::System.Collections.Generic.List<uint>();

        /// <summary>
        /// The voltage limits are 32-bit floats, unlike the unsigned counters around them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"maxLimitBatteryVoltage")]
        public float maxLimitBatteryVoltage { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"minLimitBatteryVoltage")]
        public float minLimitBatteryVoltage { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"chargerConnectedCount")]
        public uint chargerConnectedCount { get; set; }

        /// <summary>
        /// The last deletion date is split into three separate fields instead of a nested date
        /// message, and each reads as 0 when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"lastDeletionDateYear")]
        public uint lastDeletionDateYear { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"lastDeletionDateMonth")]
        public uint lastDeletionDateMonth { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"lastDeletionDateDay")]
        public uint lastDeletionDateDay { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"undervoltageErrorCount")]
        public uint undervoltageErrorCount { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"undervoltageWarningCount")]
        public uint undervoltageWarningCount { get; set; }

        /// <summary>
        /// A plain flag, which is false when the field is absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, Name = @"dataNotReset")]
        public bool dataNotReset { get; set; }

        /// <summary>
        /// Keeps unknown fields, so a statistic read from the controller and written back does not
        /// drop them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
