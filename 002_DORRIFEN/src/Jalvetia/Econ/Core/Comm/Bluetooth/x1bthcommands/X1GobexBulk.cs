/*
 * Protobuf-net message for a bulk exchange of parameter values. guidlist and simple_vals are
 * repeated fixed 32-bit fields, error_code is an optional varint and MonitorBulk is an optional
 * bool. The lists are created once and have no setters, so callers and the deserializer fill them
 * in place with Add. The optional fields follow the nullable-with-Specified pattern, so unset
 * fields are left out of the output.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands
{
  [global::ProtoBuf.ProtoContract(Name=@"X1GobexBulk")]
    public  class X1GobexBulk : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The sync worker pairs guidlist and simple_vals by index, so the value for guidlist[n] is
        /// simple_vals[n].
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _guidlist = new global::System.Collections.Generic.List<uint>();
        /// <summary>
        /// IsPacked is not set, so each element is written as its own tagged fixed32 field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"guidlist", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<uint> guidlist
        {
            get { return _guidlist; }
        }

        private readonly global::System.Collections.Generic.List<uint> _simple_vals = new global::System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(2, Name=@"simple_vals", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<uint> simple_vals
        {
            get { return _simple_vals; }
        }

        private uint? _error_code;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"error_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint error_code
        {
            get { return _error_code ?? default(uint); }
            set { _error_code = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool error_codeSpecified
        {
            get { return _error_code != null; }
            set { if (value == (_error_code == null)) _error_code = value ? error_code : (uint?)null; }
        }
        private bool ShouldSerializeerror_code() { return error_codeSpecified; }
        private void Reseterror_code() { error_codeSpecified = false; }

        private bool? _MonitorBulk;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"MonitorBulk", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool MonitorBulk
        {
            get { return _MonitorBulk ?? default(bool); }
            set { _MonitorBulk = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool MonitorBulkSpecified
        {
            get { return _MonitorBulk != null; }
            // As with error_code, setting true on an unset flag stores false, and setting false
            // clears it.
            set { if (value == (_MonitorBulk == null)) _MonitorBulk = value ? MonitorBulk : (bool?)null; }
        }
        private bool ShouldSerializeMonitorBulk() { return MonitorBulkSpecified; }
        private void ResetMonitorBulk() { MonitorBulkSpecified = false; }

      private global::ProtoBuf.IExtension extensionObject;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
