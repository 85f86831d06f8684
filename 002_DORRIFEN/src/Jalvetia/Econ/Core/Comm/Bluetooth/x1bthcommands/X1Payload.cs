#pragma warning disable CS1591

namespace Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands {
    using ProtoBuf;

    /// <summary>
    /// The contract Name sets the message name used in the protobuf schema, independent of the C#
    /// class name.
    /// </summary>
    [ProtoBuf.ProtoContractAttribute(Name="X1FileTrans")]
    public class X1FileTrans : ProtoBuf.IExtensible {

        /// <summary>
        /// The one required field is held as a plain uint, so it always has a value and is always
        /// written.
        /// </summary>
        private uint _ftcmd_guid;

        /// <summary>
        /// A null value here means "absent on the wire", which is different from an explicit 0.
        /// </summary>
        private uint? _ftarg_guid;

        private string _filepath;

        private uint? _size;

        private uint? _handle;

        private uint? _status_code;

        private uint? _error_code;

        /// <summary>
        /// A null array means the field is absent; there is no separate nullable wrapper for bytes.
        /// </summary>
        private byte[] _sector_data;

        /// <summary>
        /// Holds extension data for protobuf-net, for example unknown fields read from a message so
        /// they can be written out again.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// File-transfer command and open-mode ids of the Bluetooth link (the same numbers as
        /// EFiletransferCommand; open mode 1 reads).
        /// </summary>
        public enum E_x1file_trans : uint
        {
            FT_OPEN_READ = 1,
            FT_READ = 2
        }

        public X1FileTrans() {
        }

        /// <summary>
        /// FixedSize encodes this field as a fixed 32-bit value, always 4 bytes; a command of 1
        /// takes 4 bytes here, where a varint would take 1.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1, IsRequired=true, Name="ftcmd_guid", DataFormat=ProtoBuf.DataFormat.FixedSize)]
        public uint ftcmd_guid {
            get {
                return this._ftcmd_guid;
            }
            set {
                this._ftcmd_guid = value;
            }
        }

        [ProtoBuf.ProtoMemberAttribute(2, IsRequired=false, Name="ftarg_guid", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public uint ftarg_guid {
            get {
                // An unset value reads as 0, so callers must use ftarg_guidSpecified to tell
                // absent from an explicit 0.
                return this._ftarg_guid ?? 0;
            }
            set {
                // Assigning any value, including 0, makes the field present.
                this._ftarg_guid = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ftarg_guidSpecified {
            get {
                return (this._ftarg_guid != null);
            }
            set {
                // The setter acts only when the requested state differs from the current one. For
                // example, if _ftarg_guid is null, setting true stores the getter's default 0 and
                // marks the field present; setting false on a present field clears it to null.
                if (value == (this._ftarg_guid == null)) {
                    this._ftarg_guid = value ? this.ftarg_guid : ((uint?)(null));
                }
            }
        }

        /// <summary>
        /// protobuf-net calls this by name to decide whether field 2 is written.
        /// </summary>
        private bool ShouldSerializeftarg_guid() {
            return this.ftarg_guidSpecified;
        }

        private void Resetftarg_guid() {
            this.ftarg_guidSpecified = false;
        }

        /// <summary>
        /// Field 3 is length-delimited text; when unset, the getter returns an empty string, not
        /// null.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(3, IsRequired=false, Name="filepath", DataFormat=ProtoBuf.DataFormat.Default)]
        public string filepath {
            get {
                return this._filepath ?? "";
            }
            set {
                this._filepath = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool filepathSpecified {
            get {
                return (this._filepath != null);
            }
            set {
                if (value == (this._filepath == null)) {
                    // Setting true on an absent path stores "", so the field is then written as an
                    // empty string.
                    this._filepath = value ? this.filepath : null;
                }
            }
        }

        private bool ShouldSerializefilepath() {
            return this.filepathSpecified;
        }

        private void Resetfilepath() {
            this.filepathSpecified = false;
        }

        /// <summary>
        /// Fields 4 to 7 share the ftarg_guid pattern: varint encoding, 0 when unset, and presence
        /// tracked by the nullable backing field.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(4, IsRequired=false, Name="size", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public uint size {
            get {
                return this._size ?? 0;
            }
            set {
                this._size = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sizeSpecified {
            get {
                return (this._size != null);
            }
            set {
                if (value == (this._size == null)) {
                    this._size = value ? this.size : ((uint?)(null));
                }
            }
        }

        private bool ShouldSerializesize() {
            return this.sizeSpecified;
        }

        private void Resetsize() {
            this.sizeSpecified = false;
        }

        [ProtoBuf.ProtoMemberAttribute(5, IsRequired=false, Name="handle", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public uint handle {
            get {
                return this._handle ?? 0;
            }
            set {
                this._handle = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool handleSpecified {
            get {
                return (this._handle != null);
            }
            set {
                if (value == (this._handle == null)) {
                    this._handle = value ? this.handle : ((uint?)(null));
                }
            }
        }

        private bool ShouldSerializehandle() {
            return this.handleSpecified;
        }

        private void Resethandle() {
            this.handleSpecified = false;
        }

        [ProtoBuf.ProtoMemberAttribute(6, IsRequired=false, Name="status_code", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public uint status_code {
            get {
                return this._status_code ?? 0;
            }
            set {
                this._status_code = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool status_codeSpecified {
            get {
                return (this._status_code != null);
            }
            set {
                if (value == (this._status_code == null)) {
                    this._status_code = value ? this.status_code : ((uint?)(null));
                }
            }
        }

        private bool ShouldSerializestatus_code() {
            return this.status_codeSpecified;
        }

        private void Resetstatus_code() {
            this.status_codeSpecified = false;
        }

        [ProtoBuf.ProtoMemberAttribute(7, IsRequired=false, Name="error_code", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public uint error_code {
            get {
                return this._error_code ?? 0;
            }
            set {
                this._error_code = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool error_codeSpecified {
            get {
                return (this._error_code != null);
            }
            set {
                if (value == (this._error_code == null)) {
                    this._error_code = value ? this.error_code : ((uint?)(null));
                }
            }
        }

        private bool ShouldSerializeerror_code() {
            return this.error_codeSpecified;
        }

        private void Reseterror_code() {
            this.error_codeSpecified = false;
        }

        [ProtoBuf.ProtoMemberAttribute(8, IsRequired=false, Name="sector_data", DataFormat=ProtoBuf.DataFormat.Default)]
        public byte[] sector_data {
            get {
                // The getter returns the stored array or null; unlike the other fields there is no
                // non-null default, so readers must null-check.
                return this._sector_data ?? ((byte[])(null));
            }
            set {
                this._sector_data = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sector_dataSpecified {
            get {
                return (this._sector_data != null);
            }
            set {
                if (value == (this._sector_data == null)) {
                    // Setting true on an absent field assigns null again, so the field stays
                    // absent; only assigning a non-null array makes it present.
                    this._sector_data = value ? this.sector_data : ((byte[])(null));
                }
            }
        }

        private bool ShouldSerializesector_data() {
            return this.sector_dataSpecified;
        }

        private void Resetsector_data() {
            this.sector_dataSpecified = false;
        }

        /// <summary>
        /// Explicit interface implementation; protobuf-net creates the extension store on demand
        /// only when createIfMissing is true.
        /// </summary>
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Envelope message for the link; it carries one or more sub-message objects under field
    /// numbers 1 to 4.
    /// </summary>
    [ProtoBuf.ProtoContractAttribute(Name="X1Payload")]
    public class X1Payload : ProtoBuf.IExtensible {

        /// <summary>
        /// Nothing in this class limits how many of these four fields are set; each non-null one is
        /// serialized.
        /// </summary>
        private X1Gobex _gobex;

        private X1GobexBulk _gobexbulk;

        private X1GobexBin _gobexbin;

        private X1FileTrans _filetrans;

        private ProtoBuf.IExtension extensionObject;

        public X1Payload() {
        }

        /// <summary>
        /// DefaultValue(null) marks a null sub-message as the default, so it is left out of the
        /// serialized output.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1, IsRequired=false, Name="gobex", DataFormat=ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValueAttribute(null)]
        public X1Gobex gobex {
            get {
                return this._gobex;
            }
            set {
                this._gobex = value;
            }
        }

        [ProtoBuf.ProtoMemberAttribute(2, IsRequired=false, Name="gobexbulk", DataFormat=ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValueAttribute(null)]
        public X1GobexBulk gobexbulk {
            get {
                return this._gobexbulk;
            }
            set {
                this._gobexbulk = value;
            }
        }

        [ProtoBuf.ProtoMemberAttribute(3, IsRequired=false, Name="gobexbin", DataFormat=ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValueAttribute(null)]
        public X1GobexBin gobexbin {
            get {
                return this._gobexbin;
            }
            set {
                this._gobexbin = value;
            }
        }

        /// <summary>
        /// Field 4 embeds the X1FileTrans message described above.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(4, IsRequired=false, Name="filetrans", DataFormat=ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValueAttribute(null)]
        public X1FileTrans filetrans {
            get {
                return this._filetrans;
            }
            set {
                this._filetrans = value;
            }
        }

        /// <summary>
        /// Same extension-object handling as in X1FileTrans, with a separate store for each
        /// instance.
        /// </summary>
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}

#pragma warning restore CS1591
