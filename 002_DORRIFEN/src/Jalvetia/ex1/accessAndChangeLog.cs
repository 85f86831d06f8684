// Access log (who opened which session when) and change log (parameter changes of a session).
namespace jalvetia.ex1.logicalMaster.accessAndChangeLog
{
    [global::ProtoBuf.ProtoContract(Name = @"AccessLog")]
    public partial class AccessLog : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated field 1. The list is created with the object and only read, so deserialization
        /// adds the entries to it in wire order, and an empty log has an empty list, not null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"logEntry")]
        public global::System.Collections.Generic.List<AccessLogEntry> logEntry { get; } = new global::System.Collections.Generic.List<AccessLogEntry>();

        /// <summary>
        /// Holds the fields whose numbers this contract does not know, so a message that is read
        /// and written again keeps them. The same pair appears in every message type here.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"AccessLogEntry")]
    public partial class AccessLogEntry : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The numbers in ProtoMember are the wire tags. Renumbering a member makes data written
        /// before unreadable as that member, while the Name only labels the field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"sessionId")]
        public uint sessionId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"userId")]
        public uint userId { get; set; }

        /// <summary>
        /// A message-typed field with no default. An entry read without field 3 leaves timestamp
        /// null, so readers must check it before reaching date or time.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"timestamp")]
        [global::System.ComponentModel.DefaultValue(null)]
        public Timestamp timestamp { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"ChangeLog")]
    public partial class ChangeLog : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same layout as AccessLog.logEntry, but it holds ChangeLogEntry items.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"logEntry")]
        public global::System.Collections.Generic.List<ChangeLogEntry> logEntry { get; } = new global::System.Collections.Generic.List<ChangeLogEntry>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"ChangeLogEntry")]
    public partial class ChangeLogEntry : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The entry carries no session or time field, only the parameter id and the two values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"guid")]
        public uint guid { get; set; }

        /// <summary>
        /// The previous and applied values are both plain 32-bit unsigned words; how they map onto
        /// the parameter's own type is not decided in this type.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"previousValue")]
        public uint previousValue { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"appliedValue")]
        public uint appliedValue { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Timestamp")]
    public partial class Timestamp : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Timestamp, Date and Time here are this namespace's own types. They are distinct from the
        /// same-named ones of the error-handling messages, even though they have the same layout.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"date")]
        [global::System.ComponentModel.DefaultValue(null)]
        public Date date { get; set; }

        /// <summary>
        /// Either part may be absent, and it then stays null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"time")]
        [global::System.ComponentModel.DefaultValue(null)]
        public Time time { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Date")]
    public partial class Date : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Year, month and day are stored as sent, with no range checks; a missing field reads as
        /// 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"year")]
        public uint year { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"month")]
        public uint month { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"day")]
        public uint day { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Time")]
    public partial class Time : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Hours, minutes and seconds likewise carry no range check, and each reads as 0 when
        /// absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"hours")]
        public uint hours { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"minutes")]
        public uint minutes { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"seconds")]
        public uint seconds { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
