/*
 * Holds one display update as a protobuf-net message: a template id, several optional scalar flags
 * and a background number, many optional nested screen sub-messages, and storage for unknown
 * fields. Each scalar sits in a nullable backing field, so "never set" stays distinct from "set to
 * the default value". The matching Specified property reports and toggles that state. The private
 * ShouldSerialize and Reset methods, which protobuf-net finds by name, leave unset scalars out of
 * the output. Nested messages are plain references where null means absent. Field numbers are not
 * in declaration order, because fields are matched on the wire by number and not by position.
 */
using ProtoBuf;
using System.ComponentModel;

namespace eldezo
{
    /// <summary>
    /// The tag numbers in the ProtoMember and ProtoEnum attributes below identify each field and
    /// enum value in encoded data. Changing one breaks decoding of data already written with the
    /// old number, while renaming a C# member does not.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ViewTable")]
    public class ViewTable : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// protobuf-net needs a parameterless constructor to create the object while decoding. At
        /// that point every nullable scalar is null, so each Specified property reads false, and
        /// every nested message reference is null.
        /// </summary>
        public ViewTable() {}
        
        /// <summary>
        /// A null value means the id was never set or was absent from the decoded data.
        /// </summary>
        private ViewTable.TemplateId? _id;
        /// <summary>
        /// With TwosComplement the enum is written as a varint of its integer value, so
        /// TemplateId_Seat goes out as 2 under field 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ViewTable.TemplateId id
        {
            // An unset id reads as TemplateId_Drive (0), the same as an id that was explicitly set
            // to Drive. Only idSpecified tells the two apart.
            get { return _id ?? ViewTable.TemplateId.TemplateId_Drive; }
            set { _id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool idSpecified
        {
          get { return _id != null; }
          // The setter only acts when the requested state differs from the current one. Trace with
          // _id null and true assigned: value == (null == null) is true == true, so _id takes
          // this.id, which is the fallback TemplateId_Drive, and the field becomes explicitly
          // Drive. Trace with _id holding Seat and false assigned: false == false, so _id becomes
          // null. Assigning true to an id that is already set keeps its value, and assigning false
          // to an unset id does nothing.
          set { if (value == (_id == null)) _id = value ? this.id : (ViewTable.TemplateId?)null; }
        }
        /// <summary>
        /// protobuf-net calls ShouldSerializeid before writing and skips field 1 when it returns
        /// false. It calls Resetid to clear the field back to unset. Both are matched by name to
        /// the property, so renaming the property without them silently changes what gets written.
        /// </summary>
        private bool ShouldSerializeid() { return idSpecified; }
        private void Resetid() { idSpecified = false; }
        
        /// <summary>
        /// Same nullable pattern as id, with false as the fallback when the field is absent.
        /// </summary>
        private bool? _forceRedraw;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"forceRedraw", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool forceRedraw
        {
            get { return _forceRedraw ?? default(bool); }
            set { _forceRedraw = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool forceRedrawSpecified
        {
          get { return _forceRedraw != null; }
          // Assigning true to an unset flag stores an explicit false, so field 2 is then written
          // with value false instead of being left out.
          set { if (value == (_forceRedraw == null)) _forceRedraw = value ? this.forceRedraw : (bool?)null; }
        }
        private bool ShouldSerializeforceRedraw() { return forceRedrawSpecified; }
        private void ResetforceRedraw() { forceRedrawSpecified = false; }
        
        /// <summary>
        /// Field 16 is declared between fields 2 and 18. Declaration order has no effect on how the
        /// message is matched on the wire.
        /// </summary>
        private bool? _resetDimmingDelay;
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"resetDimmingDelay", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool resetDimmingDelay
        {
            get { return _resetDimmingDelay ?? default(bool); }
            set { _resetDimmingDelay = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool resetDimmingDelaySpecified
        {
          get { return _resetDimmingDelay != null; }
          set { if (value == (_resetDimmingDelay == null)) _resetDimmingDelay = value ? this.resetDimmingDelay : (bool?)null; }
        }
        private bool ShouldSerializeresetDimmingDelay() { return resetDimmingDelaySpecified; }
        private void ResetresetDimmingDelay() { resetDimmingDelaySpecified = false; }
        
        /// <summary>
        /// The getter returns 0 when the field is unset, and then backgroundSpecified is false. The
        /// number is written as a plain varint of the unsigned value under field 18.
        /// </summary>
        private uint? _background;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"background", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint background
        {
            get { return _background ?? default(uint); }
            set { _background = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool backgroundSpecified
        {
          get { return _background != null; }
          // Assigning true to an unset background stores 0 explicitly, so field 18 is then emitted
          // carrying 0.
          set { if (value == (_background == null)) _background = value ? this.background : (uint?)null; }
        }
        private bool ShouldSerializebackground() { return backgroundSpecified; }
        private void Resetbackground() { backgroundSpecified = false; }
        
        /// <summary>
        /// Optional flag under field 25. It reads false when absent and is written only when
        /// smallScreenSpecified is true.
        /// </summary>
        private bool? _smallScreen;
        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"smallScreen", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool smallScreen
        {
            get { return _smallScreen ?? default(bool); }
            set { _smallScreen = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool smallScreenSpecified
        {
          get { return _smallScreen != null; }
          set { if (value == (_smallScreen == null)) _smallScreen = value ? this.smallScreen : (bool?)null; }
        }
        private bool ShouldSerializesmallScreen() { return smallScreenSpecified; }
        private void ResetsmallScreen() { smallScreenSpecified = false; }
        
        /// <summary>
        /// A message without field 19 reads as ChargerIndication_Connected, because that member is
        /// 0 and serves as the fallback. Check chargerIndicationSpecified to tell a real Connected
        /// from a missing value.
        /// </summary>
        private ViewTable.ChargerIndication? _chargerIndication;
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"chargerIndication", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ViewTable.ChargerIndication chargerIndication
        {
            get { return _chargerIndication ?? ViewTable.ChargerIndication.ChargerIndication_Connected; }
            set { _chargerIndication = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool chargerIndicationSpecified
        {
          get { return _chargerIndication != null; }
          // Assigning true to an unset value stores ChargerIndication_Connected explicitly. This
          // follows the same toggle rule as idSpecified.
          set { if (value == (_chargerIndication == null)) _chargerIndication = value ? this.chargerIndication : (ViewTable.ChargerIndication?)null; }
        }
        private bool ShouldSerializechargerIndication() { return chargerIndicationSpecified; }
        private void ResetchargerIndication() { chargerIndicationSpecified = false; }
        
        /// <summary>
        /// Optional flag under field 20. It reads false when unset and follows the same Specified
        /// and ShouldSerialize pattern as the other flags.
        /// </summary>
        private bool? _sleepMode;
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"sleepMode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool sleepMode
        {
            get { return _sleepMode ?? default(bool); }
            set { _sleepMode = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool sleepModeSpecified
        {
          get { return _sleepMode != null; }
          set { if (value == (_sleepMode == null)) _sleepMode = value ? this.sleepMode : (bool?)null; }
        }
        private bool ShouldSerializesleepMode() { return sleepModeSpecified; }
        private void ResetsleepMode() { sleepModeSpecified = false; }
        
        /// <summary>
        /// Optional flag under field 29 with a fallback of false. Use displayStateSpecified to tell
        /// whether the sender actually included it.
        /// </summary>
        private bool? _displayState;
        [global::ProtoBuf.ProtoMember(29, IsRequired = false, Name=@"displayState", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool displayState
        {
            get { return _displayState ?? default(bool); }
            set { _displayState = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool displayStateSpecified
        {
          get { return _displayState != null; }
          set { if (value == (_displayState == null)) _displayState = value ? this.displayState : (bool?)null; }
        }
        private bool ShouldSerializedisplayState() { return displayStateSpecified; }
        private void ResetdisplayState() { displayStateSpecified = false; }
        
        /// <summary>
        /// The nested message properties from here on have no Specified companion. A null reference
        /// is the absent state and is not written. After decoding, a property stays null unless its
        /// field number appeared, so callers must null-check before reading members of the
        /// sub-message.
        /// </summary>
        private StatusBar _statusBar;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"statusBar", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public StatusBar statusBar
        {
            get { return _statusBar; }
            set { _statusBar = value; }
        }
        /// <summary>
        /// Field 4 holds a sub-message. Assigning null removes it from the next encoded output.
        /// </summary>
        private MainDrive _mainDrive;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"mainDrive", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainDrive mainDrive
        {
            get { return _mainDrive; }
            set { _mainDrive = value; }
        }
        /// <summary>
        /// Field 5. Like every reference property here, the setter stores the given object without
        /// copying, so later changes to that object show up in this message.
        /// </summary>
        private MainFourWay _mainFourWay;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"mainFourWay", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainFourWay mainFourWay
        {
            get { return _mainFourWay; }
            set { _mainFourWay = value; }
        }
        private MainSeat _mainSeat;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"mainSeat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainSeat mainSeat
        {
            get { return _mainSeat; }
            set { _mainSeat = value; }
        }
        private MainListMenu _mainListMenu;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"mainListMenu", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainListMenu mainListMenu
        {
            get { return _mainListMenu; }
            set { _mainListMenu = value; }
        }
        private MainAdjust _mainAdjust;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"mainAdjust", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainAdjust mainAdjust
        {
            get { return _mainAdjust; }
            set { _mainAdjust = value; }
        }
        /// <summary>
        /// Field 9. The C# name only matters for code. On the wire the field is identified by the
        /// number 9.
        /// </summary>
        private MainTDI _mainTDI;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"mainTDI", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainTDI mainTDI
        {
            get { return _mainTDI; }
            set { _mainTDI = value; }
        }
        private MainSpecial _mainSpecial;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"mainSpecial", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainSpecial mainSpecial
        {
            get { return _mainSpecial; }
            set { _mainSpecial = value; }
        }
        private MainFourWayAction _mainFourWayAction;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"mainFourWayAction", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainFourWayAction mainFourWayAction
        {
            get { return _mainFourWayAction; }
            set { _mainFourWayAction = value; }
        }
        private MainMouse _mainMouse;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"mainMouse", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainMouse mainMouse
        {
            get { return _mainMouse; }
            set { _mainMouse = value; }
        }
        private MainJitterbug _mainJitterbug;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"mainJitterbug", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainJitterbug mainJitterbug
        {
            get { return _mainJitterbug; }
            set { _mainJitterbug = value; }
        }
        /// <summary>
        /// Field 14, followed by fields 15 and then 22. Numbers 16 to 21 belong to members declared
        /// elsewhere in the class.
        /// </summary>
        private Popup _popup;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"popup", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Popup popup
        {
            get { return _popup; }
            set { _popup = value; }
        }
        private MainClick2Phone _mainClick2Phone;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"mainClick2Phone", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainClick2Phone mainClick2Phone
        {
            get { return _mainClick2Phone; }
            set { _mainClick2Phone = value; }
        }
        /// <summary>
        /// The property name differs from its type name, MaydayScreen. The tag 22 and the Name
        /// string "mainMayday" are what tie it to the message schema.
        /// </summary>
        private MaydayScreen _mainMayday;
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"mainMayday", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MaydayScreen mainMayday
        {
            get { return _mainMayday; }
            set { _mainMayday = value; }
        }
        /// <summary>
        /// Field 23 carries an optional confirmation sub-message. It is null when absent.
        /// </summary>
        private MainConfirmationPopup _mainConfirmationPopup;
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"mainConfirmationPopup", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainConfirmationPopup mainConfirmationPopup
        {
            get { return _mainConfirmationPopup; }
            set { _mainConfirmationPopup = value; }
        }
        /// <summary>
        /// Field 26 is declared directly before field 31, with 27 following. The numbers do not
        /// have to be contiguous or ascending.
        /// </summary>
        private MainSplashScreenProgress _mainSplashScreenProgress;
        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"mainSplashScreenProgress", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainSplashScreenProgress mainSplashScreenProgress
        {
            get { return _mainSplashScreenProgress; }
            set { _mainSplashScreenProgress = value; }
        }
        private MainSplashScreen _mainSplashScreen;
        [global::ProtoBuf.ProtoMember(31, IsRequired = false, Name=@"mainSplashScreen", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainSplashScreen mainSplashScreen
        {
            get { return _mainSplashScreen; }
            set { _mainSplashScreen = value; }
        }
        /// <summary>
        /// Field 27. It is optional and null when the sender left it out.
        /// </summary>
        private MainPhotoalbum _mainPhotoalbum;
        [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"mainPhotoalbum", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainPhotoalbum mainPhotoalbum
        {
            get { return _mainPhotoalbum; }
            set { _mainPhotoalbum = value; }
        }
        /// <summary>
        /// Fields 32 to 35 follow in ascending order. The property and type names are used as they
        /// stand.
        /// </summary>
        private MainIr6Button _mainIr6Button;
        [global::ProtoBuf.ProtoMember(32, IsRequired = false, Name=@"mainIr6Button", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6Button mainIr6Button
        {
            get { return _mainIr6Button; }
            set { _mainIr6Button = value; }
        }
        private MainIrRemote _mainIrRemote;
        [global::ProtoBuf.ProtoMember(33, IsRequired = false, Name=@"mainIrRemote", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIrRemote mainIrRemote
        {
            get { return _mainIrRemote; }
            set { _mainIrRemote = value; }
        }
        private MainIrFunctionRemote _mainIrFunctionRemote;
        [global::ProtoBuf.ProtoMember(34, IsRequired = false, Name=@"mainIrFunctionRemote", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIrFunctionRemote mainIrFunctionRemote
        {
            get { return _mainIrFunctionRemote; }
            set { _mainIrFunctionRemote = value; }
        }
        private MainCommunicationDevice _mainCommunicationDevice;
        [global::ProtoBuf.ProtoMember(35, IsRequired = false, Name=@"mainCommunicationDevice", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainCommunicationDevice mainCommunicationDevice
        {
            get { return _mainCommunicationDevice; }
            set { _mainCommunicationDevice = value; }
        }
        /// <summary>
        /// Field 21 is declared after field 35. Encoding and decoding locate it by number, so its
        /// place in the class has no effect.
        /// </summary>
        private UpdateScreen _updateScreen;
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"updateScreen", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public UpdateScreen updateScreen
        {
            get { return _updateScreen; }
            set { _updateScreen = value; }
        }
        /// <summary>
        /// Field 17 is another nested message with no Specified flag. Absence is shown only by
        /// null.
        /// </summary>
        private InputDeviceIndication _inputDeviceIndication;
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"inputDeviceIndication", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public InputDeviceIndication inputDeviceIndication
        {
            get { return _inputDeviceIndication; }
            set { _inputDeviceIndication = value; }
        }
        /// <summary>
        /// Field 24 is optional, and the reference is null unless the field was decoded or
        /// assigned.
        /// </summary>
        private OneSwitchScanner _oneSwitchScanner;
        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"oneSwitchScanner", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public OneSwitchScanner oneSwitchScanner
        {
            get { return _oneSwitchScanner; }
            set { _oneSwitchScanner = value; }
        }
        /// <summary>
        /// Field 30 is an optional sub-message. A null value leaves it out of the output.
        /// </summary>
        private MainLock _mainLock;
        [global::ProtoBuf.ProtoMember(30, IsRequired = false, Name=@"mainLock", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainLock mainLock
        {
            get { return _mainLock; }
            set { _mainLock = value; }
        }
        /// <summary>
        /// Field 28 is optional, with the type name used as it stands.
        /// </summary>
        private SippAndPuffIndication _sippAndPuffIndication;
        [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"sippAndPuffIndication", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public SippAndPuffIndication sippAndPuffIndication
        {
            get { return _sippAndPuffIndication; }
            set { _sippAndPuffIndication = value; }
        }
        
        /// <summary>
        /// Scalar flag under field 36, using the same nullable backing as the earlier flags. It
        /// reads false when absent, and viewConfigHasChangedSpecified separates a sent false from a
        /// missing field.
        /// </summary>
        private bool? _viewConfigHasChanged;
        [global::ProtoBuf.ProtoMember(36, IsRequired = false, Name=@"viewConfigHasChanged", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool viewConfigHasChanged
        {
            get { return _viewConfigHasChanged ?? default(bool); }
            set { _viewConfigHasChanged = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool viewConfigHasChangedSpecified
        {
          get { return _viewConfigHasChanged != null; }
          // Assigning true to an unset flag stores an explicit false. Assigning false clears it,
          // so field 36 is left out of the next write.
          set { if (value == (_viewConfigHasChanged == null)) _viewConfigHasChanged = value ? this.viewConfigHasChanged : (bool?)null; }
        }
        private bool ShouldSerializeviewConfigHasChanged() { return viewConfigHasChangedSpecified; }
        private void ResetviewConfigHasChanged() { viewConfigHasChangedSpecified = false; }
        
        /// <summary>
        /// Field 37 is the highest tag number in the class. It is an optional sub-message that is
        /// null when absent.
        /// </summary>
        private SoftKeys _softKeys;
        [global::ProtoBuf.ProtoMember(37, IsRequired = false, Name=@"softKeys", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public SoftKeys softKeys
        {
            get { return _softKeys; }
            set { _softKeys = value; }
        }
        /// <summary>
        /// Holds fields from decoded data whose numbers this class does not declare. This lets
        /// protobuf-net write them back out when the object is encoded again. The field stays null
        /// until something requests it with createIfMissing set to true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so this is reachable only through a cast to
        /// IExtensible. protobuf-net's Extensible helper creates the storage on first use when
        /// asked to and stores it in extensionObject through the ref argument.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
            /// <summary>
            /// Nested enum carried by chargerIndication. The Value settings fix the numbers written
            /// on the wire, independent of member order.
            /// </summary>
            [global::ProtoBuf.ProtoContract(Name=@"ChargerIndication")]
            public enum ChargerIndication
            {
                
                /// <summary>
                /// Value 0 doubles as the chargerIndication getter fallback when field 19 is
                /// absent.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"ChargerIndication_Connected", Value=0)]
                ChargerIndication_Connected = 0,
                
                [global::ProtoBuf.ProtoEnum(Name=@"ChargerIndication_NotConnected", Value=1)]
                ChargerIndication_NotConnected = 1
            }
    
            /// <summary>
            /// Nested enum for the id property, with 37 members numbered 0 to 36 without gaps. A
            /// decoded id is the varint of one of these numbers.
            /// </summary>
            [global::ProtoBuf.ProtoContract(Name=@"TemplateId")]
            public enum TemplateId
            {
                
                /// <summary>
                /// Value 0 is also the fallback returned by the id getter when field 1 is absent.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Drive", Value=0)]
                TemplateId_Drive = 0,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_FourWayNavigation", Value=1)]
                TemplateId_FourWayNavigation = 1,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Seat", Value=2)]
                TemplateId_Seat = 2,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SeatAdvanced", Value=3)]
                TemplateId_SeatAdvanced = 3,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_ListMenu", Value=4)]
                TemplateId_ListMenu = 4,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Adjust", Value=5)]
                TemplateId_Adjust = 5,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_TDI", Value=6)]
                TemplateId_TDI = 6,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Special", Value=7)]
                TemplateId_Special = 7,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_FourWayAction", Value=8)]
                TemplateId_FourWayAction = 8,
                
                /// <summary>
                /// A template value with no matching nested message property on the class. An id
                /// can name it while every sub-message stays null.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_TimeSetting", Value=9)]
                TemplateId_TimeSetting = 9,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Click2Phone", Value=10)]
                TemplateId_Click2Phone = 10,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Mouse", Value=11)]
                TemplateId_Mouse = 11,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Jitterbug", Value=12)]
                TemplateId_Jitterbug = 12,
                
                /// <summary>
                /// Another template value with no corresponding sub-message property. Only the id
                /// field identifies it.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_ShutDown", Value=13)]
                TemplateId_ShutDown = 13,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Popup", Value=14)]
                TemplateId_Popup = 14,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SplashScreen", Value=15)]
                TemplateId_SplashScreen = 15,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_UpdateScreen", Value=16)]
                TemplateId_UpdateScreen = 16,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_MaydayScreen", Value=17)]
                TemplateId_MaydayScreen = 17,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_ConfirmationPopup", Value=18)]
                TemplateId_ConfirmationPopup = 18,
                
                /// <summary>
                /// Values 19 and 20 sit next to value 15 as separate members. Each needs its own
                /// handling wherever the id is switched on.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SplashScreenIdle", Value=19)]
                TemplateId_SplashScreenIdle = 19,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SplashScreenProgress", Value=20)]
                TemplateId_SplashScreenProgress = 20,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_PhotoAlbum", Value=21)]
                TemplateId_PhotoAlbum = 21,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Lock", Value=22)]
                TemplateId_Lock = 22,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_IR_6Button", Value=23)]
                TemplateId_IR_6Button = 23,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_IR_Remote", Value=24)]
                TemplateId_IR_Remote = 24,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_IR_FunctionRemote", Value=25)]
                TemplateId_IR_FunctionRemote = 25,
                
                /// <summary>
                /// Value 26 has no matching sub-message property, like several others, so selecting
                /// it needs only the id.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Blank", Value=26)]
                TemplateId_Blank = 26,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_CommunicationDevice", Value=27)]
                TemplateId_CommunicationDevice = 27,
                
                /// <summary>
                /// From here to the end, members carry an _LER suffix and reuse base names from the
                /// earlier list, but they are distinct numbers. Value 28 is not equal to
                /// TemplateId_Drive, so any comparison against the base member misses them.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Drive_LER", Value=28)]
                TemplateId_Drive_LER = 28,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Seat_LER", Value=29)]
                TemplateId_Seat_LER = 29,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_FourWayNavigation_LER", Value=30)]
                TemplateId_FourWayNavigation_LER = 30,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SplashScreen_LER", Value=31)]
                TemplateId_SplashScreen_LER = 31,
                
                /// <summary>
                /// The base name of this member does not appear elsewhere in the enum, unlike the
                /// other suffixed members.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SimpleMenu_LER", Value=32)]
                TemplateId_SimpleMenu_LER = 32,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SplashScreenIdle_LER", Value=33)]
                TemplateId_SplashScreenIdle_LER = 33,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_SplashScreenProgress_LER", Value=34)]
                TemplateId_SplashScreenProgress_LER = 34,
                
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Adjust_LER", Value=35)]
                TemplateId_Adjust_LER = 35,
                
                /// <summary>
                /// Value 36 is the highest. Adding a member means giving it an unused number so
                /// that existing encoded ids keep their meaning.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name=@"TemplateId_Popup_LER", Value=36)]
                TemplateId_Popup_LER = 36
            }
        
    }
    
}
