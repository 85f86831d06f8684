/*
 * Defines protobuf-net message contracts for IR remote-control screens and for version and
 * firmware-file records, with each class mapping to one named wire message. An IRScreen holds
 * three ids plus up to three optional screen layouts: a paged six-button screen, a full remote
 * with a number pad, and a reduced function remote. Each button in these layouts points at an
 * IRCodeReference. Optional scalars sit in nullable backing fields, so "never set" and "set to
 * zero or empty" stay distinct, and the matching Specified, ShouldSerialize and Reset members all
 * read or clear that one field. Every class also keeps unknown wire fields in an extension object
 * so they survive a read-then-write round trip.
 */
using MessageHandler;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;

namespace belviVel
{
    [ProtoContract(Name = @"IRScreen")]
    public partial class IRScreen : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Each nullable field is null until a value is assigned or read from the wire, and null
        /// means the tag is left out when the message is written.
        /// </summary>
        private uint? _irScreenId;
        private uint? _screenType;
        private uint? _irCodeSetId;
        /// <summary>
        /// The three layout references all start null; nothing in this class requires exactly one
        /// of them to be set or checks them against screenType.
        /// </summary>
        private IRScreen6Button _screen6Button = null;
        private IRScreenRemote _screenRemote = null;
        private IRScreenFunctionRemote _screenFunctionRemote = null;
        /// <summary>
        /// TwosComplement on a uint writes a plain varint, not zigzag and not fixed width, so 300
        /// takes two bytes on the wire and small ids take one.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"irScreenId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint irScreenId
        {
            // Reading an unset id returns 0, so callers cannot tell "absent" from "zero" through
            // this getter and must check irScreenIdSpecified.
            get { return _irScreenId ?? default(uint); }
            // Any assignment, including 0, marks the field present, so the tag is then written
            // even though its value is the default.
            set { _irScreenId = value; }
        }
        [XmlIgnore]
        public bool irScreenIdSpecified
        {
            get { return _irScreenId != null; }
            // The body only runs when the request changes the state: setting true on a null field
            // stores the getter's fallback of 0, setting false on a present field clears it to
            // null, and repeating the current state does nothing.
            set { if (value == (_irScreenId == null)) _irScreenId = value ? this.irScreenId : default(uint?); }
        }
        /// <summary>
        /// protobuf-net looks for a ShouldSerialize method named after the member and skips the tag
        /// when it returns false, which ties output to the Specified flag.
        /// </summary>
        private bool ShouldSerializeirScreenId() { return irScreenIdSpecified; }
        /// <summary>
        /// Reset follows the System.ComponentModel naming convention; it clears the field back to
        /// null through the Specified setter instead of writing to it directly.
        /// </summary>
        private void ResetirScreenId() { irScreenIdSpecified = false; }

        /// <summary>
        /// Tag 2 is a free-standing number and is not tied in code to which of the three layout
        /// members carries data.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"screenType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint screenType
        {
            get { return _screenType ?? default(uint); }
            set { _screenType = value; }
        }
        [XmlIgnore]
        public bool screenTypeSpecified
        {
            get { return _screenType != null; }
            set { if (value == (_screenType == null)) _screenType = value ? this.screenType : default(uint?); }
        }
        private bool ShouldSerializescreenType() { return screenTypeSpecified; }
        private void ResetscreenType() { screenTypeSpecified = false; }

        /// <summary>
        /// Same optional-uint pattern as irScreenId: the getter falls back to 0 and
        /// irCodeSetIdSpecified reports whether a value is actually held.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"irCodeSetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint irCodeSetId
        {
            get { return _irCodeSetId ?? default(uint); }
            set { _irCodeSetId = value; }
        }
        [XmlIgnore]
        public bool irCodeSetIdSpecified
        {
            get { return _irCodeSetId != null; }
            set { if (value == (_irCodeSetId == null)) _irCodeSetId = value ? this.irCodeSetId : default(uint?); }
        }
        private bool ShouldSerializeirCodeSetId() { return irCodeSetIdSpecified; }
        private void ResetirCodeSetId() { irCodeSetIdSpecified = false; }

        /// <summary>
        /// Message-typed members use null as "absent"; DefaultValue(null) together with a null
        /// reference means protobuf-net writes no tag 4, and on read the member stays null when the
        /// tag is missing.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"screen6Button", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6Button screen6Button
        {
            get { return _screen6Button; }
            set { _screen6Button = value; }
        }
        [ProtoMember(5, IsRequired = false, Name = @"screenRemote", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemote screenRemote
        {
            get { return _screenRemote; }
            set { _screenRemote = value; }
        }
        [ProtoMember(6, IsRequired = false, Name = @"screenFunctionRemote", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenFunctionRemote screenFunctionRemote
        {
            get { return _screenFunctionRemote; }
            set { _screenFunctionRemote = value; }
        }
        /// <summary>
        /// Holds fields whose tags this class does not declare, so bytes written by a newer message
        /// layout are kept and written back out instead of being dropped.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Explicit interface implementation: the extension store is created on demand only when
        /// createIfMissing is true, so a message with no unknown fields keeps this reference null.
        /// </summary>
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreen6Button")]
    public partial class IRScreen6Button : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null until set; the title property returns an empty string for null, so titleSpecified
        /// is the only way to tell an unset title from an empty one.
        /// </summary>
        private string _title;
        [ProtoMember(1, IsRequired = false, Name = @"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string title
        {
            get { return _title ?? ""; }
            set { _title = value; }
        }
        [XmlIgnore]
        public bool titleSpecified
        {
            get { return _title != null; }
            // Setting titleSpecified to true on an unset title stores the getter's fallback, so
            // the field becomes the empty string and tag 1 is written with zero length.
            set { if (value == (_title == null)) _title = value ? this.title : (string)null; }
        }
        private bool ShouldSerializetitle() { return titleSpecified; }
        private void Resettitle() { titleSpecified = false; }

        /// <summary>
        /// The list is created once and cannot be replaced, so callers add or remove pages on it;
        /// deserializing into an existing instance appends incoming pages after any already
        /// present.
        /// </summary>
        private readonly List<IRScreen6ButtonPage> _pages = new List<IRScreen6ButtonPage>();
        /// <summary>
        /// Repeated field: each page is written as its own tag-2 entry in list order, and an empty
        /// list writes nothing.
        /// </summary>
        [ProtoMember(2, Name = @"pages", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<IRScreen6ButtonPage> pages
        {
            get { return _pages; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreen6ButtonPage")]
    public partial class IRScreen6ButtonPage : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A page has exactly six fixed slots rather than a list, and any slot may be left null so
        /// that only the filled buttons are written.
        /// </summary>
        private IRScreen6ButtonPageButton _button1 = null;
        private IRScreen6ButtonPageButton _button2 = null;
        private IRScreen6ButtonPageButton _button3 = null;
        private IRScreen6ButtonPageButton _button4 = null;
        private IRScreen6ButtonPageButton _button5 = null;
        private IRScreen6ButtonPageButton _button6 = null;
        /// <summary>
        /// Tags 1 to 6 match button1 to button6 one for one, so a slot's position on the page is
        /// its tag number.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"button1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6ButtonPageButton button1
        {
            get { return _button1; }
            set { _button1 = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = @"button2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6ButtonPageButton button2
        {
            get { return _button2; }
            set { _button2 = value; }
        }
        [ProtoMember(3, IsRequired = false, Name = @"button3", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6ButtonPageButton button3
        {
            get { return _button3; }
            set { _button3 = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = @"button4", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6ButtonPageButton button4
        {
            get { return _button4; }
            set { _button4 = value; }
        }
        [ProtoMember(5, IsRequired = false, Name = @"button5", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6ButtonPageButton button5
        {
            get { return _button5; }
            set { _button5 = value; }
        }
        [ProtoMember(6, IsRequired = false, Name = @"button6", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreen6ButtonPageButton button6
        {
            get { return _button6; }
            set { _button6 = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreen6ButtonPageButton")]
    public partial class IRScreen6ButtonPageButton : global::ProtoBuf.IExtensible
    {
        private string _text;
        private IRCodeReference _irCodeReference = null;
        /// <summary>
        /// Button label, with the same empty-string fallback and Specified flag pattern as the
        /// screen titles.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string text
        {
            get { return _text ?? ""; }
            set { _text = value; }
        }
        [XmlIgnore]
        public bool textSpecified
        {
            get { return _text != null; }
            set { if (value == (_text == null)) _text = value ? this.text : (string)null; }
        }
        private bool ShouldSerializetext() { return textSpecified; }
        private void Resettext() { textSpecified = false; }

        /// <summary>
        /// The reference is a separate nested message; leaving it null writes a button with only a
        /// label and no code to send.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"irCodeReference", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRCodeReference irCodeReference
        {
            get { return _irCodeReference; }
            set { _irCodeReference = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreenFunctionRemote")]
    public partial class IRScreenFunctionRemote : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A reduced remote with a title and five fixed buttons; unlike IRScreenRemote it has no
        /// number pad and no isDirectSendActive flag.
        /// </summary>
        private string _title;
        private IRScreenFunctionRemoteButton _onOff = null;
        private IRScreenFunctionRemoteButton _channelUp = null;
        private IRScreenFunctionRemoteButton _channelDown = null;
        private IRScreenFunctionRemoteButton _volumeUp = null;
        private IRScreenFunctionRemoteButton _volumeDown = null;
        [ProtoMember(1, IsRequired = false, Name = @"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string title
        {
            get { return _title ?? ""; }
            set { _title = value; }
        }
        [XmlIgnore]
        public bool titleSpecified
        {
            get { return _title != null; }
            set { if (value == (_title == null)) _title = value ? this.title : (string)null; }
        }
        private bool ShouldSerializetitle() { return titleSpecified; }
        private void Resettitle() { titleSpecified = false; }

        /// <summary>
        /// Tags 2 to 6 hold onOff, channelUp, channelDown, volumeUp and volumeDown in that order,
        /// matching tags 2 to 6 of IRScreenRemote, but each uses its own button type.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"onOff", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenFunctionRemoteButton onOff
        {
            get { return _onOff; }
            set { _onOff = value; }
        }
        [ProtoMember(3, IsRequired = false, Name = @"channelUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenFunctionRemoteButton channelUp
        {
            get { return _channelUp; }
            set { _channelUp = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = @"channelDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenFunctionRemoteButton channelDown
        {
            get { return _channelDown; }
            set { _channelDown = value; }
        }
        [ProtoMember(5, IsRequired = false, Name = @"volumeUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenFunctionRemoteButton volumeUp
        {
            get { return _volumeUp; }
            set { _volumeUp = value; }
        }
        [ProtoMember(6, IsRequired = false, Name = @"volumeDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenFunctionRemoteButton volumeDown
        {
            get { return _volumeDown; }
            set { _volumeDown = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreenFunctionRemoteButton")]
    public partial class IRScreenFunctionRemoteButton : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// This wrapper has the same single field at tag 1 as IRScreenRemoteButton, so the bytes of
        /// one parse cleanly as the other.
        /// </summary>
        private IRCodeReference _irCodeReference = null;
        [ProtoMember(1, IsRequired = false, Name = @"irCodeReference", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRCodeReference irCodeReference
        {
            get { return _irCodeReference; }
            set { _irCodeReference = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreenRemote")]
    public partial class IRScreenRemote : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Full remote: title at tag 1, the same five control buttons as the function remote at
        /// tags 2 to 6, then ten number buttons and one boolean flag.
        /// </summary>
        private string _title;
        private IRScreenRemoteButton _onOff = null;
        private IRScreenRemoteButton _channelUp = null;
        private IRScreenRemoteButton _channelDown = null;
        private IRScreenRemoteButton _volumeUp = null;
        private IRScreenRemoteButton _volumeDown = null;
        /// <summary>
        /// The ten number buttons run from tag 7 to tag 16 in digit order.
        /// </summary>
        private IRScreenRemoteButton _number0 = null;
        private IRScreenRemoteButton _number1 = null;
        private IRScreenRemoteButton _number2 = null;
        private IRScreenRemoteButton _number3 = null;
        private IRScreenRemoteButton _number4 = null;
        private IRScreenRemoteButton _number5 = null;
        private IRScreenRemoteButton _number6 = null;
        private IRScreenRemoteButton _number7 = null;
        private IRScreenRemoteButton _number8 = null;
        private IRScreenRemoteButton _number9 = null;
        /// <summary>
        /// Nullable so that false and "never set" stay distinct, following the same pattern as the
        /// uint fields in IRScreen.
        /// </summary>
        private bool? _isDirectSendActive;
        [ProtoMember(1, IsRequired = false, Name = @"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string title
        {
            get { return _title ?? ""; }
            set { _title = value; }
        }
        [XmlIgnore]
        public bool titleSpecified
        {
            get { return _title != null; }
            set { if (value == (_title == null)) _title = value ? this.title : (string)null; }
        }
        private bool ShouldSerializetitle() { return titleSpecified; }
        private void Resettitle() { titleSpecified = false; }

        [ProtoMember(2, IsRequired = false, Name = @"onOff", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton onOff
        {
            get { return _onOff; }
            set { _onOff = value; }
        }
        [ProtoMember(3, IsRequired = false, Name = @"channelUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton channelUp
        {
            get { return _channelUp; }
            set { _channelUp = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = @"channelDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton channelDown
        {
            get { return _channelDown; }
            set { _channelDown = value; }
        }
        [ProtoMember(5, IsRequired = false, Name = @"volumeUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton volumeUp
        {
            get { return _volumeUp; }
            set { _volumeUp = value; }
        }
        [ProtoMember(6, IsRequired = false, Name = @"volumeDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton volumeDown
        {
            get { return _volumeDown; }
            set { _volumeDown = value; }
        }
        /// <summary>
        /// Each numberN sits at tag N plus 7, so number5 is tag 12 and number9 is tag 16.
        /// </summary>
        [ProtoMember(7, IsRequired = false, Name = @"number0", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number0
        {
            get { return _number0; }
            set { _number0 = value; }
        }
        [ProtoMember(8, IsRequired = false, Name = @"number1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number1
        {
            get { return _number1; }
            set { _number1 = value; }
        }
        [ProtoMember(9, IsRequired = false, Name = @"number2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number2
        {
            get { return _number2; }
            set { _number2 = value; }
        }
        [ProtoMember(10, IsRequired = false, Name = @"number3", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number3
        {
            get { return _number3; }
            set { _number3 = value; }
        }
        [ProtoMember(11, IsRequired = false, Name = @"number4", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number4
        {
            get { return _number4; }
            set { _number4 = value; }
        }
        [ProtoMember(12, IsRequired = false, Name = @"number5", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number5
        {
            get { return _number5; }
            set { _number5 = value; }
        }
        [ProtoMember(13, IsRequired = false, Name = @"number6", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number6
        {
            get { return _number6; }
            set { _number6 = value; }
        }
        [ProtoMember(14, IsRequired = false, Name = @"number7", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number7
        {
            get { return _number7; }
            set { _number7 = value; }
        }
        [ProtoMember(15, IsRequired = false, Name = @"number8", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number8
        {
            get { return _number8; }
            set { _number8 = value; }
        }
        /// <summary>
        /// Tag 16 is the first tag here whose key no longer fits in one byte: (16 &lt;&lt; 3) gives
        /// 128, which is above 127, so its key takes two bytes, while tag 15 gives 120 and takes
        /// one.
        /// </summary>
        [ProtoMember(16, IsRequired = false, Name = @"number9", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenRemoteButton number9
        {
            get { return _number9; }
            set { _number9 = value; }
        }
        /// <summary>
        /// A bool with the default format is written as a one-byte varint of 0 or 1; at tag 17 the
        /// key is (17 &lt;&lt; 3) = 136, which also needs two bytes.
        /// </summary>
        [ProtoMember(17, IsRequired = false, Name = @"isDirectSendActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool isDirectSendActive
        {
            get { return _isDirectSendActive ?? default(bool); }
            set { _isDirectSendActive = value; }
        }
        [XmlIgnore]
        public bool isDirectSendActiveSpecified
        {
            get { return _isDirectSendActive != null; }
            // Setting the flag true on an unset value stores false, the getter's fallback, so the
            // tag is written with 0 rather than turning the option on.
            set { if (value == (_isDirectSendActive == null)) _isDirectSendActive = value ? this.isDirectSendActive : default(bool?); }
        }
        private bool ShouldSerializeisDirectSendActive() { return isDirectSendActiveSpecified; }
        private void ResetisDirectSendActive() { isDirectSendActiveSpecified = false; }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreenRemoteButton")]
    public partial class IRScreenRemoteButton : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Only wraps a code reference; a null irCodeReference leaves an empty message, which is
        /// still written when the button itself is non-null.
        /// </summary>
        private IRCodeReference _irCodeReference = null;
        [ProtoMember(1, IsRequired = false, Name = @"irCodeReference", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRCodeReference irCodeReference
        {
            get { return _irCodeReference; }
            set { _irCodeReference = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRCodeReference")]
    public partial class IRCodeReference : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The referenced id is optional, and an IRCodeReference whose id was never set reads as 0
        /// with irCodeIdSpecified false.
        /// </summary>
        private uint? _irCodeId;
        [ProtoMember(1, IsRequired = false, Name = @"irCodeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint irCodeId
        {
            get { return _irCodeId ?? default(uint); }
            set { _irCodeId = value; }
        }
        [XmlIgnore]
        public bool irCodeIdSpecified
        {
            get { return _irCodeId != null; }
            // Same transition rule as the other Specified setters: true on null stores 0, false on
            // a value clears it, and repeats are ignored.
            set { if (value == (_irCodeId == null)) _irCodeId = value ? this.irCodeId : default(uint?); }
        }
        private bool ShouldSerializeirCodeId() { return irCodeIdSpecified; }
        private void ResetirCodeId() { irCodeIdSpecified = false; }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"XfpVersion")]
    public partial class XfpVersion : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Plain, non-nullable fields with no Specified flags, so each of major, minor and release
        /// always has a value, starting at 0.
        /// </summary>
        private uint _major;
        /// <summary>
        /// IsRequired = true makes protobuf-net write the tag even when the value is 0, so all
        /// three version parts are always present in the output.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"major", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint major
        {
            get { return _major; }
            set { _major = value; }
        }
        private uint _minor;
        [ProtoMember(2, IsRequired = true, Name = @"minor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint minor
        {
            get { return _minor; }
            set { _minor = value; }
        }
        private uint _release;
        [ProtoMember(3, IsRequired = true, Name = @"release", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint release
        {
            get { return _release; }
            set { _release = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"VersionStruct")]
    public partial class VersionStruct : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tags 1 to 3 match XfpVersion's major, minor and release, so reading VersionStruct bytes
        /// as an XfpVersion keeps those three and puts tags 4 to 11 in its extension object.
        /// </summary>
        private uint _major;
        [ProtoMember(1, IsRequired = true, Name = @"major", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint major
        {
            get { return _major; }
            set { _major = value; }
        }
        private uint _minor;
        [ProtoMember(2, IsRequired = true, Name = @"minor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint minor
        {
            get { return _minor; }
            set { _minor = value; }
        }
        private uint _release;
        [ProtoMember(3, IsRequired = true, Name = @"release", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint release
        {
            get { return _release; }
            set { _release = value; }
        }
        private uint _build;
        [ProtoMember(4, IsRequired = true, Name = @"build", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint build
        {
            get { return _build; }
            set { _build = value; }
        }
        /// <summary>
        /// Required string with no empty-string fallback: unlike the titles, this getter returns
        /// null when nothing has been assigned.
        /// </summary>
        private string _userId;
        [ProtoMember(5, IsRequired = true, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        private string _buildDate;
        [ProtoMember(6, IsRequired = true, Name = @"buildDate", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string buildDate
        {
            get { return _buildDate; }
            set { _buildDate = value; }
        }
        private string _buildTime;
        [ProtoMember(7, IsRequired = true, Name = @"buildTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string buildTime
        {
            get { return _buildTime; }
            set { _buildTime = value; }
        }
        /// <summary>
        /// Stored as a plain varint uint like the other numeric fields; the code gives no inner
        /// structure for its bits.
        /// </summary>
        private uint _identifiers;
        [ProtoMember(8, IsRequired = true, Name = @"identifiers", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint identifiers
        {
            get { return _identifiers; }
            set { _identifiers = value; }
        }
        private uint _svnRevision;
        [ProtoMember(9, IsRequired = true, Name = @"svnRevision", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint svnRevision
        {
            get { return _svnRevision; }
            set { _svnRevision = value; }
        }
        private uint _svnFlags;
        [ProtoMember(10, IsRequired = true, Name = @"svnFlags", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint svnFlags
        {
            get { return _svnFlags; }
            set { _svnFlags = value; }
        }
        private uint _swGuid;
        [ProtoMember(11, IsRequired = true, Name = @"swGuid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint swGuid
        {
            get { return _swGuid; }
            set { _swGuid = value; }
        }
        /// <summary>
        /// Unknown tags beyond 11 land here and are written back out unchanged after the known
        /// fields.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"XfwFile")]
    public partial class XfwFile : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// fileName is required and has no fallback, so it reads as null until it is assigned or
        /// deserialized.
        /// </summary>
        private string _fileName;
        [ProtoMember(1, IsRequired = true, Name = @"fileName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string fileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// Optional nested VersionStruct; when it is null, tag 2 is omitted and only the file name
        /// is written.
        /// </summary>
        private VersionStruct _versionInfo = null;
        [ProtoMember(2, IsRequired = false, Name = @"versionInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public VersionStruct versionInfo
        {
            get { return _versionInfo; }
            set { _versionInfo = value; }
        }
        /// <summary>
        /// Same on-demand extension store as the other messages, keeping unknown tags across a
        /// round trip.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
