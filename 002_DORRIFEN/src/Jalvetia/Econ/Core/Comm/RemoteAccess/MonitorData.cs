/*
 * Defines the protobuf-net contracts for monitor values, bulk lists of them, and remote session
 * settings. Each optional field keeps a nullable backing field, so its getter returns the type's
 * default when the field is unset, while the matching Specified property reports and controls
 * whether it is present. The ShouldSerialize and Reset methods follow the .NET naming pattern and
 * delegate to those Specified properties. Each contract keeps an extension object in which
 * protobuf-net holds fields this type does not declare.
 */
using Jalvetia.Econ.Core.DataModel;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess {
    #region MonitorData
    /// <summary>
    /// One monitored value, addressed by Guid, with optional raw data, data size and a success
    /// flag.
    /// </summary>
    [ProtoContract(Name = @"MonitorData")]
    public class MonitorData : ProtoBuf.IExtensible
    {
        private uint _Guid;
        private byte[] _Data;
        private int? _DataSize;
        private bool? _Ok;

        /// <summary>
        /// FixedSize writes the Guid as a 4-byte fixed32 instead of a varint.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"Guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public uint Guid
        {
            get { return _Guid; }
            set { _Guid = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = @"Data", DataFormat = ProtoBuf.DataFormat.Default)]
        public byte[] Data
        {
            // Unset reads as null, unlike the other optional fields, which read as their type's
            // default.
            get { return _Data ?? null; }
            set { _Data = value; }
        }

        [XmlIgnore()]
        public bool DataSpecified
        {
            get { return _Data != default(byte[]); }
            set
            {
                // this is a little bit obscure; the caller has indicated whether or not the value should
                // be serialized; if they have indicated "true", we'll deserialize a *usable* value (even
                // if they didn't say anything); otherwise (they've said "false"), we'll deserialize a
                // null value.
                if (value == (_Data == default(byte[])))
                {
                    // Setting true while Data is null leaves it null, because this.Data returns
                    // null. Setting false clears Data.
                    _Data = value ? this.Data : default(byte[]);
                }
            }
        }

        private bool ShouldSerializeData() { return DataSpecified; }
        private void ResetData() { DataSpecified = false; }

        /// <summary>
        /// ZigZag keeps small negative values short on the wire: 0 encodes as 0, -1 as 1, 1 as 2.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"DataSize", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        public int DataSize
        {
            // An unset size reads as 0; use DataSizeSpecified to tell a missing size from a real
            // 0.
            get { return _DataSize ?? default(int); }
            set { _DataSize = value; }
        }

        [XmlIgnore()]
        public bool DataSizeSpecified
        {
            get { return _DataSize != null; }
            set
            {
                // Acts only when the request differs from the current state: true on an unset
                // field stores the current getter value (0), and false stores null. For example,
                // setting DataSizeSpecified to true on a new object makes DataSize an explicit 0.
                if (value == (_DataSize == null))
                {
                    _DataSize = value ? DataSize : (int?)null;
                }
            }
        }

        private bool ShouldSerializeDataSize() { return DataSizeSpecified; }
        private void ResetDataSize() { DataSizeSpecified = false; }

        [ProtoMember(4, IsRequired = false, Name = @"Ok", DataFormat = ProtoBuf.DataFormat.Default)]
        public bool Ok
        {
            // An unset flag reads as false; OkSpecified tells it apart from an explicit false.
            get { return _Ok ?? default(bool); }
            set { _Ok = value; }
        }

        [XmlIgnore()]
        public bool OkSpecified
        {
            get { return _Ok != null; }
            set
            {
                if (value == (_Ok == null))
                {
                    _Ok = value ? Ok : (bool?)null;
                }
            }
        }

        private bool ShouldSerializeOk() { return OkSpecified; }
        private void ResetOk() { OkSpecified = false; }
        private ProtoBuf.IExtension extensionObject;

        IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    #endregion

    /// <summary>
    /// Carries many MonitorData entries as repeated field 1, with an optional overall Ok flag.
    /// </summary>
    [ProtoContract(Name = @"MonitorDataBulk")]
    public class MonitorDataBulk : ProtoBuf.IExtensible
    {
        private bool? _Ok;

        [ProtoMember(1, Name = @"MonitorData", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<MonitorData> MonitorData { get; } = new List<MonitorData>();

        [ProtoMember(2, IsRequired = false, Name = @"Ok", DataFormat = ProtoBuf.DataFormat.Default)]
        public bool Ok
        {
            get { return _Ok ?? default(bool); }
            set { _Ok = value; }
        }

        [XmlIgnore()]
        public bool OkSpecified
        {
            get { return _Ok != null; }
            set
            {
                if (value == (_Ok == null))
                {
                    _Ok = value ? Ok : (bool?)null;
                }
            }
        }

        private bool ShouldSerializeOk() { return OkSpecified; }
        private void ResetOk() { OkSpecified = false; }
        private ProtoBuf.IExtension extensionObject;

        IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Session settings exchanged between the parties: protocol version, file chunk size and
    /// language.
    /// </summary>
    [ProtoContract(Name = @"RemoteSettings")]
    public class RemoteSettings : ProtoBuf.IExtensible {
        private int? _ProtocolVersion;

        [ProtoMember(1, IsRequired = false, Name = @"ProtocolVersion", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        public int ProtocolVersion {
            // Reads as 0 when the other side sent no version.
            get { return _ProtocolVersion ?? default(int); }
            set { _ProtocolVersion = value; }
        }

        [XmlIgnore()]
        public bool ProtocolVersionSpecified {
            get { return _ProtocolVersion != null; }
            set {
                if (value == (_ProtocolVersion == null)) {
                    _ProtocolVersion = value ? ProtocolVersion : (int?)null;
                }
            }
        }

        private bool ShouldSerializeProtocolVersion() { return ProtocolVersionSpecified; }
        private void ResetProtocolVersion() { ProtocolVersionSpecified = false; }

        private int? _FileChunkSize;

        [ProtoMember(2, IsRequired = false, Name = @"FileChunkSize", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        public int FileChunkSize {
            // Reads as 0 when unset; ZigZag, as with DataSize, keeps negative values short.
            get { return _FileChunkSize ?? default(int); }
            set { _FileChunkSize = value; }
        }

        [XmlIgnore()]
        public bool FileChunkSizeSpecified {
            get { return _FileChunkSize != null; }
            set {
                if (value == (_FileChunkSize == null)) {
                    _FileChunkSize = value ? FileChunkSize : (int?)null;
                }
            }
        }

        private bool ShouldSerializeFileChunkSize() { return FileChunkSizeSpecified; }
        private void ResetFileChunkSize() { FileChunkSizeSpecified = false; }

        /// <summary>
        /// The language the remote party's program runs in (an ELanguage value); zero when not sent.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"Language")]
        public uint Language { get; set; }

        private ProtoBuf.IExtension extensionObject;

        IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
