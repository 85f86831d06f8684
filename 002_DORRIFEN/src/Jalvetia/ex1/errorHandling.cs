// Fault history of the logical master: the recorded exceptions with device, line and time.
namespace jalvetia.ex1.logicalMaster.errorHandling
{
    [global::ProtoBuf.ProtoContract(Name = @"ExceptionHistory")]
    public partial class ExceptionHistory : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated field 1 of fault records. It is read-only and created empty, so a history with
        /// no faults is an empty list rather than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"exception")]
        public global::System.Collections.Generic.List<Exception> exception { get; } = new global::System.Collections.Generic.List<Exception>();

        /// <summary>
        /// Keeps the fields with unknown numbers across a read and a rewrite, as in each message of
        /// this file.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Exception")]
    public partial class Exception : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Inside this namespace the name Exception means this message, not System.Exception, so
        /// code here that needs the system type has to qualify it. The magic number has no accessor
        /// below and is only carried.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"magicNumber")]
        public uint magicNumber { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"id")]
        public uint id { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"deviceType")]
        public uint deviceType { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"deviceSerialNumber")]
        public uint deviceSerialNumber { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"lineNumber")]
        public uint lineNumber { get; set; }

        /// <summary>
        /// May be missing on the wire, and it then stays null; TimeStamp below handles that case.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"timestamp")]
        [global::System.ComponentModel.DefaultValue(null)]
        public Timestamp timestamp { get; set; }

        /// <summary>
        /// Starts as "" and has "" as its default, so an entry without field 7 reads as an empty
        /// string rather than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"additionalInfo")]
        [global::System.ComponentModel.DefaultValue("")]
        public string additionalInfo { get; set; } = "";

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"Timestamp")]
    public partial class Timestamp : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same layout as the access log's Timestamp, Date and Time, but these are separate types
        /// in this namespace, and neither converts to the other.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"date")]
        [global::System.ComponentModel.DefaultValue(null)]
        public Date date { get; set; }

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

    public partial class Exception
    {
        /// <summary>
        /// Read-only views of the generated fields for callers outside the message. They add no
        /// conversion, and setting still goes through the lower-case properties.
        /// </summary>
        public uint ID
        {
            get { return id; }
        }

        public uint DeviceType
        {
            get { return deviceType; }
        }

        public uint DeviceSerialNumber
        {
            get { return deviceSerialNumber; }
        }

        public uint LineNumber
        {
            get { return lineNumber; }
        }

        public string AdditionalInfo
        {
            get { return additionalInfo; }
        }

        /// <summary>
        /// The time of day of the timestamp as "HH:mm:ss" (00:00:00 without a timestamp).
        /// </summary>
        public string TimeStamp
        {
            // Only the time of day is shown. The date is ignored, so two faults on different days
            // at the same time read alike.
            get
            {
                Time time = timestamp?.time;
                // A null timestamp or a null time both give "00:00:00". Hours 7, minutes 5 and
                // seconds 3 give "07:05:03", and a value past two digits, such as 125, is written
                // in full.
                return time == null ? "00:00:00" : string.Format("{0:00}:{1:00}:{2:00}", time.hours, time.minutes, time.seconds);
            }
        }
    }
}
