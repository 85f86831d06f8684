/*
 * Defines the MainSeat protobuf-net message. It carries a seat control's scanner direction, part
 * type and up/down action, plus two fields typed by SeatActionActivated (seatActionActivated and
 * activeAnimation). It also holds an update flag, an optional user icon and user text, and addHome
 * and addMode flags. Each optional enum or bool is a nullable backing field that the public
 * property reads with a fallback, either the enum's None member or false. The matching Specified
 * property and private ShouldSerialize and Reset hooks decide whether that field goes on the wire.
 * Unknown fields read from the wire are kept in extensionObject so they can be written back.
 */
using jalvetia_ex1_common_datatypes;
namespace eldezo {  
  
  /// <summary>
  /// Tags 1 to 10 follow declaration order here. The tags, not the property names, identify each
  /// field on the wire, so changing a number breaks compatibility.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"MainSeat")]
  public class MainSeat : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Every enum and bool field is nullable so that absent and explicitly default values stay
    /// distinct, although the public getters collapse both to the default.
    /// </summary>
    private eldezo.MainSeat.SeatScanner? _scanner;
    private eldezo.MainSeat.SeatType? _type;
    private eldezo.MainSeat.SeatAction? _action;
    private bool? _update;
    private Icon _userIcon;
    private eldezo.MainSeat.SeatActionActivated? _seatActionActivated;
    private eldezo.MainSeat.SeatActionActivated? _activeAnimation;
    private TextAsString _userText;
    private bool? _addHome;
    private bool? _addMode;
    /// <summary>
    /// Declared here but used only by the explicit IExtensible member at the end of the class,
    /// which creates it on demand.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// TwosComplement encodes the enum's integer value as a varint. Every enum in this class starts
    /// at 0 and counts upward.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"scanner", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.MainSeat.SeatScanner scanner
    {
      get { return _scanner ?? eldezo.MainSeat.SeatScanner.SeatScanner_None; }
      set { _scanner = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool scannerSpecified
    {
      get { return this._scanner != null; }
      set
      {
        // The condition holds only when presence must change. For example, if _scanner is null,
        // setting scannerSpecified = true makes _scanner this.scanner, which is SeatScanner_None,
        // so 0 will now be written. If _scanner is SeatScanner_Down, setting true does nothing and
        // setting false resets it to null.
        if (value == (this._scanner == null))
          this._scanner = value? this.scanner : (eldezo.MainSeat.SeatScanner?)null;
      }
    }
    /// <summary>
    /// protobuf-net and ComponentModel look these methods up by name through reflection, and
    /// nothing in this file calls them, so keep their names in step with the property.
    /// </summary>
    private bool ShouldSerializescanner() { return scannerSpecified; }
    private void Resetscanner() { scannerSpecified = false; }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.MainSeat.SeatType type
    {
      // An absent type reads as SeatType_None, value 0, which is the same number an explicit None
      // would carry.
      get { return _type ?? eldezo.MainSeat.SeatType.SeatType_None; }
      set { _type = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool typeSpecified
    {
      get { return this._type != null; }
      set
      {
        if (value == (this._type == null))
          this._type = value? this.type : (eldezo.MainSeat.SeatType?)null;
      }
    }
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }

    /// <summary>
    /// action and scanner both use a None/Up/Down set with values 0 to 2. Because they are separate
    /// enum types, one cannot be assigned to the other without a cast.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"action", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.MainSeat.SeatAction action
    {
      get { return _action ?? eldezo.MainSeat.SeatAction.SeatAction_None; }
      set { _action = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool actionSpecified
    {
      get { return this._action != null; }
      set
      {
        if (value == (this._action == null))
          this._action = value? this.action : (eldezo.MainSeat.SeatAction?)null;
      }
    }
    private bool ShouldSerializeaction() { return actionSpecified; }
    private void Resetaction() { actionSpecified = false; }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"update", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool update
    {
      // update reads false when absent, and updateSpecified tells that apart from a false that was
      // actually sent.
      get { return _update ?? false; }
      set { _update = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool updateSpecified
    {
      get { return this._update != null; }
      set
      {
        if (value == (this._update == null))
          this._update = value? this.update : (bool?)null;
      }
    }
    private bool ShouldSerializeupdate() { return updateSpecified; }
    private void Resetupdate() { updateSpecified = false; }

    /// <summary>
    /// userIcon and userText are message references with no Specified flag. Null means absent, and
    /// protobuf-net leaves a null reference out.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"userIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Icon userIcon
    {
      get { return _userIcon; }
      set { _userIcon = value; }
    }

    /// <summary>
    /// seatActionActivated and activeAnimation share the SeatActionActivated enum but are separate
    /// fields, tags 6 and 7, each with its own presence flag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"seatActionActivated", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.MainSeat.SeatActionActivated seatActionActivated
    {
      get { return _seatActionActivated ?? eldezo.MainSeat.SeatActionActivated.SeatActionActivated_None; }
      set { _seatActionActivated = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool seatActionActivatedSpecified
    {
      get { return this._seatActionActivated != null; }
      set
      {
        if (value == (this._seatActionActivated == null))
          this._seatActionActivated = value? this.seatActionActivated : (eldezo.MainSeat.SeatActionActivated?)null;
      }
    }
    private bool ShouldSerializeseatActionActivated() { return seatActionActivatedSpecified; }
    private void ResetseatActionActivated() { seatActionActivatedSpecified = false; }

    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"activeAnimation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.MainSeat.SeatActionActivated activeAnimation
    {
      get { return _activeAnimation ?? eldezo.MainSeat.SeatActionActivated.SeatActionActivated_None; }
      set { _activeAnimation = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool activeAnimationSpecified
    {
      get { return this._activeAnimation != null; }
      set
      {
        if (value == (this._activeAnimation == null))
          this._activeAnimation = value? this.activeAnimation : (eldezo.MainSeat.SeatActionActivated?)null;
      }
    }
    private bool ShouldSerializeactiveAnimation() { return activeAnimationSpecified; }
    private void ResetactiveAnimation() { activeAnimationSpecified = false; }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"userText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public TextAsString userText
    {
      get { return _userText; }
      set { _userText = value; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"addHome", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool addHome
    {
      // Like update, addHome reads false when absent. Setting addHomeSpecified to true on an
      // absent field stores false, so the flag is then written explicitly.
      get { return _addHome ?? false; }
      set { _addHome = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool addHomeSpecified
    {
      get { return this._addHome != null; }
      set
      {
        if (value == (this._addHome == null))
          this._addHome = value? this.addHome : (bool?)null;
      }
    }
    private bool ShouldSerializeaddHome() { return addHomeSpecified; }
    private void ResetaddHome() { addHomeSpecified = false; }

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"addMode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool addMode
    {
      // addMode follows the same pattern as addHome, at tag 10.
      get { return _addMode ?? false; }
      set { _addMode = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool addModeSpecified
    {
      get { return this._addMode != null; }
      set
      {
        if (value == (this._addMode == null))
          this._addMode = value? this.addMode : (bool?)null;
      }
    }
    private bool ShouldSerializeaddMode() { return addModeSpecified; }
    private void ResetaddMode() { addModeSpecified = false; }

    /// <summary>
    /// With createIfMissing false this returns the current store, possibly null; with true it
    /// allocates the store on first use.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

      /// <summary>
      /// The move direction. Value 0 is what action reads when the field is absent.
      /// </summary>
      [global::ProtoBuf.ProtoContract(Name=@"SeatAction")]
      public enum SeatAction
      {
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatAction_None", Value=0)]
        SeatAction_None = 0,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatAction_Up", Value=1)]
        SeatAction_Up = 1,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatAction_Down", Value=2)]
        SeatAction_Down = 2
      }
  
      /// <summary>
      /// A side indicator used by two fields. None, value 0, is the absent default for both.
      /// </summary>
      [global::ProtoBuf.ProtoContract(Name=@"SeatActionActivated")]
      public enum SeatActionActivated
      {
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatActionActivated_None", Value=0)]
        SeatActionActivated_None = 0,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatActionActivated_Left", Value=1)]
        SeatActionActivated_Left = 1,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatActionActivated_Right", Value=2)]
        SeatActionActivated_Right = 2
      }
  
      [global::ProtoBuf.ProtoContract(Name=@"SeatScanner")]
      public enum SeatScanner
      {
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatScanner_None", Value=0)]
        SeatScanner_None = 0,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatScanner_Up", Value=1)]
        SeatScanner_Up = 1,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatScanner_Down", Value=2)]
        SeatScanner_Down = 2
      }
  
      /// <summary>
      /// The seat part or mode a MainSeat refers to, with values 0 to 14. The type property reads
      /// SeatType_None when the field is absent.
      /// </summary>
      [global::ProtoBuf.ProtoContract(Name=@"SeatType")]
      public enum SeatType
      {
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_None", Value=0)]
        SeatType_None = 0,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_LeftLeg", Value=1)]
        SeatType_LeftLeg = 1,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_RightLeg", Value=2)]
        SeatType_RightLeg = 2,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Legs", Value=3)]
        SeatType_Legs = 3,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Footplatform", Value=4)]
        SeatType_Footplatform = 4,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Back", Value=5)]
        SeatType_Back = 5,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Seat", Value=6)]
        SeatType_Seat = 6,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Tilt", Value=7)]
        SeatType_Tilt = 7,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Recline", Value=8)]
        SeatType_Recline = 8,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Recline_And_Legs", Value=9)]
        SeatType_Recline_And_Legs = 9,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Recline_And_Footplatform", Value=10)]
        SeatType_Recline_And_Footplatform = 10,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_User_Text", Value=11)]
        SeatType_User_Text = 11,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_AFP_Articulation", Value=12)]
        SeatType_AFP_Articulation = 12,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Mode", Value=13)]
        SeatType_Mode = 13,
              
        [global::ProtoBuf.ProtoEnum(Name=@"SeatType_Home", Value=14)]
        SeatType_Home = 14
      }
  
  }
}
