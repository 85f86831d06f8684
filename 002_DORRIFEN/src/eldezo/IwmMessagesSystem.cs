/*
 * Defines protobuf-net message contracts for several screens: a confirmation popup with its
 * buttons, a lock popup, a screen of six numbered buttons with paging, and an IR function remote.
 * Each class only stores values. The wire format comes from the ProtoMember numbers, not from the
 * order of declaration. Optional enum and bool members are kept in nullable fields, so "never set"
 * stays distinct from "set to the default". Each class also keeps an extension object, which holds
 * fields that its contract does not declare.
 */
using jalvetia_ex1_common_datatypes;
using System.ComponentModel;
using System.Xml.Serialization;

using ProtoBuf;

namespace eldezo {
    /// <summary>
    /// Message with fourteen optional members numbered 1 to 14. Member types such as Text or Icon
    /// are written as nested messages, and a null reference is simply left out of the output. The
    /// enums and the bool are the only members with a Specified flag.
    /// </summary>
    [ProtoContract(Name="MainConfirmationPopup")]
    public class MainConfirmationPopup : global::ProtoBuf.IExtensible {
        /// <summary>
        /// The backing fields are declared in no particular order. Only the ProtoMember number on
        /// each property decides how a value is tagged on the wire.
        /// </summary>
        private ConfirmationPopupButton _centerButton;
        private ConfirmationPopupButton _leftButton;
        private ValueUInt32 _btPin;
        /// <summary>
        /// This field is nullable so that a message that never carried field 1 can be told apart
        /// from one that carried PopupType_None (0).
        /// </summary>
        private PopupType? _type;
        private Text _text;
        private Text _title;
        private TextAsStringLong _userText;
        private ActiveElement? _activeElement;
        private ConfirmationPopupButton _rightButton;
        private bool? _showBar;
        private Icon _barIcon;
        private Icon _sliderIcon;
        private SliderPosition? _sliderPosition;
        private ValueFloat _sliderValue;
        /// <summary>
        /// Starts as null. The ref call in GetExtensionObject creates the extension store on demand
        /// and assigns it here, and the store then keeps unknown fields met while reading.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// Values travel as their integer. 0 (ActiveElement_None) is also what the activeElement
        /// getter returns when field 3 was absent, so changing these numbers changes the meaning of
        /// stored or received data.
        /// </summary>
        [ProtoContract(Name="ActiveElement")]
        public enum ActiveElement {
            [ProtoEnum(Name="ActiveElement_None", Value=0)]
            ActiveElement_None = 0,
            [ProtoEnum(Name="ActiveElement_ButtonLeft", Value=1)]
            ActiveElement_ButtonLeft = 1,
            [ProtoEnum(Name="ActiveElement_ButtonCenter", Value=2)]
            ActiveElement_ButtonCenter = 2,
            [ProtoEnum(Name="ActiveElement_ButtonRight", Value=3)]
            ActiveElement_ButtonRight = 3
        }

        /// <summary>
        /// Serialized as the integer value with TwosComplement, so each number here is part of the
        /// contract. PopupType_None (0) doubles as the getter's fallback when field 1 is missing.
        /// </summary>
        [ProtoContract(Name="PopupType")]
        public enum PopupType {
            [ProtoEnum(Name="PopupType_None", Value=0)]
            PopupType_None = 0,
            [ProtoEnum(Name="PopupType_LockError", Value=1)]
            PopupType_LockError = 1,
            [ProtoEnum(Name="PopupType_Information", Value=2)]
            PopupType_Information = 2,
            [ProtoEnum(Name="PopupType_Reminder", Value=3)]
            PopupType_Reminder = 3,
            [ProtoEnum(Name="PopupType_StopError", Value=4)]
            PopupType_StopError = 4,
            [ProtoEnum(Name="PopupType_YieldError", Value=5)]
            PopupType_YieldError = 5
        }

        /// <summary>
        /// SliderPosition_NoSlider (0) is the getter's fallback when field 13 is absent, so a popup
        /// without this field reads as having no slider.
        /// </summary>
        [ProtoContract(Name="SliderPosition")]
        public enum SliderPosition {
            [ProtoEnum(Name="SliderPosition_NoSlider", Value=0)]
            SliderPosition_NoSlider = 0,
            [ProtoEnum(Name="SliderPosition_LeftOff", Value=1)]
            SliderPosition_LeftOff = 1,
            [ProtoEnum(Name="SliderPosition_Value", Value=2)]
            SliderPosition_Value = 2,
            [ProtoEnum(Name="SliderPosition_RightOff", Value=3)]
            SliderPosition_RightOff = 3
        }



        /// <summary>
        /// The getter hides a null backing field behind PopupType_None. After reading, an absent
        /// field and an explicit None look the same here; only typeSpecified separates them. Any
        /// assignment, including None, makes the field specified.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        public PopupType type {
            get { return this._type ?? PopupType.PopupType_None;}
            set { this._type = value; }
        }
        /// <summary>
        /// XmlIgnore keeps this flag out of XML output. It reports whether _type holds a value, not
        /// whether that value is non-zero.
        /// </summary>
        [XmlIgnore]
        public bool typeSpecified {
            get { return this._type != null; }
            // Acts only when the requested state differs from the current one. Example: with _type
            // null, setting true makes the condition true, and _type becomes this.type, which is
            // PopupType_None. With _type holding PopupType_Reminder, setting true changes nothing.
            // Setting false clears a held value to null and is a no-op on null.
            set { if (value == (this._type== null)) this._type = value ? this.type : (PopupType?)null; }
        }
        /// <summary>
        /// protobuf-net finds ShouldSerialize plus the member name by convention. Field 1 is
        /// therefore written only when a value was assigned or read, and an explicit PopupType_None
        /// is still sent as 0.
        /// </summary>
        private bool ShouldSerializetype() { return typeSpecified; }
        /// <summary>
        /// Also found by name. Clearing goes through the flag, so _type returns to null instead of
        /// being set to a default.
        /// </summary>
        private void Resettype() { typeSpecified = false; }


        /// <summary>
        /// Plain reference member without a Specified flag: null means absent, and a message that
        /// lacks field 2 leaves it null after reading.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"text", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text text {
            get { return _text; }
            set { _text = value; }
        }


        /// <summary>
        /// Uses tag 9 although it is declared second. Senders and receivers match on the number, so
        /// renumbering breaks existing data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"title", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text title {
            get { return _title; }
            set { _title = value; }
        }


        /// <summary>
        /// Tag 8. It keeps a separate type, TextAsStringLong, from the Text used by text and title.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"userText", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextAsStringLong userText {
            get { return _userText; }
            set { _userText = value; }
        }


        /// <summary>
        /// Same nullable pattern as type: the getter falls back to ActiveElement_None (0) and
        /// activeElementSpecified shows whether field 3 was set.
        /// </summary>
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"activeElement", DataFormat = DataFormat.TwosComplement)]
        public ActiveElement activeElement {
            get { return this._activeElement ?? ActiveElement.ActiveElement_None;}
            set { this._activeElement = value; }
        }
        [XmlIgnore]
        public bool activeElementSpecified {
            get { return this._activeElement != null; }
            // Same conditional toggle as typeSpecified. Turning it on from null stores
            // ActiveElement_None; turning it off drops any stored element.
            set { if (value == (this._activeElement== null)) this._activeElement = value ? this.activeElement : (ActiveElement?)null; }
        }
        /// <summary>
        /// Field 3 is written only while _activeElement is non-null.
        /// </summary>
        private bool ShouldSerializeactiveElement() { return activeElementSpecified; }
        private void ResetactiveElement() { activeElementSpecified = false; }


        /// <summary>
        /// Tags 4, 5 and 6 hold the left, center and right buttons, all of one message type. Each
        /// is independently nullable, so any subset can be present.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"leftButton", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ConfirmationPopupButton leftButton {
            get { return _leftButton; }
            set { _leftButton = value; }
        }


        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"centerButton", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ConfirmationPopupButton centerButton {
            get { return _centerButton; }
            set { _centerButton = value; }
        }


        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"rightButton", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ConfirmationPopupButton rightButton {
            get { return _rightButton; }
            set { _rightButton = value; }
        }


        /// <summary>
        /// Tag 7, stored as a nested ValueUInt32 message and null when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"btPin", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ValueUInt32 btPin {
            get { return _btPin; }
            set { _btPin = value; }
        }


        /// <summary>
        /// Reads false when field 10 is absent. Use showBarSpecified to tell an explicit false from
        /// a missing value.
        /// </summary>
        [ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"showBar", DataFormat = DataFormat.Default)]
        public bool showBar {
            get { return this._showBar ?? default(bool);}
            set { this._showBar = value; }
        }
        [XmlIgnore]
        public bool showBarSpecified {
            get { return this._showBar != null; }
            // Turning the flag on from null stores false. Turning it off on a stored true or false
            // clears it to null, so field 10 is no longer written.
            set { if (value == (this._showBar== null)) this._showBar = value ? this.showBar : (bool?)null; }
        }
        /// <summary>
        /// Field 10 is emitted only while _showBar holds a value, so an unset bar costs no bytes.
        /// </summary>
        private bool ShouldSerializeshowBar() { return showBarSpecified; }
        private void ResetshowBar() { showBarSpecified = false; }


        /// <summary>
        /// Tag 11. The class keeps this icon and sliderIcon (tag 12) separately and does not tie
        /// them to showBar or sliderPosition.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"barIcon", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Icon barIcon {
            get { return _barIcon; }
            set { _barIcon = value; }
        }


        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"sliderIcon", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Icon sliderIcon {
            get { return _sliderIcon; }
            set { _sliderIcon = value; }
        }


        /// <summary>
        /// Reads SliderPosition_NoSlider when field 13 was absent. sliderPositionSpecified tells
        /// whether the sender chose that value.
        /// </summary>
        [ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"sliderPosition", DataFormat = DataFormat.TwosComplement)]
        public SliderPosition sliderPosition {
            get { return this._sliderPosition ?? SliderPosition.SliderPosition_NoSlider;}
            set { this._sliderPosition = value; }
        }
        [XmlIgnore]
        public bool sliderPositionSpecified {
            get { return this._sliderPosition != null; }
            // Same toggle rule as the other Specified setters: it only writes when the requested
            // state differs from the current null-or-not state.
            set { if (value == (this._sliderPosition== null)) this._sliderPosition = value ? this.sliderPosition : (SliderPosition?)null; }
        }
        private bool ShouldSerializesliderPosition() { return sliderPositionSpecified; }
        private void ResetsliderPosition() { sliderPositionSpecified = false; }


        /// <summary>
        /// Tag 14. Stored as a nested ValueFloat and null when absent. The class does not tie this
        /// value to sliderPosition.
        /// </summary>
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"sliderValue", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ValueFloat sliderValue {
            get { return _sliderValue; }
            set { _sliderValue = value; }
        }
        /// <summary>
        /// Explicit IExtensible implementation, used by protobuf-net for unknown-field storage.
        /// With createIfMissing false and nothing stored, the result can be null; with true, the
        /// store is created and saved into extensionObject.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Message with just two optional Text members, tags 1 and 2. There are no enum or bool
    /// members, so nothing needs a Specified flag.
    /// </summary>
    [ProtoContract(Name="MainLock")]
    public class MainLock : global::ProtoBuf.IExtensible {
        private Text _popupTitle;
        private Text _popupText;
        private IExtension extensionObject;




        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"popupTitle", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text popupTitle {
            get { return _popupTitle; }
            set { _popupTitle = value; }
        }


        /// <summary>
        /// Tag 2. Left null when the field is missing on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"popupText", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text popupText {
            get { return _popupText; }
            set { _popupText = value; }
        }
        /// <summary>
        /// Same extension handling as in MainConfirmationPopup: unknown fields on a MainLock are
        /// kept in its own extensionObject.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Nested message used for tags 4 to 6 of MainConfirmationPopup. Both members are optional
    /// references, so a button can carry text, an icon, both or neither.
    /// </summary>
    [ProtoContract(Name="ConfirmationPopupButton")]
    public class ConfirmationPopupButton : global::ProtoBuf.IExtensible {
        private Text _text;
        private Icon _icon;
        private IExtension extensionObject;




        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"text", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text text {
            get { return _text; }
            set { _text = value; }
        }


        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"icon", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Icon icon {
            get { return _icon; }
            set { _icon = value; }
        }
        /// <summary>
        /// Keeps unknown fields of each button separately from those of the enclosing popup.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Message with fourteen optional members. Tags 1 and 2 are titles, 3 to 10 are eight
    /// MainIr6ButtonButton slots, and 11 to 14 are paging data.
    /// </summary>
    [ProtoContract(Name="MainIr6Button")]
    public class MainIr6Button : global::ProtoBuf.IExtensible {
        private Text _title;
        private TextAsString _userTitle;
        /// <summary>
        /// button1 to button6 map to tags 3 to 8 in order, and mode and home follow as 9 and 10.
        /// </summary>
        private MainIr6ButtonButton _button1;
        private MainIr6ButtonButton _button2;
        private MainIr6ButtonButton _button3;
        private MainIr6ButtonButton _button4;
        private MainIr6ButtonButton _button5;
        private MainIr6ButtonButton _button6;
        private MainIr6ButtonButton _mode;
        private MainIr6ButtonButton _home;
        private Text _pageText;
        /// <summary>
        /// The only value-type member in this class. It is nullable so that
        /// pageTextSelectedSpecified can report whether field 12 was present.
        /// </summary>
        private bool? _pageTextSelected;
        private ValueUInt32 _pageNr;
        private ValueUInt32 _pageCount;
        private IExtension extensionObject;


        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"title", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text title {
            get { return _title; }
            set { _title = value; }
        }


        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userTitle", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextAsString userTitle {
            get { return _userTitle; }
            set { _userTitle = value; }
        }


        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"button1", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton button1 {
            get { return _button1; }
            set { _button1 = value; }
        }


        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"button2", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton button2 {
            get { return _button2; }
            set { _button2 = value; }
        }


        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"button3", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton button3 {
            get { return _button3; }
            set { _button3 = value; }
        }


        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"button4", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton button4 {
            get { return _button4; }
            set { _button4 = value; }
        }


        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"button5", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton button5 {
            get { return _button5; }
            set { _button5 = value; }
        }


        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"button6", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton button6 {
            get { return _button6; }
            set { _button6 = value; }
        }


        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"mode", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton mode {
            get { return _mode; }
            set { _mode = value; }
        }


        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"home", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MainIr6ButtonButton home {
            get { return _home; }
            set { _home = value; }
        }


        /// <summary>
        /// Tag 11, independent of pageTextSelected at tag 12. Either one can be present without the
        /// other.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"pageText", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text pageText {
            get { return _pageText; }
            set { _pageText = value; }
        }


        [ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"pageTextSelected", DataFormat = DataFormat.Default)]
        public bool pageTextSelected {
            get { return this._pageTextSelected ?? default(bool);}
            set { this._pageTextSelected = value; }
        }
        [XmlIgnore]
        public bool pageTextSelectedSpecified {
            get { return this._pageTextSelected != null; }
            // Turning it on from null stores false. Turning it off clears any stored value, so
            // field 12 is then left out when writing.
            set { if (value == (this._pageTextSelected== null)) this._pageTextSelected = value ? this.pageTextSelected : (bool?)null; }
        }
        private bool ShouldSerializepageTextSelected() { return pageTextSelectedSpecified; }
        private void ResetpageTextSelected() { pageTextSelectedSpecified = false; }


        /// <summary>
        /// Tags 13 and 14 are separate ValueUInt32 messages. The class does not relate pageNr to
        /// pageCount, and each can be null on its own.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"pageNr", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ValueUInt32 pageNr {
            get { return _pageNr; }
            set { _pageNr = value; }
        }


        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"pageCount", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ValueUInt32 pageCount {
            get { return _pageCount; }
            set { _pageCount = value; }
        }
        /// <summary>
        /// Unknown fields read into a MainIr6Button are kept here and can be written out again with
        /// the message.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Nested message used for all eight button slots of MainIr6Button. It pairs two optional text
    /// members with two optional bool flags.
    /// </summary>
    [ProtoContract(Name="MainIr6ButtonButton")]
    public class MainIr6ButtonButton : global::ProtoBuf.IExtensible {
        private Text _buttonText;
        private TextAsString _userButtonText;
        /// <summary>
        /// Both flags are nullable, so that an absent flag (reads false, Specified false) differs
        /// from a sent false (reads false, Specified true).
        /// </summary>
        private bool? _notProgrammed;
        private bool? _selected;
        private IExtension extensionObject;




        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"buttonText", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text buttonText {
            get { return _buttonText; }
            set { _buttonText = value; }
        }


        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userButtonText", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextAsString userButtonText {
            get { return _userButtonText; }
            set { _userButtonText = value; }
        }


        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"notProgrammed", DataFormat = DataFormat.Default)]
        public bool notProgrammed {
            // Reads false when field 3 is absent.
            get { return this._notProgrammed ?? default(bool);}
            set { this._notProgrammed = value; }
        }
        [XmlIgnore]
        public bool notProgrammedSpecified {
            get { return this._notProgrammed != null; }
            // Turning it on from null stores false. Turning it off drops a stored value, and
            // setting it to the state it already has does nothing.
            set { if (value == (this._notProgrammed== null)) this._notProgrammed = value ? this.notProgrammed : (bool?)null; }
        }
        private bool ShouldSerializenotProgrammed() { return notProgrammedSpecified; }
        private void ResetnotProgrammed() { notProgrammedSpecified = false; }


        [ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"selected", DataFormat = DataFormat.Default)]
        public bool selected {
            // Reads false when field 4 is absent, and any assignment marks field 4 as specified.
            get { return this._selected ?? default(bool);}
            set { this._selected = value; }
        }
        [XmlIgnore]
        public bool selectedSpecified {
            get { return this._selected != null; }
            set { if (value == (this._selected== null)) this._selected = value ? this.selected : (bool?)null; }
        }
        /// <summary>
        /// Field 4 is written only while _selected holds a value, and an explicit false is still
        /// emitted.
        /// </summary>
        private bool ShouldSerializeselected() { return selectedSpecified; }
        private void Resetselected() { selectedSpecified = false; }
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Message with two title members at tags 1 and 2, followed by seven IrRemoteButton members at
    /// tags 3 to 9. None of them is a value type, so no Specified flags are needed.
    /// </summary>
    [ProtoContract(Name="MainIrFunctionRemote")]
    public class MainIrFunctionRemote : global::ProtoBuf.IExtensible {
        private Text _title;
        private TextAsString _userTitle;
        private IrRemoteButton _onOff;
        private IrRemoteButton _channelUp;
        private IrRemoteButton _channelDown;
        private IrRemoteButton _volumeUp;
        private IrRemoteButton _volumeDown;
        private IrRemoteButton _mode;
        private IrRemoteButton _home;
        private IExtension extensionObject;



        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"title", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Text title {
            get { return _title; }
            set { _title = value; }
        }


        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userTitle", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextAsString userTitle {
            get { return _userTitle; }
            set { _userTitle = value; }
        }


        /// <summary>
        /// Tags 3 to 9 each hold one independently nullable IrRemoteButton. The class keeps no
        /// order or count rule between them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"onOff", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton onOff {
            get { return _onOff; }
            set { _onOff = value; }
        }


        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"channelUp", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton channelUp {
            get { return _channelUp; }
            set { _channelUp = value; }
        }


        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"channelDown", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton channelDown {
            get { return _channelDown; }
            set { _channelDown = value; }
        }


        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"volumeUp", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton volumeUp {
            get { return _volumeUp; }
            set { _volumeUp = value; }
        }


        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"volumeDown", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton volumeDown {
            get { return _volumeDown; }
            set { _volumeDown = value; }
        }


        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"mode", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton mode {
            get { return _mode; }
            set { _mode = value; }
        }


        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"home", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public IrRemoteButton home {
            get { return _home; }
            set { _home = value; }
        }
        /// <summary>
        /// Unknown fields of this message are kept in its own extensionObject, separate from those
        /// of the nested button messages.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

}
