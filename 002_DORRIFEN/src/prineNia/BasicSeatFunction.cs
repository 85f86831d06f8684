/*
 * Defines two protobuf-net messages: SeatFunctionCommon, and BasicSeatFunction, which embeds it as
 * field 1 and adds an actuator id, an inversion flag, acceleration, deceleration and a speed
 * limit. Each optional scalar lives in a nullable backing field. Its public property reads the
 * type's default when the field is absent, and a paired Specified property reports or changes
 * presence. The private ShouldSerialize and Reset methods are matched by name by the serializer,
 * so only present fields are written. XmlIgnore keeps the Specified flags out of XmlSerializer
 * output.
 */
namespace prineNia
{
  /// <summary>
  /// Settings every seat function carries: its function id, the user's name for it, timeout and display flags.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"SeatFunctionCommon")]
  public partial class SeatFunctionCommon : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Null means the field is absent from the message; the nullable type is what lets presence be
    /// told apart from a value of 0.
    /// </summary>
    private uint? _functionId;
    /// <summary>
    /// Field number 1 is this member's identity on the wire. Changing it, or any of the numbers
    /// below, makes stored or sent messages read into the wrong member.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"functionId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint functionId
    {
      // Reads 0 when the field is absent, so only functionIdSpecified tells an unset id from an
      // explicit 0.
      get { return _functionId ?? default(uint); }
      set { _functionId = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool functionIdSpecified
    {
      get { return _functionId != null; }
      // Acts only when the request differs from the current presence. True on an absent field
      // stores its read value 0 and marks it present. False on a present field nulls it. Any other
      // combination leaves the field as it is.
      set { if (value == (_functionId == null)) _functionId = value ? this.functionId : (uint?)null; }
    }
    /// <summary>
    /// Found by the serializer through its name pattern even though it is private; returning false
    /// keeps the field off the wire.
    /// </summary>
    private bool ShouldSerializefunctionId() { return functionIdSpecified; }
    /// <summary>
    /// Clearing presence drops the stored value, so the getter reads 0 again.
    /// </summary>
    private void ResetfunctionId() { functionIdSpecified = false; }

    private string _userText;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string userText
    {
      // An absent text reads as the empty string. Assigning null makes it absent again, while
      // assigning an empty string keeps it present.
      get { return _userText ?? ""; }
      set { _userText = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool userTextSpecified
    {
      get { return _userText != null; }
      // Setting true on an absent text stores an empty string and marks it present.
      set { if (value == (_userText == null)) _userText = value ? this.userText : (string)null; }
    }
    private bool ShouldSerializeuserText() { return userTextSpecified; }
    private void ResetuserText() { userTextSpecified = false; }

    private uint? _timeout;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"timeout", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint timeout
    {
      // Reads 0 when unset, the same as an explicit timeout of 0.
      get { return _timeout ?? default(uint); }
      set { _timeout = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool timeoutSpecified
    {
      get { return _timeout != null; }
      set { if (value == (_timeout == null)) _timeout = value ? this.timeout : (uint?)null; }
    }
    private bool ShouldSerializetimeout() { return timeoutSpecified; }
    private void Resettimeout() { timeoutSpecified = false; }

    /// <summary>
    /// The three flags below follow the same pattern with bool?: an absent flag reads false, and
    /// only its Specified property tells it apart from an explicit false.
    /// </summary>
    private bool? _hideInSeat;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hideInSeat")]
    public bool hideInSeat
    {
      get { return _hideInSeat ?? default(bool); }
      set { _hideInSeat = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool hideInSeatSpecified
    {
      get { return _hideInSeat != null; }
      set { if (value == (_hideInSeat == null)) _hideInSeat = value ? this.hideInSeat : (bool?)null; }
    }
    private bool ShouldSerializehideInSeat() { return hideInSeatSpecified; }
    private void ResethideInSeat() { hideInSeatSpecified = false; }

    private bool? _showInAux;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"showInAux")]
    public bool showInAux
    {
      get { return _showInAux ?? default(bool); }
      set { _showInAux = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool showInAuxSpecified
    {
      get { return _showInAux != null; }
      set { if (value == (_showInAux == null)) _showInAux = value ? this.showInAux : (bool?)null; }
    }
    private bool ShouldSerializeshowInAux() { return showInAuxSpecified; }
    private void ResetshowInAux() { showInAuxSpecified = false; }

    private bool? _latched;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"latched")]
    public bool latched
    {
      get { return _latched ?? default(bool); }
      set { _latched = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool latchedSpecified
    {
      get { return _latched != null; }
      set { if (value == (_latched == null)) _latched = value ? this.latched : (bool?)null; }
    }
    private bool ShouldSerializelatched() { return latchedSpecified; }
    private void Resetlatched() { latchedSpecified = false; }

    /// <summary>
    /// Keeps unknown fields read from the wire so they are written back out; it is created only on
    /// demand through GetExtensionObject.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One basic seat function: drives one actuator, with its ramps and speed limit.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"BasicSeatFunction")]
  public partial class BasicSeatFunction : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The embedded common settings have no Specified pair: null itself means absent, and nothing
    /// is written for field 1 while it is null.
    /// </summary>
    private SeatFunctionCommon _common = null;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public SeatFunctionCommon common
    {
      // Returns null on a message read without field 1, so callers reach common.functionId or
      // common.userText only after a null check.
      get { return _common; }
      set { _common = value; }
    }

    private uint? _referencedActuatorId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"referencedActuatorId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint referencedActuatorId
    {
      // Reads 0 when unset, so an actuator id of 0 and a missing one look alike unless
      // referencedActuatorIdSpecified is checked.
      get { return _referencedActuatorId ?? default(uint); }
      set { _referencedActuatorId = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool referencedActuatorIdSpecified
    {
      get { return _referencedActuatorId != null; }
      set { if (value == (_referencedActuatorId == null)) _referencedActuatorId = value ? this.referencedActuatorId : (uint?)null; }
    }
    private bool ShouldSerializereferencedActuatorId() { return referencedActuatorIdSpecified; }
    private void ResetreferencedActuatorId() { referencedActuatorIdSpecified = false; }

    private bool? _inverted;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"inverted")]
    public bool inverted
    {
      // An absent flag reads false; invertedSpecified tells that apart from an explicit false.
      get { return _inverted ?? default(bool); }
      set { _inverted = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool invertedSpecified
    {
      get { return _inverted != null; }
      set { if (value == (_inverted == null)) _inverted = value ? this.inverted : (bool?)null; }
    }
    private bool ShouldSerializeinverted() { return invertedSpecified; }
    private void Resetinverted() { invertedSpecified = false; }

    /// <summary>
    /// Acceleration, deceleration and maxSpeed are unsigned and read 0 when unset; each is written
    /// only while its Specified property is true.
    /// </summary>
    private uint? _acceleration;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"acceleration", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint acceleration
    {
      get { return _acceleration ?? default(uint); }
      set { _acceleration = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool accelerationSpecified
    {
      get { return _acceleration != null; }
      set { if (value == (_acceleration == null)) _acceleration = value ? this.acceleration : (uint?)null; }
    }
    private bool ShouldSerializeacceleration() { return accelerationSpecified; }
    private void Resetacceleration() { accelerationSpecified = false; }

    private uint? _deceleration;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"deceleration", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint deceleration
    {
      get { return _deceleration ?? default(uint); }
      set { _deceleration = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool decelerationSpecified
    {
      get { return _deceleration != null; }
      set { if (value == (_deceleration == null)) _deceleration = value ? this.deceleration : (uint?)null; }
    }
    private bool ShouldSerializedeceleration() { return decelerationSpecified; }
    private void Resetdeceleration() { decelerationSpecified = false; }

    private uint? _maxSpeed;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"maxSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint maxSpeed
    {
      get { return _maxSpeed ?? default(uint); }
      set { _maxSpeed = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool maxSpeedSpecified
    {
      get { return _maxSpeed != null; }
      set { if (value == (_maxSpeed == null)) _maxSpeed = value ? this.maxSpeed : (uint?)null; }
    }
    private bool ShouldSerializemaxSpeed() { return maxSpeedSpecified; }
    private void ResetmaxSpeed() { maxSpeedSpecified = false; }

    /// <summary>
    /// Same unknown-field store as in SeatFunctionCommon, kept per instance.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
