/*
 * Defines protobuf-net contracts for a list of XPA file entries. An XpaFileList carries a magic
 * value, a maximum entry count and repeated XpaFileInfo records. Each record holds two file names,
 * a description, a user id and a Timestamp built from nested Time and Date messages. Every class
 * implements IExtensible and keeps an extension object, so fields not declared here survive a
 * deserialize/serialize round trip. The classes are plain data holders with no validation of their
 * own.
 */
namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{
    using System.Collections.Generic;

    using ProtoBuf;

    [ProtoContract(Name = @"Timestamp")]
    public class Timestamp : IExtensible
    {
        private Time _time;
        private Date _date;
        /// <summary>
        /// Holds unknown fields and is created lazily by Extensible.GetExtensionObject when
        /// createIfMissing is true.
        /// </summary>
        private IExtension extensionObject;

        public Timestamp()
        {
        }

        [ProtoMember(1, IsRequired = true, Name = @"time", DataFormat = DataFormat.Default)]
        public Time time
        {
            get { return _time; }
            set { _time = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"date", DataFormat = DataFormat.Default)]
        public Date date
        {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// The explicit interface implementation lets protobuf-net reach the extension store
        /// without putting it on the public surface.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Clock time as three unsigned varint fields; nothing here limits hours to 0-23 or minutes and
    /// seconds to 0-59.
    /// </summary>
    [ProtoContract(Name = @"Time")]
    public class Time : IExtensible
    {
        private uint _hours;
        private uint _minutes;
        private uint _seconds;
        private IExtension extensionObject;

        public Time()
        {
        }

        /// <summary>
        /// TwosComplement on a uint gives a plain varint, and IsRequired makes protobuf-net write
        /// the field even when its value is 0.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"hours", DataFormat = DataFormat.TwosComplement)]
        public uint hours
        {
            get { return _hours; }
            set { _hours = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"minutes", DataFormat = DataFormat.TwosComplement)]
        public uint minutes
        {
            get { return _minutes; }
            set { _minutes = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = @"seconds", DataFormat = DataFormat.TwosComplement)]
        public uint seconds
        {
            get { return _seconds; }
            set { _seconds = value; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Calendar date with the same encoding as Time; month and day are not range-checked, so values
    /// such as 0 or 13 are carried unchanged.
    /// </summary>
    [ProtoContract(Name = @"Date")]
    public class Date : IExtensible
    {
        private uint _year;
        private uint _month;
        private uint _day;
        private IExtension extensionObject;

        public Date()
        {
        }

        [ProtoMember(1, IsRequired = true, Name = @"year", DataFormat = DataFormat.TwosComplement)]
        public uint year
        {
            get { return _year; }
            set { _year = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"month", DataFormat = DataFormat.TwosComplement)]
        public uint month
        {
            get { return _month; }
            set { _month = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = @"day", DataFormat = DataFormat.TwosComplement)]
        public uint day
        {
            get { return _day; }
            set { _day = value; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// One entry of the list; field numbers 1 to 5 fix the wire layout, so renumbering any
    /// ProtoMember breaks reading data written before the change.
    /// </summary>
    [ProtoContract(Name = @"XpaFileInfo")]
    public  class XpaFileInfo : IExtensible
    {
        private string _physicalFileName;
        private string _displayFileName;
        private string _description;
        private uint _userId;
        private Timestamp _timestamp;
        private IExtension extensionObject;

        public XpaFileInfo()
        {
        }

        [ProtoMember(1, IsRequired = true, Name = @"physicalFileName", DataFormat = DataFormat.Default)]
        public string physicalFileName
        {
            get { return _physicalFileName; }
            set { _physicalFileName = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"displayFileName", DataFormat = DataFormat.Default)]
        public string displayFileName
        {
            get { return _displayFileName; }
            set { _displayFileName = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = @"description", DataFormat = DataFormat.Default)]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Unlike the string fields, userId is a varint, so ids below 128 take one value byte on
        /// the wire and 300 takes two.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        public uint userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [ProtoMember(5, IsRequired = true, Name = @"timestamp", DataFormat = DataFormat.Default)]
        public Timestamp timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Top-level message: magic and maxNumberOfEntries are required, while the entry list is a
    /// repeated field that may be absent.
    /// </summary>
    [ProtoContract(Name = @"XpaFileList")]
    public class XpaFileList : IExtensible
    {
        /// <summary>
        /// The list is readonly and created up front, so protobuf-net, finding no setter, appends
        /// decoded entries to this same instance; an empty list writes no bytes.
        /// </summary>
        private readonly List<XpaFileInfo> _xpaFileInfoList = new List<XpaFileInfo>();
        private XpaFileListMagic _magic;
        private uint _maxNumberOfEntries;
        private IExtension extensionObject;

        public XpaFileList()
        {
        }

        [ProtoMember(1, IsRequired = true, Name = @"magic", DataFormat = DataFormat.TwosComplement)]
        public XpaFileListMagic magic
        {
            get { return _magic; }
            set { _magic = value; }
        }

        /// <summary>
        /// Stored as given; no code in this class caps xpaFileInfoList.Count at this value.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"maxNumberOfEntries", DataFormat = DataFormat.TwosComplement)]
        public uint maxNumberOfEntries
        {
            get { return _maxNumberOfEntries; }
            set { _maxNumberOfEntries = value; }
        }

        /// <summary>
        /// This field has no IsRequired, so a list with zero entries is valid on the wire.
        /// </summary>
        [ProtoMember(3, Name = @"xpaFileInfoList", DataFormat = DataFormat.Default)]
        public List<XpaFileInfo> xpaFileInfoList
        {
            get { return _xpaFileInfoList; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
