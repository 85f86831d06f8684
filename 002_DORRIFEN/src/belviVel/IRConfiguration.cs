/*
 * Protobuf-net contracts for an IR menu configuration: IRConfiguration holds a root IRSubMenu
 * whose IRMenuEntry lines can point at a screen through IRScreenReference or nest another
 * IRSubMenu, so the menu is a tree of any depth, while IRCodeSet, IRCode, IRSingleCode and IRFrame
 * nest codes down to raw pulse timings. Optional scalars sit in nullable fields so that "not set"
 * differs from zero: the getter returns a fallback, and the *Specified property and
 * ShouldSerialize* method tell protobuf-net whether to write the field. Repeated members are
 * get-only lists created with the object. Each class keeps unknown fields through IExtensible.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace belviVel
{
    /// <summary>
    /// IR menu configuration written to the controller: the menu tree and the screens it refers to.
    /// Written as the other IR contracts in belviVel.cs; the tag numbers are this project's own.
    /// </summary>
    [ProtoContract(Name = @"IRConfiguration")]
    public partial class IRConfiguration : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null, the [DefaultValue], means no tag 1 is written; a configuration read without it
        /// keeps irMenu null, so callers must check before walking the tree.
        /// </summary>
        private IRSubMenu _irMenu = null;
        [ProtoMember(1, IsRequired = false, Name = @"irMenu", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRSubMenu irMenu
        {
            get { return _irMenu; }
            set { _irMenu = value; }
        }
        /// <summary>
        /// Get-only and never null: callers add screens with irScreens.Add, and an empty list
        /// writes nothing for tag 2.
        /// </summary>
        private readonly List<IRScreen> _irScreens = new List<IRScreen>();
        [ProtoMember(2, Name = @"irScreens", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<IRScreen> irScreens
        {
            get { return _irScreens; }
        }
        /// <summary>
        /// Holds fields whose tag numbers this contract doesn't know, as read by protobuf-net, so
        /// they are written back when the object is serialised again; GetExtensionObject creates it
        /// only when createIfMissing is true.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRSubMenu")]
    public partial class IRSubMenu : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Each entry can itself carry a submenu, so IRSubMenu and IRMenuEntry recurse; entries
        /// keep the order in which they were read or added.
        /// </summary>
        private readonly List<IRMenuEntry> _menuEntry = new List<IRMenuEntry>();
        [ProtoMember(1, Name = @"menuEntry", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<IRMenuEntry> menuEntry
        {
            get { return _menuEntry; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One menu line: either a screen reference or a submenu.
    /// </summary>
    [ProtoContract(Name = @"IRMenuEntry")]
    public partial class IRMenuEntry : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required, so it is written every time, 0 included, unlike the optional members around
        /// it; TwosComplement is the plain varint encoding, as for the other uint members.
        /// </summary>
        private uint _index;
        [ProtoMember(1, IsRequired = true, Name = @"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint index
        {
            get { return _index; }
            set { _index = value; }
        }
        private string _text;
        [ProtoMember(2, IsRequired = false, Name = @"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string text
        {
            // Never returns null: an unset text reads as "", so use textSpecified to tell unset
            // from empty.
            get { return _text ?? ""; }
            set { _text = value; }
        }
        [XmlIgnore]
        public bool textSpecified
        {
            get { return _text != null; }
            // Acts only when the flag changes: setting true on an unset field stores the getter's
            // fallback (here "", so an empty text is then written), and setting false on a set
            // field clears it to null; any other call leaves the field as it is.
            set { if (value == (_text == null)) _text = value ? this.text : (string)null; }
        }
        /// <summary>
        /// protobuf-net calls ShouldSerializetext and writes tag 2 only while text is set;
        /// Resettext is the matching clear under the same naming convention.
        /// </summary>
        private bool ShouldSerializetext() { return textSpecified; }
        private void Resettext() { textSpecified = false; }

        /// <summary>
        /// Null means the entry has no screen reference; [DefaultValue(null)] keeps protobuf-net
        /// from writing tag 3 then.
        /// </summary>
        private IRScreenReference _irScreen = null;
        [ProtoMember(3, IsRequired = false, Name = @"irScreen", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRScreenReference irScreen
        {
            get { return _irScreen; }
            set { _irScreen = value; }
        }
        /// <summary>
        /// Null for an entry without children; when set, it nests another IRSubMenu under this
        /// line.
        /// </summary>
        private IRSubMenu _submenu = null;
        [ProtoMember(4, IsRequired = false, Name = @"submenu", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IRSubMenu submenu
        {
            get { return _submenu; }
            set { _submenu = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRScreenReference")]
    public partial class IRScreenReference : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Nullable so that an id of 0 that was set is still written, while an unset id reads as 0
        /// and is left out.
        /// </summary>
        private uint? _irScreenId;
        [ProtoMember(1, IsRequired = false, Name = @"irScreenId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint irScreenId
        {
            get { return _irScreenId ?? default(uint); }
            set { _irScreenId = value; }
        }
        [XmlIgnore]
        public bool irScreenIdSpecified
        {
            get { return _irScreenId != null; }
            // Example: with _irScreenId at 7, irScreenIdSpecified = false sets it to null and
            // irScreenId then reads 0; setting it true again stores 0, not 7.
            set { if (value == (_irScreenId == null)) _irScreenId = value ? this.irScreenId : default(uint?); }
        }
        private bool ShouldSerializeirScreenId() { return irScreenIdSpecified; }
        private void ResetirScreenId() { irScreenIdSpecified = false; }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The codes of one screen; on the controller each code is a file in the set's folder.
    /// </summary>
    [ProtoContract(Name = @"IRCodeSet")]
    public partial class IRCodeSet : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same optional pattern as IRScreenReference.irScreenId: id reads 0 until set, and
        /// idSpecified says whether tag 1 is written.
        /// </summary>
        private uint? _id;
        [ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id ?? default(uint); }
            set { _id = value; }
        }
        [XmlIgnore]
        public bool idSpecified
        {
            get { return _id != null; }
            set { if (value == (_id == null)) _id = value ? this.id : default(uint?); }
        }
        private bool ShouldSerializeid() { return idSpecified; }
        private void Resetid() { idSpecified = false; }

        /// <summary>
        /// Codes of the set, kept in order; the list is get-only, so a read message appends to it
        /// instead of replacing it.
        /// </summary>
        private readonly List<IRCode> _irCode = new List<IRCode>();
        [ProtoMember(2, Name = @"irCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<IRCode> irCode
        {
            get { return _irCode; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRCode")]
    public partial class IRCode : global::ProtoBuf.IExtensible
    {
        private uint? _id;
        [ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id ?? default(uint); }
            set { _id = value; }
        }
        [XmlIgnore]
        public bool idSpecified
        {
            get { return _id != null; }
            set { if (value == (_id == null)) _id = value ? this.id : default(uint?); }
        }
        private bool ShouldSerializeid() { return idSpecified; }
        private void Resetid() { idSpecified = false; }

        /// <summary>
        /// Plain bool with [DefaultValue(false)]: false is not written and an absent tag 2 reads as
        /// false, so unlike the nullable members here there is no way to tell false from not set.
        /// </summary>
        private bool _multiCodeRepetition;
        [ProtoMember(2, IsRequired = false, Name = @"multiCodeRepetition", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool multiCodeRepetition
        {
            get { return _multiCodeRepetition; }
            set { _multiCodeRepetition = value; }
        }
        private readonly List<IRSingleCode> _irSingleCode = new List<IRSingleCode>();
        [ProtoMember(3, Name = @"irSingleCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<IRSingleCode> irSingleCode
        {
            get { return _irSingleCode; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One code of a function; the carrier frequency is in tenths of kHz.
    /// </summary>
    [ProtoContract(Name = @"IRSingleCode")]
    public partial class IRSingleCode : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Unlike the other optional members, an unset codeType reads as IrCodeType.IRCT_STANDARD
        /// rather than the enum's zero; codeTypeSpecified still reports false then.
        /// </summary>
        private IrCodeType? _codeType;
        [ProtoMember(1, IsRequired = false, Name = @"codeType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public IrCodeType codeType
        {
            get { return _codeType ?? IrCodeType.IRCT_STANDARD; }
            set { _codeType = value; }
        }
        [XmlIgnore]
        public bool codeTypeSpecified
        {
            get { return _codeType != null; }
            // Setting codeTypeSpecified to true on an unset field stores IRCT_STANDARD, the
            // getter's fallback, so that value is then written explicitly.
            set { if (value == (_codeType == null)) _codeType = value ? this.codeType : default(IrCodeType?); }
        }
        private bool ShouldSerializecodeType() { return codeTypeSpecified; }
        private void ResetcodeType() { codeTypeSpecified = false; }

        /// <summary>
        /// An unset flag reads as false; considerToggleBitSpecified tells it apart from an explicit
        /// false, which is written.
        /// </summary>
        private bool? _considerToggleBit;
        [ProtoMember(2, IsRequired = false, Name = @"considerToggleBit", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool considerToggleBit
        {
            get { return _considerToggleBit ?? default(bool); }
            set { _considerToggleBit = value; }
        }
        [XmlIgnore]
        public bool considerToggleBitSpecified
        {
            get { return _considerToggleBit != null; }
            set { if (value == (_considerToggleBit == null)) _considerToggleBit = value ? this.considerToggleBit : default(bool?); }
        }
        private bool ShouldSerializeconsiderToggleBit() { return considerToggleBitSpecified; }
        private void ResetconsiderToggleBit() { considerToggleBitSpecified = false; }

        /// <summary>
        /// In tenths of kHz, per the class summary: 380 stands for 38.0 kHz, and an unset value
        /// reads as 0.
        /// </summary>
        private uint? _carrierFrequency;
        [ProtoMember(3, IsRequired = false, Name = @"carrierFrequency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint carrierFrequency
        {
            get { return _carrierFrequency ?? default(uint); }
            set { _carrierFrequency = value; }
        }
        [XmlIgnore]
        public bool carrierFrequencySpecified
        {
            get { return _carrierFrequency != null; }
            set { if (value == (_carrierFrequency == null)) _carrierFrequency = value ? this.carrierFrequency : default(uint?); }
        }
        private bool ShouldSerializecarrierFrequency() { return carrierFrequencySpecified; }
        private void ResetcarrierFrequency() { carrierFrequencySpecified = false; }

        /// <summary>
        /// Unset reads 0, the same as an explicit 0; repetitionCountSpecified tells the two apart.
        /// </summary>
        private uint? _repetitionCount;
        [ProtoMember(4, IsRequired = false, Name = @"repetitionCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint repetitionCount
        {
            get { return _repetitionCount ?? default(uint); }
            set { _repetitionCount = value; }
        }
        [XmlIgnore]
        public bool repetitionCountSpecified
        {
            get { return _repetitionCount != null; }
            set { if (value == (_repetitionCount == null)) _repetitionCount = value ? this.repetitionCount : default(uint?); }
        }
        private bool ShouldSerializerepetitionCount() { return repetitionCountSpecified; }
        private void ResetrepetitionCount() { repetitionCountSpecified = false; }

        /// <summary>
        /// framePauseDuration keeps the same pattern: absent reads 0 and
        /// framePauseDurationSpecified is false.
        /// </summary>
        private uint? _framePauseDuration;
        [ProtoMember(5, IsRequired = false, Name = @"framePauseDuration", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint framePauseDuration
        {
            get { return _framePauseDuration ?? default(uint); }
            set { _framePauseDuration = value; }
        }
        [XmlIgnore]
        public bool framePauseDurationSpecified
        {
            get { return _framePauseDuration != null; }
            set { if (value == (_framePauseDuration == null)) _framePauseDuration = value ? this.framePauseDuration : default(uint?); }
        }
        private bool ShouldSerializeframePauseDuration() { return framePauseDurationSpecified; }
        private void ResetframePauseDuration() { framePauseDurationSpecified = false; }

        /// <summary>
        /// Frames of this code in order; each frame holds its own repetition count and pulse
        /// timings.
        /// </summary>
        private readonly List<IRFrame> _irFrame = new List<IRFrame>();
        [ProtoMember(6, Name = @"irFrame", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<IRFrame> irFrame
        {
            get { return _irFrame; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"IRFrame")]
    public partial class IRFrame : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Kept apart from IRSingleCode.repetitionCount: this one belongs to a single frame and
        /// sits under tag 1.
        /// </summary>
        private uint? _repetitionCount;
        [ProtoMember(1, IsRequired = false, Name = @"repetitionCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint repetitionCount
        {
            get { return _repetitionCount ?? default(uint); }
            set { _repetitionCount = value; }
        }
        [XmlIgnore]
        public bool repetitionCountSpecified
        {
            get { return _repetitionCount != null; }
            set { if (value == (_repetitionCount == null)) _repetitionCount = value ? this.repetitionCount : default(uint?); }
        }
        private bool ShouldSerializerepetitionCount() { return repetitionCountSpecified; }
        private void ResetrepetitionCount() { repetitionCountSpecified = false; }

        /// <summary>
        /// Pulse timings of one frame as uints, each written as a varint under tag 2; get-only like
        /// the other lists, so reading appends.
        /// </summary>
        private readonly List<uint> _pulseTiming = new List<uint>();
        [ProtoMember(2, Name = @"pulseTiming", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> pulseTiming
        {
            get { return _pulseTiming; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Values of IRScreen.screenType.
    /// </summary>
    [ProtoContract(Name = @"IrScreenType")]
    public enum IrScreenType
    {
        /// <summary>
        /// Wire values start at 1, so 0, the default of an uninitialised IrScreenType, is not one
        /// of the named values; each ProtoEnum Value equals the C# value.
        /// </summary>
        [ProtoEnum(Name = @"IRSCREENTYPE_6_BUTTON", Value = 1)]
        IRSCREENTYPE_6_BUTTON = 1,
        [ProtoEnum(Name = @"IRSCREENTYPE_REMOTE", Value = 2)]
        IRSCREENTYPE_REMOTE = 2,
        [ProtoEnum(Name = @"IRSCREENTYPE_FUNCTION_REMOTE", Value = 3)]
        IRSCREENTYPE_FUNCTION_REMOTE = 3
    }
}
