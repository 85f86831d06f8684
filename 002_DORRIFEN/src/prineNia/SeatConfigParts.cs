// Seat configuration contract (protobuf-net 2.x), written as the other prineNia contracts: the
// messages a SeatConfig holds. Field numbers are our own sequential choice (no .proto is at hand).
namespace prineNia
{
    /// <summary>
    /// One actuator of the seat, known by its logical id; its cut-out current as a raw value or as a float.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Actuator")]
    public partial class Actuator : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Backing store for field 1. Null means the field was never set or was absent when the
        /// message was read. This is how an unset id is told apart from an explicit 0, which the
        /// public property would also report.
        /// </summary>
        private uint? _logicalActuatorId;
        /// <summary>
        /// The id is written as a varint (TwosComplement). The getter falls back to 0 when the
        /// backing value is null, so a reader must check logicalActuatorIdSpecified to know whether
        /// a 0 was actually sent. Any assignment, including 0, marks the field as present.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"logicalActuatorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint logicalActuatorId { get => _logicalActuatorId ?? default(uint); set => _logicalActuatorId = value; }
        /// <summary>
        /// XmlIgnore keeps this flag out of XML output. The XmlSerializer and protobuf-net both
        /// read the NameSpecified pattern as "this member is present".
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool logicalActuatorIdSpecified
        {
            get => _logicalActuatorId != null;
            // The setter acts only when the requested state differs from the current one. With the
            // field null, setting true stores the getter's fallback, so the field becomes a
            // present 0. With the field at 7, setting false nulls it. Setting true while it holds
            // 7 keeps the 7, and setting false while it is already null does nothing.
            set { if (value == (_logicalActuatorId == null)) _logicalActuatorId = value ? this.logicalActuatorId : (uint?)null; }
        }
        /// <summary>
        /// protobuf-net calls ShouldSerialize-prefixed methods to decide whether to write a member.
        /// An unset id is therefore left out of the output instead of being written as 0.
        /// </summary>
        private bool ShouldSerializelogicalActuatorId() { return logicalActuatorIdSpecified; }
        /// <summary>
        /// Follows the System.ComponentModel Reset naming pattern. It returns the member to unset
        /// by clearing the Specified flag, which nulls the backing field.
        /// </summary>
        private void ResetlogicalActuatorId() { logicalActuatorIdSpecified = false; }

        /// <summary>
        /// Field 2 holds the cut-out current as a raw unsigned integer. It is stored apart from
        /// field 3, so a message may carry either form, both or neither.
        /// </summary>
        private uint? _cutoutCurrent;
        /// <summary>
        /// Same present/absent handling as the id. 0 is the fallback when unset, and
        /// cutoutCurrentSpecified is the only way to tell that from a sent 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"cutoutCurrent", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint cutoutCurrent { get => _cutoutCurrent ?? default(uint); set => _cutoutCurrent = value; }
        /// <summary>
        /// Flag for field 2. It follows the same rules as logicalActuatorIdSpecified, so turning it
        /// on while unset makes the raw current a present 0.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool cutoutCurrentSpecified
        {
            get => _cutoutCurrent != null;
            set { if (value == (_cutoutCurrent == null)) _cutoutCurrent = value ? this.cutoutCurrent : (uint?)null; }
        }
        private bool ShouldSerializecutoutCurrent() { return cutoutCurrentSpecified; }
        private void ResetcutoutCurrent() { cutoutCurrentSpecified = false; }

        /// <summary>
        /// Float form of the cut-out current, in its own nullable slot, so its presence is tracked
        /// apart from the raw value in field 2.
        /// </summary>
        private float? _cutoutCurrentF32;
        /// <summary>
        /// FixedSize makes the float a 4-byte little-endian value on the wire (protobuf wire type
        /// 5). It always takes four bytes whatever its magnitude, and reads as 0f when unset.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"cutoutCurrentF32", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float cutoutCurrentF32 { get => _cutoutCurrentF32 ?? default(float); set => _cutoutCurrentF32 = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool cutoutCurrentF32Specified
        {
            get => _cutoutCurrentF32 != null;
            // Turning this flag on while unset stores 0f as a present value instead of leaving the
            // field absent.
            set { if (value == (_cutoutCurrentF32 == null)) _cutoutCurrentF32 = value ? this.cutoutCurrentF32 : (float?)null; }
        }
        /// <summary>
        /// Fields 2 and 3 are each written under their own ShouldSerialize check. Setting one does
        /// not clear the other, so both can go out together.
        /// </summary>
        private bool ShouldSerializecutoutCurrentF32() { return cutoutCurrentF32Specified; }
        private void ResetcutoutCurrentF32() { cutoutCurrentF32Specified = false; }

        /// <summary>
        /// Holds fields this contract does not declare. protobuf-net keeps them when reading and
        /// writes them back when writing, so extra data from a sender survives a round trip through
        /// this class.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// With createIfMissing false this can return null when no unknown fields were read. With
        /// true, the store is created lazily in the field above on first use.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A basic seat function that a combined function moves.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"BasicSeatFunctionReference")]
    public partial class BasicSeatFunctionReference : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Id of the basic function this entry points at. The entry carries only the id; resolving
        /// it to a function is left to the code that reads the list.
        /// </summary>
        private uint? _referencedFunctionId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"referencedFunctionId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint referencedFunctionId { get => _referencedFunctionId ?? default(uint); set => _referencedFunctionId = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool referencedFunctionIdSpecified
        {
            get => _referencedFunctionId != null;
            // Setting the flag true while unset makes the reference point at id 0 explicitly.
            set { if (value == (_referencedFunctionId == null)) _referencedFunctionId = value ? this.referencedFunctionId : (uint?)null; }
        }
        /// <summary>
        /// An entry whose id was never set is written as an empty message. It still adds one
        /// element to the list that holds it.
        /// </summary>
        private bool ShouldSerializereferencedFunctionId() { return referencedFunctionIdSpecified; }
        private void ResetreferencedFunctionId() { referencedFunctionIdSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A seat function that moves several basic functions together.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"CombinedSeatFunction")]
    public partial class CombinedSeatFunction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Nested message. It is not written when null, and it stays null after reading a message
        /// without field 1, so callers must check it before use.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"common")]
        public SeatFunctionCommon common { get; set; }

        /// <summary>
        /// Getter-only list created with the object, so it is never null. protobuf-net appends to
        /// it when reading, so deserializing into an existing instance adds to the entries already
        /// there. Wire order and duplicates are kept as read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"basicSeatFunctionReferences")]
        public global::System.Collections.Generic.List<BasicSeatFunctionReference> basicSeatFunctionReferences { get; } = new global::System.Collections.Generic.List<BasicSeatFunctionReference>();

        /// <summary>
        /// Unknown-field store, kept and re-emitted as in the other contracts here.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Condition: an actuator stands at a given position (end position number).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ActuatorPosition")]
    public partial class ActuatorPosition : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Which actuator the condition tests. Absent and 0 both read as 0 from the property; only
        /// actuatorIdSpecified separates them.
        /// </summary>
        private uint? _actuatorId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"actuatorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint actuatorId { get => _actuatorId ?? default(uint); set => _actuatorId = value; }
        /// <summary>
        /// Presence flag for the actuator id. A reader checks it before treating an id of 0 as
        /// real.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool actuatorIdSpecified
        {
            get => _actuatorId != null;
            set { if (value == (_actuatorId == null)) _actuatorId = value ? this.actuatorId : (uint?)null; }
        }
        private bool ShouldSerializeactuatorId() { return actuatorIdSpecified; }
        private void ResetactuatorId() { actuatorIdSpecified = false; }

        /// <summary>
        /// End position number the actuator must stand at. It is stored unsigned, so a negative
        /// position cannot be carried.
        /// </summary>
        private uint? _position;
        /// <summary>
        /// Varint encoding keeps small position numbers short: a value below 128 takes one byte
        /// after the tag.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"position", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint position { get => _position ?? default(uint); set => _position = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool positionSpecified
        {
            get => _position != null;
            set { if (value == (_position == null)) _position = value ? this.position : (uint?)null; }
        }
        private bool ShouldSerializeposition() { return positionSpecified; }
        private void Resetposition() { positionSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Condition: a logical end switch is in the given state.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Switch")]
    public partial class Switch : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Id of the logical end switch the condition looks at.
        /// </summary>
        private uint? _assignedlogicalEndSwitchId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"assignedlogicalEndSwitchId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedlogicalEndSwitchId { get => _assignedlogicalEndSwitchId ?? default(uint); set => _assignedlogicalEndSwitchId = value; }
        /// <summary>
        /// Presence flag for the switch id. Turning it on while unset stores a present 0.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool assignedlogicalEndSwitchIdSpecified
        {
            get => _assignedlogicalEndSwitchId != null;
            set { if (value == (_assignedlogicalEndSwitchId == null)) _assignedlogicalEndSwitchId = value ? this.assignedlogicalEndSwitchId : (uint?)null; }
        }
        private bool ShouldSerializeassignedlogicalEndSwitchId() { return assignedlogicalEndSwitchIdSpecified; }
        private void ResetassignedlogicalEndSwitchId() { assignedlogicalEndSwitchIdSpecified = false; }

        /// <summary>
        /// State the switch must be in, carried as a plain unsigned number. The message defines no
        /// set of allowed values, so any uint round-trips unchanged.
        /// </summary>
        private uint? _switchState;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"switchState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint switchState { get => _switchState ?? default(uint); set => _switchState = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool switchStateSpecified
        {
            get => _switchState != null;
            set { if (value == (_switchState == null)) _switchState = value ? this.switchState : (uint?)null; }
        }
        /// <summary>
        /// State 0 is written only when it was assigned or flagged present. An untouched state is
        /// left out.
        /// </summary>
        private bool ShouldSerializeswitchState() { return switchStateSpecified; }
        private void ResetswitchState() { switchStateSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Condition: the angle of an inclination sensor lies between two thresholds (degrees).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"InclinationSensorAngle")]
    public partial class InclinationSensorAngle : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Sensor whose angle the condition compares against the two bounds below.
        /// </summary>
        private uint? _assignedLogicalInclinationSensorId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"assignedLogicalInclinationSensorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedLogicalInclinationSensorId { get => _assignedLogicalInclinationSensorId ?? default(uint); set => _assignedLogicalInclinationSensorId = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool assignedLogicalInclinationSensorIdSpecified
        {
            get => _assignedLogicalInclinationSensorId != null;
            set { if (value == (_assignedLogicalInclinationSensorId == null)) _assignedLogicalInclinationSensorId = value ? this.assignedLogicalInclinationSensorId : (uint?)null; }
        }
        private bool ShouldSerializeassignedLogicalInclinationSensorId() { return assignedLogicalInclinationSensorIdSpecified; }
        private void ResetassignedLogicalInclinationSensorId() { assignedLogicalInclinationSensorIdSpecified = false; }

        /// <summary>
        /// Signed lower bound, so tilts below zero can be expressed. It reads as 0 when unset.
        /// </summary>
        private int? _lowerAngle;
        /// <summary>
        /// A signed int with TwosComplement uses the protobuf int32 encoding. A negative bound such
        /// as -5 is sign-extended and written as a 10-byte varint, while 5 takes one byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"lowerAngle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int lowerAngle { get => _lowerAngle ?? default(int); set => _lowerAngle = value; }
        /// <summary>
        /// Presence flag for the lower bound. A range with only an upper bound leaves this false.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool lowerAngleSpecified
        {
            get => _lowerAngle != null;
            set { if (value == (_lowerAngle == null)) _lowerAngle = value ? this.lowerAngle : (int?)null; }
        }
        private bool ShouldSerializelowerAngle() { return lowerAngleSpecified; }
        private void ResetlowerAngle() { lowerAngleSpecified = false; }

        /// <summary>
        /// Upper bound, in its own nullable field, so a message can carry one bound without the
        /// other. This class does not compare the two.
        /// </summary>
        private int? _upperAngle;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"upperAngle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int upperAngle { get => _upperAngle ?? default(int); set => _upperAngle = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool upperAngleSpecified
        {
            get => _upperAngle != null;
            set { if (value == (_upperAngle == null)) _upperAngle = value ? this.upperAngle : (int?)null; }
        }
        private bool ShouldSerializeupperAngle() { return upperAngleSpecified; }
        private void ResetupperAngle() { upperAngleSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Condition: the chair is (or is not) driving.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Driving")]
    public partial class Driving : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Driving state the condition expects, as a raw number. Presence is tracked, so an
        /// explicit 0 differs from an absent state.
        /// </summary>
        private uint? _drivingState;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"drivingState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint drivingState { get => _drivingState ?? default(uint); set => _drivingState = value; }
        /// <summary>
        /// Presence flag for the driving state. The property alone reports 0 in both cases.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool drivingStateSpecified
        {
            get => _drivingState != null;
            set { if (value == (_drivingState == null)) _drivingState = value ? this.drivingState : (uint?)null; }
        }
        /// <summary>
        /// When the state is unset the Driving message is written empty. The condition kind itself
        /// is still present on the wire.
        /// </summary>
        private bool ShouldSerializedrivingState() { return drivingStateSpecified; }
        private void ResetdrivingState() { drivingStateSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Condition: the angle of an inclination sensor cannot be trusted.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"UnreliableAngleSensing")]
    public partial class UnreliableAngleSensing : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The only member: the sensor whose angle is in question. It uses the same field number
        /// and encoding as in InclinationSensorAngle, but the two are separate message types.
        /// </summary>
        private uint? _assignedLogicalInclinationSensorId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"assignedLogicalInclinationSensorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedLogicalInclinationSensorId { get => _assignedLogicalInclinationSensorId ?? default(uint); set => _assignedLogicalInclinationSensorId = value; }
        /// <summary>
        /// Presence flag for the sensor id, with the same toggle rules as the other optional
        /// scalars.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool assignedLogicalInclinationSensorIdSpecified
        {
            get => _assignedLogicalInclinationSensorId != null;
            set { if (value == (_assignedLogicalInclinationSensorId == null)) _assignedLogicalInclinationSensorId = value ? this.assignedLogicalInclinationSensorId : (uint?)null; }
        }
        /// <summary>
        /// An unset id leaves this message empty on the wire. The enclosing Condition still records
        /// that this kind was chosen.
        /// </summary>
        private bool ShouldSerializeassignedLogicalInclinationSensorId() { return assignedLogicalInclinationSensorIdSpecified; }
        private void ResetassignedLogicalInclinationSensorId() { assignedLogicalInclinationSensorIdSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Condition: the angle of an actuator lies between two thresholds (degrees).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ActuatorAngle")]
    public partial class ActuatorAngle : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Which actuator the angle range applies to.
        /// </summary>
        private uint? _actuatorId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"actuatorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint actuatorId { get => _actuatorId ?? default(uint); set => _actuatorId = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool actuatorIdSpecified
        {
            get => _actuatorId != null;
            set { if (value == (_actuatorId == null)) _actuatorId = value ? this.actuatorId : (uint?)null; }
        }
        private bool ShouldSerializeactuatorId() { return actuatorIdSpecified; }
        private void ResetactuatorId() { actuatorIdSpecified = false; }

        /// <summary>
        /// Same signed range layout as InclinationSensorAngle: fields 2 and 3 as int,
        /// varint-encoded, with 10 bytes for any negative bound.
        /// </summary>
        private int? _lowerAngle;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"lowerAngle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int lowerAngle { get => _lowerAngle ?? default(int); set => _lowerAngle = value; }
        /// <summary>
        /// Presence flag for the lower bound. False means no lower limit was sent, not a limit of
        /// 0.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool lowerAngleSpecified
        {
            get => _lowerAngle != null;
            set { if (value == (_lowerAngle == null)) _lowerAngle = value ? this.lowerAngle : (int?)null; }
        }
        private bool ShouldSerializelowerAngle() { return lowerAngleSpecified; }
        private void ResetlowerAngle() { lowerAngleSpecified = false; }

        /// <summary>
        /// Upper bound of the actuator angle range. It is optional on its own, and this class does
        /// not check it against the lower bound.
        /// </summary>
        private int? _upperAngle;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"upperAngle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int upperAngle { get => _upperAngle ?? default(int); set => _upperAngle = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool upperAngleSpecified
        {
            get => _upperAngle != null;
            set { if (value == (_upperAngle == null)) _upperAngle = value ? this.upperAngle : (int?)null; }
        }
        private bool ShouldSerializeupperAngle() { return upperAngleSpecified; }
        private void ResetupperAngle() { upperAngleSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// One condition of a restriction; exactly one of its kinds is set.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Condition")]
    public partial class Condition : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Free-text name of the condition. A null string is not written, and reading a message
        /// without field 1 leaves it null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"Name")]
        public string Name { get; set; }

        /// <summary>
        /// Each condition kind is its own nullable member with its own field number, 2 to 7. The
        /// serializer writes every kind that is non-null; which one governs is decided by the code
        /// that reads a Condition.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"actuatorPosition")]
        public ActuatorPosition actuatorPosition { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"endSwitch")]
        public Switch endSwitch { get; set; }

        /// <summary>
        /// The member keeps this spelling as its protobuf field name. Only field number 4
        /// identifies it on the wire, so the name affects schema text, not the bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"tiltTreshold")]
        public InclinationSensorAngle tiltTreshold { get; set; }

        /// <summary>
        /// An empty Driving object still counts as set here. protobuf-net writes a non-null nested
        /// object as its tag and a zero length, even when all of its fields are absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"driving")]
        public Driving driving { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"unreliableAngleSensing")]
        public UnreliableAngleSensing unreliableAngleSensing { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"actuatorAngle")]
        public ActuatorAngle actuatorAngle { get; set; }

        /// <summary>
        /// Unknown-field store for the condition message.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Restriction of one actuator (the restriction value is an enumerator of the meta store).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ActuatorRestriction")]
    public partial class ActuatorRestriction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Actuator the restriction applies to.
        /// </summary>
        private uint? _actuatorId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"actuatorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint actuatorId { get => _actuatorId ?? default(uint); set => _actuatorId = value; }
        /// <summary>
        /// Presence flag for the actuator id. It separates a sent 0 from an absent id.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool actuatorIdSpecified
        {
            get => _actuatorId != null;
            set { if (value == (_actuatorId == null)) _actuatorId = value ? this.actuatorId : (uint?)null; }
        }
        private bool ShouldSerializeactuatorId() { return actuatorIdSpecified; }
        private void ResetactuatorId() { actuatorIdSpecified = false; }

        /// <summary>
        /// Restriction value as an unsigned number. Nothing here maps it to named values, so any
        /// uint is kept as read.
        /// </summary>
        private uint? _restriction;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"restriction", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint restriction { get => _restriction ?? default(uint); set => _restriction = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool restrictionSpecified
        {
            get => _restriction != null;
            set { if (value == (_restriction == null)) _restriction = value ? this.restriction : (uint?)null; }
        }
        /// <summary>
        /// Not written when unset. A reader then sees 0 from the property and must check
        /// restrictionSpecified.
        /// </summary>
        private bool ShouldSerializerestriction() { return restrictionSpecified; }
        private void Resetrestriction() { restrictionSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Restriction of driving: the drive speed limit.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"DriveRestriction")]
    public partial class DriveRestriction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Speed limit as an unsigned integer; no unit or range is stated here. Absent and 0 are
        /// told apart only by driveLimitSpecified.
        /// </summary>
        private uint? _driveLimit;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"driveLimit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint driveLimit { get => _driveLimit ?? default(uint); set => _driveLimit = value; }
        /// <summary>
        /// Presence flag for the limit. Turning it on while unset stores a present limit of 0.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool driveLimitSpecified
        {
            get => _driveLimit != null;
            set { if (value == (_driveLimit == null)) _driveLimit = value ? this.driveLimit : (uint?)null; }
        }
        private bool ShouldSerializedriveLimit() { return driveLimitSpecified; }
        private void ResetdriveLimit() { driveLimitSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Restriction of one seat function.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"SeatFunctionRestriction")]
    public partial class SeatFunctionRestriction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Seat function the restriction applies to.
        /// </summary>
        private uint? _functionId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"functionId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint functionId { get => _functionId ?? default(uint); set => _functionId = value; }
        /// <summary>
        /// Presence flag for the function id, with the same rules as every optional scalar in this
        /// file.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool functionIdSpecified
        {
            get => _functionId != null;
            set { if (value == (_functionId == null)) _functionId = value ? this.functionId : (uint?)null; }
        }
        private bool ShouldSerializefunctionId() { return functionIdSpecified; }
        private void ResetfunctionId() { functionIdSpecified = false; }

        /// <summary>
        /// Kind of restriction, kept as a raw number. Its presence is tracked apart from the
        /// function id.
        /// </summary>
        private uint? _restrictionType;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"restrictionType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint restrictionType { get => _restrictionType ?? default(uint); set => _restrictionType = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool restrictionTypeSpecified
        {
            get => _restrictionType != null;
            set { if (value == (_restrictionType == null)) _restrictionType = value ? this.restrictionType : (uint?)null; }
        }
        private bool ShouldSerializerestrictionType() { return restrictionTypeSpecified; }
        private void ResetrestrictionType() { restrictionTypeSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Restriction of memory seating (only its presence is read).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"MemorySeatingRestriction")]
    public partial class MemorySeatingRestriction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Declares no fields, so it carries meaning only by being non-null in a Restriction. Any
        /// fields a sender adds land in this store and are written back unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Restriction by polarity definition (only its presence is read).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"PolarityDefinitionRestriction")]
    public partial class PolarityDefinitionRestriction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// An empty marker like MemorySeatingRestriction. When set it is serialized as its field
        /// tag and a zero length.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A restriction and the conditions under which it applies; one of its kinds is set.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Restriction")]
    public partial class Restriction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Non-nullable with no Specified flag. protobuf-net skips a member equal to its default,
        /// so RestrictionId 0 is never written and a reader cannot tell 0 from absent; any non-zero
        /// id is written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"RestrictionId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint RestrictionId { get; set; }

        /// <summary>
        /// Getter-only list of conditions, never null. Reading appends, so reusing an instance
        /// piles up conditions from each read. An empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"conditions")]
        public global::System.Collections.Generic.List<Condition> conditions { get; } = new global::System.Collections.Generic.List<Condition>();

        /// <summary>
        /// The five restriction kinds (fields 3 to 7) are independent nullable members. Every
        /// non-null one is written, and the code reading a Restriction decides which counts.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"actuatorRestriction")]
        public ActuatorRestriction actuatorRestriction { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"driveRestriction")]
        public DriveRestriction driveRestriction { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"seatRestriction")]
        public SeatFunctionRestriction seatRestriction { get; set; }

        /// <summary>
        /// For the two marker kinds, only null versus non-null carries information.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"memorySeatingRestriction")]
        public MemorySeatingRestriction memorySeatingRestriction { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"polarityDefinitionRestriction")]
        public PolarityDefinitionRestriction polarityDefinitionRestriction { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Which output (BBC id) of a module drives a logical actuator.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ActuatorBinding")]
    public partial class ActuatorBinding : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Unlike the optional scalars, this id has no presence tracking. 0 is never written, and
        /// an absent field leaves it 0 on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"logicalActuatorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint logicalActuatorId { get; set; }

        /// <summary>
        /// Module output number that drives the actuator. It is optional, so a binding may name the
        /// actuator without an output.
        /// </summary>
        private uint? _assignedBbcId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"assignedBbcId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedBbcId { get => _assignedBbcId ?? default(uint); set => _assignedBbcId = value; }
        /// <summary>
        /// Presence flag for the output number. False means no output was assigned, not output 0.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool assignedBbcIdSpecified
        {
            get => _assignedBbcId != null;
            set { if (value == (_assignedBbcId == null)) _assignedBbcId = value ? this.assignedBbcId : (uint?)null; }
        }
        private bool ShouldSerializeassignedBbcId() { return assignedBbcIdSpecified; }
        private void ResetassignedBbcId() { assignedBbcIdSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// How a module with an inclination sensor is mounted: the sensor it stands for and its tilt angle definition and direction.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Mounting")]
    public partial class Mounting : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// No presence tracking: a sensor id of 0 is left off the wire and reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"assignedLogicalInclinationSensorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedLogicalInclinationSensorId { get; set; }

        /// <summary>
        /// How the tilt angle is defined, as a raw number.
        /// </summary>
        private uint? _tiltAngleDefinition;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"tiltAngleDefinition", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint tiltAngleDefinition { get => _tiltAngleDefinition ?? default(uint); set => _tiltAngleDefinition = value; }
        /// <summary>
        /// Presence flag for the tilt definition. It is independent of the direction flag below.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool tiltAngleDefinitionSpecified
        {
            get => _tiltAngleDefinition != null;
            set { if (value == (_tiltAngleDefinition == null)) _tiltAngleDefinition = value ? this.tiltAngleDefinition : (uint?)null; }
        }
        private bool ShouldSerializetiltAngleDefinition() { return tiltAngleDefinitionSpecified; }
        private void ResettiltAngleDefinition() { tiltAngleDefinitionSpecified = false; }

        /// <summary>
        /// Tilt direction as a raw number, tracked separately from the definition, so either may be
        /// sent alone.
        /// </summary>
        private uint? _tiltAngleDirection;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"tiltAngleDirection", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint tiltAngleDirection { get => _tiltAngleDirection ?? default(uint); set => _tiltAngleDirection = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool tiltAngleDirectionSpecified
        {
            get => _tiltAngleDirection != null;
            set { if (value == (_tiltAngleDirection == null)) _tiltAngleDirection = value ? this.tiltAngleDirection : (uint?)null; }
        }
        private bool ShouldSerializetiltAngleDirection() { return tiltAngleDirectionSpecified; }
        private void ResettiltAngleDirection() { tiltAngleDirectionSpecified = false; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A module of the seat: its id and type, and the actuators, end switches and mounting bound to it.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Module")]
    public partial class Module : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Module id, optional with presence tracking, unlike assignedDeviceTypeId below.
        /// </summary>
        private uint? _moduleId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"moduleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint moduleId { get => _moduleId ?? default(uint); set => _moduleId = value; }
        /// <summary>
        /// Presence flag for the module id. A module read without field 1 reports id 0 with this
        /// flag false.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool moduleIdSpecified
        {
            get => _moduleId != null;
            set { if (value == (_moduleId == null)) _moduleId = value ? this.moduleId : (uint?)null; }
        }
        private bool ShouldSerializemoduleId() { return moduleIdSpecified; }
        private void ResetmoduleId() { moduleIdSpecified = false; }

        /// <summary>
        /// Module type id, optional.
        /// </summary>
        private uint? _assignedModuleTypeId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"assignedModuleTypeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedModuleTypeId { get => _assignedModuleTypeId ?? default(uint); set => _assignedModuleTypeId = value; }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool assignedModuleTypeIdSpecified
        {
            get => _assignedModuleTypeId != null;
            set { if (value == (_assignedModuleTypeId == null)) _assignedModuleTypeId = value ? this.assignedModuleTypeId : (uint?)null; }
        }
        private bool ShouldSerializeassignedModuleTypeId() { return assignedModuleTypeIdSpecified; }
        private void ResetassignedModuleTypeId() { assignedModuleTypeIdSpecified = false; }

        /// <summary>
        /// Plain auto-property with an implicit zero default. A device type of 0 is never written,
        /// and an absent field leaves it 0 on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"assignedDeviceTypeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint assignedDeviceTypeId { get; set; }

        /// <summary>
        /// Getter-only lists, never null, appended to on read. Entries keep their wire order, and
        /// duplicates are not removed.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"actuatorBindings")]
        public global::System.Collections.Generic.List<ActuatorBinding> actuatorBindings { get; } = new global::System.Collections.Generic.List<ActuatorBinding>();

        [global::ProtoBuf.ProtoMember(5, Name = @"endSwitchBindings")]
        public global::System.Collections.Generic.List<EndswitchBinding> endSwitchBindings { get; } = new global::System.Collections.Generic.List<EndswitchBinding>();

        /// <summary>
        /// Optional nested mounting. It is null when the module has none, so callers check before
        /// use.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"mounting")]
        public Mounting mounting { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A hardware mapping: the modules the seat needs.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"HardwareAssignment")]
    public partial class HardwareAssignment : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Modules in wire order. An empty list writes nothing for field 1 and reads back empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"requiredModules")]
        public global::System.Collections.Generic.List<Module> requiredModules { get; } = new global::System.Collections.Generic.List<Module>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// The module list of the older (legacy) mapping format.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ModuleConfig")]
    public partial class ModuleConfig : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Plain uint with an implicit zero default, so mapping type 0 is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"mappingType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint mappingType { get; set; }

        /// <summary>
        /// Uses the same Module message as HardwareAssignment. Both layouts share one module
        /// schema, so a change to Module affects both.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"modules")]
        public global::System.Collections.Generic.List<Module> modules { get; } = new global::System.Collections.Generic.List<Module>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A text in one language (language code as the texts file names it).
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"LanguageText")]
    public partial class LanguageText : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Language code string. Null is not written and reads back null, and the class puts no
        /// format on it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"LanguageCode")]
        public string LanguageCode { get; set; }

        /// <summary>
        /// Text for that language. It is null when field 2 was absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"Text")]
        public string Text { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A named group of seat presets.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"SeatPresetGroup")]
    public partial class SeatPresetGroup : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Group name as a list of per-language texts. Duplicate language codes are kept as given;
        /// the list does not check them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"Name")]
        public global::System.Collections.Generic.List<LanguageText> Name { get; } = new global::System.Collections.Generic.List<LanguageText>();

        /// <summary>
        /// Preset ids as a repeated uint without IsPacked, so each id is written with its own tag.
        /// Order and duplicates are kept.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"PresetsIdReferences", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<uint> PresetsIdReferences { get; } = new global::System.Collections.Generic.List<uint>();

        /// <summary>
        /// Unknown-field store for the preset group.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
