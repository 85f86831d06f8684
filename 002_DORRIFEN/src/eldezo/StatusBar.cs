/*
 * Models a status bar message for protobuf-net, holding enum states for lock, AccuTrac and learn
 * mode, title texts, two ValueFloat readings, several flags and a Bluetooth icon type.
 * Reference-typed members are optional simply by being null. Enum and bool members instead use a
 * nullable backing field paired with a Specified property and ShouldSerialize/Reset methods. That
 * way a value never set is skipped on the wire, while an explicitly assigned default is still
 * sent. Fields matching no tag are held in extensionObject.
 */
using jalvetia_ex1_common_datatypes;
using ProtoBuf;
using System.ComponentModel;
using System.Xml.Serialization;

namespace eldezo
{
  [ProtoContract(Name = @"StatusBar")]
  public class StatusBar : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Each nullable field starts as null, meaning "not set". Until a value is assigned, its public
    /// property reads the enum's zero member or false.
    /// </summary>
    private StatusBar.LockState? _lockState = null;
    private StatusBar.AccuTracState? _accuTracState = null;
    private StatusBar.LearnMode? _learnMode = null;
    private Text _title;
    private TextAsString _userTitle;
    private ValueFloat _batteryState;
    private ValueFloat _seatLatchTimer;
    private bool? _irLearningMode = null;
    private StatusBar.Background? _background = null;
    private bool? _forceRedraw = null;
    private bool? _seatLatchEnable = null;
    private bool? _bluetoothIcon = null;
    private StatusBar.BluetoothIconType? _bluetoothIconType = null;

    /// <summary>
    /// TwosComplement writes the enum's integer as a plain varint. Every value in these enums lies
    /// between 0 and 4, so each fits in one byte.
    /// </summary>
    [ProtoMember(1, IsRequired = false, Name = @"lockState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public StatusBar.LockState lockState
    {
      get { return _lockState ?? StatusBar.LockState.LockState_None; }
      set { _lockState = value; }
    }
    [XmlIgnore]
    public bool lockStateSpecified
    {
      get { return _lockState != null; }
      // Changes the backing field only when the flag actually flips. Example: on a fresh instance,
      // setting lockStateSpecified = true stores LockState_None (the getter's fallback), and the
      // field is then sent as 0. Setting it back to false resets the field to null, so nothing is
      // sent.
      set { if (value == (_lockState == null)) _lockState = value ? this.lockState : (StatusBar.LockState?)null; }
    }
    /// <summary>
    /// protobuf-net finds these two members by naming convention, so they must keep the property's
    /// exact name to take effect.
    /// </summary>
    private bool ShouldSerializelockState() { return lockStateSpecified; }
    private void ResetlockState() { lockStateSpecified = false; }

    [ProtoMember(2, IsRequired = false, Name = @"accuTracState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public StatusBar.AccuTracState accuTracState
    {
      get { return _accuTracState ?? StatusBar.AccuTracState.AccuTracState_None; }
      set { _accuTracState = value; }
    }
    [XmlIgnore]
    public bool accuTracStateSpecified
    {
      get { return _accuTracState != null; }
      set { if (value == (_accuTracState == null)) _accuTracState = value ? this.accuTracState : (StatusBar.AccuTracState?)null; }
    }
    private bool ShouldSerializeaccuTracState() { return accuTracStateSpecified; }
    private void ResetaccuTracState() { accuTracStateSpecified = false; }

    /// <summary>
    /// Tags do not follow declaration order: learnMode uses 12, userTitle 11 and bluetoothIconType
    /// 13. Keep every number fixed when moving or adding members.
    /// </summary>
    [ProtoMember(12, IsRequired = false, Name = @"learnMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public StatusBar.LearnMode learnMode
    {
      get { return _learnMode ?? StatusBar.LearnMode.LearnMode_Disabled; }
      set { _learnMode = value; }
    }
    [XmlIgnore]
    public bool learnModeSpecified
    {
      get { return _learnMode != null; }
      set { if (value == (_learnMode == null)) _learnMode = value ? this.learnMode : (StatusBar.LearnMode?)null; }
    }
    private bool ShouldSerializelearnMode() { return learnModeSpecified; }
    private void ResetlearnMode() { learnModeSpecified = false; }

    /// <summary>
    /// Reference-typed members need no Specified pair. Null means absent, and DefaultValue(null)
    /// stops a null member from being written.
    /// </summary>
    [ProtoMember(3, IsRequired = false, Name = @"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public Text title
    {
      get { return _title; }
      set { _title = value; }
    }
    [ProtoMember(11, IsRequired = false, Name = @"userTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public TextAsString userTitle
    {
      get { return _userTitle; }
      set { _userTitle = value; }
    }
    [ProtoMember(4, IsRequired = false, Name = @"batteryState", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public ValueFloat batteryState
    {
      get { return _batteryState; }
      set { _batteryState = value; }
    }
    [ProtoMember(5, IsRequired = false, Name = @"seatLatchTimer", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue(null)]
    public ValueFloat seatLatchTimer
    {
      get { return _seatLatchTimer; }
      set { _seatLatchTimer = value; }
    }
    [ProtoMember(6, IsRequired = false, Name = @"irLearningMode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool irLearningMode
    {
      // An unset flag reads as false. It cannot be told apart from an explicit false unless
      // irLearningModeSpecified is checked.
      get { return _irLearningMode ?? default(bool); }
      set { _irLearningMode = value; }
    }
    [XmlIgnore]
    public bool irLearningModeSpecified
    {
      get { return _irLearningMode != null; }
      set { if (value == (_irLearningMode == null)) _irLearningMode = value ? this.irLearningMode : (bool?)null; }
    }
    private bool ShouldSerializeirLearningMode() { return irLearningModeSpecified; }
    private void ResetirLearningMode() { irLearningModeSpecified = false; }

    [ProtoMember(7, IsRequired = false, Name = @"background", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public StatusBar.Background background
    {
      get { return _background ?? StatusBar.Background.Background_Standard; }
      set { _background = value; }
    }
    [XmlIgnore]
    public bool backgroundSpecified
    {
      get { return _background != null; }
      set { if (value == (_background == null)) _background = value ? this.background : (StatusBar.Background?)null; }
    }
    private bool ShouldSerializebackground() { return backgroundSpecified; }
    private void Resetbackground() { backgroundSpecified = false; }

    /// <summary>
    /// Like the other bool flags, an explicit false is sent as 0 and an unset value is not sent at
    /// all.
    /// </summary>
    [ProtoMember(8, IsRequired = false, Name = @"forceRedraw", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool forceRedraw
    {
      get { return _forceRedraw ?? default(bool); }
      set { _forceRedraw = value; }
    }
    [XmlIgnore]
    public bool forceRedrawSpecified
    {
      get { return _forceRedraw != null; }
      set { if (value == (_forceRedraw == null)) _forceRedraw = value ? this.forceRedraw : (bool?)null; }
    }
    private bool ShouldSerializeforceRedraw() { return forceRedrawSpecified; }
    private void ResetforceRedraw() { forceRedrawSpecified = false; }

    [ProtoMember(9, IsRequired = false, Name = @"seatLatchEnable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool seatLatchEnable
    {
      get { return _seatLatchEnable ?? default(bool); }
      set { _seatLatchEnable = value; }
    }
    [XmlIgnore]
    public bool seatLatchEnableSpecified
    {
      get { return _seatLatchEnable != null; }
      set { if (value == (_seatLatchEnable == null)) _seatLatchEnable = value ? this.seatLatchEnable : (bool?)null; }
    }
    private bool ShouldSerializeseatLatchEnable() { return seatLatchEnableSpecified; }
    private void ResetseatLatchEnable() { seatLatchEnableSpecified = false; }

    /// <summary>
    /// bluetoothIcon (tag 10) and bluetoothIconType (tag 13) are independent fields. Nothing in
    /// this class keeps them consistent, so either can be set without the other.
    /// </summary>
    [ProtoMember(10, IsRequired = false, Name = @"bluetoothIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool bluetoothIcon
    {
      get { return _bluetoothIcon ?? default(bool); }
      set { _bluetoothIcon = value; }
    }
    [XmlIgnore]
    public bool bluetoothIconSpecified
    {
      get { return _bluetoothIcon != null; }
      set { if (value == (_bluetoothIcon == null)) _bluetoothIcon = value ? this.bluetoothIcon : (bool?)null; }
    }
    private bool ShouldSerializebluetoothIcon() { return bluetoothIconSpecified; }
    private void ResetbluetoothIcon() { bluetoothIconSpecified = false; }

    [ProtoMember(13, IsRequired = false, Name = @"bluetoothIconType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public StatusBar.BluetoothIconType bluetoothIconType
    {
      get { return _bluetoothIconType ?? StatusBar.BluetoothIconType.BTI_None; }
      set { _bluetoothIconType = value; }
    }
    [XmlIgnore]
    public bool bluetoothIconTypeSpecified
    {
      get { return _bluetoothIconType != null; }
      set { if (value == (_bluetoothIconType == null)) _bluetoothIconType = value ? this.bluetoothIconType : (StatusBar.BluetoothIconType?)null; }
    }
    private bool ShouldSerializebluetoothIconType() { return bluetoothIconTypeSpecified; }
    private void ResetbluetoothIconType() { bluetoothIconTypeSpecified = false; }

    /// <summary>
    /// Holds fields read from the stream that match none of the tags above, so they are not lost
    /// when the message is serialized again.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    /// <summary>
    /// Each enum value is the number sent on the wire, and LockState_None (0) is also what an unset
    /// lockState reads as. Reusing a number for a new member would change the meaning of messages
    /// already produced.
    /// </summary>
    [ProtoContract(Name = @"LockState")]
    public enum LockState
    {
      [ProtoEnum(Name = @"LockState_None", Value = 0)]
      LockState_None = 0,
      [ProtoEnum(Name = @"LockState_Unlocked", Value = 1)]
      LockState_Unlocked = 1,
      [ProtoEnum(Name = @"LockState_Restricted", Value = 2)]
      LockState_Restricted = 2,
      [ProtoEnum(Name = @"LockState_Locked", Value = 3)]
      LockState_Locked = 3,
      [ProtoEnum(Name = @"LockState_ILevel", Value = 4)]
      LockState_ILevel = 4,
    }

    /// <summary>
    /// AccuTracState_None (0) is what accuTracState returns while unset.
    /// </summary>
    [ProtoContract(Name = @"AccuTracState")]
    public enum AccuTracState
    {
      [ProtoEnum(Name = @"AccuTracState_None", Value = 0)]
      AccuTracState_None = 0,
      [ProtoEnum(Name = @"AccuTracState_Enabled", Value = 1)]
      AccuTracState_Enabled = 1,
      [ProtoEnum(Name = @"AccuTracState_Disabled", Value = 2)]
      AccuTracState_Disabled = 2,
      [ProtoEnum(Name = @"AccuTracState_Error", Value = 3)]
      AccuTracState_Error = 3,
    }

    [ProtoContract(Name = @"LearnMode")]
    public enum LearnMode
    {
      [ProtoEnum(Name = @"LearnMode_Disabled", Value = 0)]
      LearnMode_Disabled = 0,
      [ProtoEnum(Name = @"LearnMode_Enabled", Value = 1)]
      LearnMode_Enabled = 1,
    }

    /// <summary>
    /// Background_Standard (0) is what background returns while unset.
    /// </summary>
    [ProtoContract(Name = @"Background")]
    public enum Background
    {
      [ProtoEnum(Name = @"Background_Standard", Value = 0)]
      Background_Standard = 0,
      [ProtoEnum(Name = @"Background_Bluetooth", Value = 1)]
      Background_Bluetooth = 1,
    }

    /// <summary>
    /// BTI_None (0) is what bluetoothIconType returns while unset.
    /// </summary>
    [ProtoContract(Name = @"BluetoothIconType")]
    public enum BluetoothIconType
    {
      [ProtoEnum(Name = @"BTI_None", Value = 0)]
      BTI_None = 0,
      [ProtoEnum(Name = @"BTI_Visible", Value = 1)]
      BTI_Visible = 1,
      [ProtoEnum(Name = @"BTI_Connected", Value = 2)]
      BTI_Connected = 2,
    }
  }
}
