namespace Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands
{
    using ProtoBuf;
    using System.Xml.Serialization;

    /// <summary>
    /// X1 Gobex message, Binary type, used for sending data between X1s (or between an X1 and another device)
    /// </summary>
    [ProtoContract(Name = @"X1GobexBin")]
    public class X1GobexBin : IExtensible
    {
        /// <summary>
        /// Receiving host's GUID (so receiving party knows what the payload should be interpreted as)
        /// </summary>
        private uint _guid;

        /// <summary>
        /// Payload data, normally contains a single serialized Gobex message (also protobuf encoded)
        /// </summary>
        private byte[] _data;

        /// <summary>
        /// Error code set in X1GobexErr message or by remote partner. 
        /// Equal to 0 if no error.
        /// </summary>
        private uint? _error_code;

        /// <summary>
        /// Default constructor
        /// </summary>
        public X1GobexBin() { }

        /// <summary>
        /// Receiving host's GUID (so receiving party knows what the payload should be interpreted as)
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"guid", DataFormat = DataFormat.FixedSize)]
        public uint guid
        {
            // Always written, even when 0, as a fixed four-byte value.
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// Payload data, normally contains a single serialized Gobex message (also protobuf encoded)
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"data", DataFormat = DataFormat.Default)]
        public byte[] data
        {
            // Returns null when no payload was set or received, so read dataSpecified before using
            // the bytes.
            get { return _data ?? (_data = null); }
            set { _data = value;  }
        }
        /// <summary>
        /// Returns true if data (field 2) has a value.
        /// </summary>
        [XmlIgnore]
        public bool dataSpecified { get { return _data != null; } set { if (value == (_data == null)) _data = value ? this.data : (byte[])null; } }
        /// <summary>
        /// protobuf-net finds ShouldSerialize and Reset methods by name, so field 2 is written only
        /// while the payload is non-null.
        /// </summary>
        private bool ShouldSerializedata() { return dataSpecified; }
        private void Resetdata() { dataSpecified = false; }

        /// <summary>
        /// Error code set in X1GobexErr message or by remote partner. 
        /// Equal to 0 if no error.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"error_code", DataFormat = DataFormat.TwosComplement)]
        public uint error_code
        {
            // An unset code reads as 0, the same as "no error"; only error_codeSpecified tells the
            // two apart. Assigning any value, including 0, marks it as set.
            get { return _error_code ?? default(uint); }
            set { _error_code = value; }
        }
        /// <summary>
        /// Returns true if error_code (field 3) has a value (see error_code).
        /// See <see cref="error_code"/> for more information.
        /// </summary>
        [XmlIgnore]
        public bool error_codeSpecified { get { return _error_code != null; } set { if (value == (_error_code == null)) _error_code = value ? this.error_code : (uint?)null; } }
        /// <summary>
        /// Field 3 is written only after a value was assigned, even when that value is 0.
        /// </summary>
        private bool ShouldSerializeerror_code() { return error_codeSpecified; }
        private void Reseterror_code() { error_codeSpecified = false; }

        /// <summary>
        /// Holds fields this contract does not define, so they survive reserializing.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
