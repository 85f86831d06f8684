/*
 * Defines a protobuf-net message that carries one drive display state: optional enum and bool
 * fields, plus references to value, text and icon types from the common datatypes namespace. Each
 * enum or bool field is kept in a nullable backing field, so an unset field is distinct from one
 * holding its default. A matching Specified property exposes that presence, and the
 * ShouldSerialize and Reset methods let the serializer write only fields that were set.
 * Reference-typed fields use null as absence instead. Nested enums define the wire values, each
 * with 0 as its unset default, and an extension object keeps fields this contract does not
 * declare.
 */
using jalvetia_ex1_common_datatypes;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eldezo
{
    [global::ProtoBuf.ProtoContract(Name=@"MainDrive")]
    public class MainDrive : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null means the field was never set or was cleared. The getter then falls back to
        /// DriveScanner_None, which has the same wire value 0 as an explicitly stored None, so read
        /// driveScannerSpecified to tell the two apart.
        /// </summary>
        private MainDrive.DriveScanner? _driveScanner;
        /// <summary>
        /// TwosComplement writes the enum as a plain varint of its integer value; for example,
        /// DriveScanner_90Grad is written as 3. Field number 1, not the name, identifies this
        /// member in serialized data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"driveScanner", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainDrive.DriveScanner driveScanner
        {
            // Reading an unset field returns the fallback without storing it, so reading alone
            // never makes the field count as specified.
            get { return _driveScanner ?? MainDrive.DriveScanner.DriveScanner_None; }
            set { _driveScanner = value; }
        }
        /// <summary>
        /// XmlIgnore keeps the presence flag from being written as an XML element of its own.
        /// </summary>
        [XmlIgnore]
        public bool driveScannerSpecified
        {
            get { return _driveScanner != null; }
            // The setter acts only when the requested state differs from the current one. Setting
            // true on an unset field stores the getter's fallback, so a fresh object gets
            // DriveScanner_None written explicitly as 0. Setting false on a set field nulls it.
            // Setting true on a set field, or false on an unset one, leaves the value untouched.
            set { if (value == (_driveScanner == null)) _driveScanner = value ? this.driveScanner : (MainDrive.DriveScanner?)null; }
        }
        /// <summary>
        /// Found by name convention. Returning the presence flag means an unset field is left out
        /// of the output entirely rather than written as its default.
        /// </summary>
        private bool ShouldSerializedriveScanner() {return driveScannerSpecified;}
        /// <summary>
        /// Also found by name convention; it clears through the Specified setter, which nulls the
        /// backing field.
        /// </summary>
        private void ResetdriveScanner() {driveScannerSpecified = false;}

        private IconOrText _profile;
        /// <summary>
        /// Message-typed field: null is absence, and DefaultValue(null) marks null as the value not
        /// to write, so no separate Specified flag is needed.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"profile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IconOrText profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
        /// <summary>
        /// Uses the same presence pattern as the drive scanner field, with IndicatorState_None as
        /// the unset fallback. The left and right indicators are independent fields 3 and 4 that
        /// share one enum.
        /// </summary>
        private MainDrive.IndicatorState? _leftIndicator;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"leftIndicator", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainDrive.IndicatorState leftIndicator
        {
            get { return _leftIndicator ?? MainDrive.IndicatorState.IndicatorState_None; }
            set { _leftIndicator = value; }
        }
        [XmlIgnore]
        public bool leftIndicatorSpecified
        {
            get { return _leftIndicator != null; }
            // Example: on a fresh object, setting this to true stores IndicatorState_None, so the
            // field is then serialized as an explicit 0.
            set { if (value == (_leftIndicator == null)) _leftIndicator = value ? this.leftIndicator : (MainDrive.IndicatorState?)null; }
        }
        private bool ShouldSerializeleftIndicator() {return leftIndicatorSpecified;}
        private void ResetleftIndicator() {leftIndicatorSpecified = false;}

        private MainDrive.IndicatorState? _rightIndicator;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"rightIndicator", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainDrive.IndicatorState rightIndicator
        {
            get { return _rightIndicator ?? MainDrive.IndicatorState.IndicatorState_None; }
            set { _rightIndicator = value; }
        }
        [XmlIgnore]
        public bool rightIndicatorSpecified
        {
            get { return _rightIndicator != null; }
            set { if (value == (_rightIndicator == null)) _rightIndicator = value ? this.rightIndicator : (MainDrive.IndicatorState?)null; }
        }
        private bool ShouldSerializerightIndicator() {return rightIndicatorSpecified;}
        private void ResetrightIndicator() {rightIndicatorSpecified = false;}

        /// <summary>
        /// Lamp follows the same nullable-with-fallback pattern as field 5, falling back to
        /// LampState_None.
        /// </summary>
        private MainDrive.LampState? _lamp;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"lamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainDrive.LampState lamp
        {
            get { return _lamp ?? MainDrive.LampState.LampState_None; }
            set { _lamp = value; }
        }
        [XmlIgnore]
        public bool lampSpecified
        {
            get { return _lamp != null; }
            set { if (value == (_lamp == null)) _lamp = value ? this.lamp : (MainDrive.LampState?)null; }
        }
        private bool ShouldSerializelamp() {return lampSpecified;}
        private void Resetlamp() {lampSpecified = false;}

        /// <summary>
        /// Fields 6 to 11 are message references, with null meaning absent. speed, secondValue and
        /// latchTimer share the float wrapper type, while speedModifier uses the unsigned integer
        /// wrapper.
        /// </summary>
        private ValueFloat _speed;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"speed", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ValueFloat speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        /// <summary>
        /// Stored as a separate field 7 from speed; nothing in this class requires both to be set
        /// together.
        /// </summary>
        private Text _speedUnit;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"speedUnit", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public Text speedUnit
        {
            get { return _speedUnit; }
            set { _speedUnit = value; }
        }
        private ValueFloat _secondValue;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"secondValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ValueFloat secondValue
        {
            get { return _secondValue; }
            set { _secondValue = value; }
        }
        private Text _secondValueDescription;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"secondValueDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public Text secondValueDescription
        {
            get { return _secondValueDescription; }
            set { _secondValueDescription = value; }
        }
        private ValueFloat _latchTimer;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"latchTimer", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ValueFloat latchTimer
        {
            get { return _latchTimer; }
            set { _latchTimer = value; }
        }
        /// <summary>
        /// Unsigned wrapper, whereas maxSpeed at field 18 uses the signed integer wrapper.
        /// </summary>
        private ValueUInt32 _speedModifier;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"speedModifier", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ValueUInt32 speedModifier
        {
            get { return _speedModifier; }
            set { _speedModifier = value; }
        }
        /// <summary>
        /// Bool fields 12, 13, 15 and 16 use the same nullable scheme with false as the fallback.
        /// An unset flag therefore reads as false, exactly like an explicit false; only the
        /// Specified property distinguishes them.
        /// </summary>
        private bool? _latchEnable;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"latchEnable", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool latchEnable
        {
            get { return _latchEnable ?? false; }
            set { _latchEnable = value; }
        }
        [XmlIgnore]
        public bool latchEnableSpecified
        {
            get { return _latchEnable != null; }
            // Example: setting latchEnableSpecified to true on a fresh object stores false, so the
            // field is then serialized as an explicit false.
            set { if (value == (_latchEnable == null)) _latchEnable = value ? this.latchEnable : (bool?)null; }
        }
        private bool ShouldSerializelatchEnable() {return latchEnableSpecified;}
        private void ResetlatchEnable() {latchEnableSpecified = false;}

        /// <summary>
        /// Same pattern as latchEnable, at field 13.
        /// </summary>
        private bool? _isACOvertake;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"isACOvertake", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool isACOvertake
        {
            get { return _isACOvertake ?? false; }
            set { _isACOvertake = value; }
        }
        [XmlIgnore]
        public bool isACOvertakeSpecified
        {
            get { return _isACOvertake != null; }
            set { if (value == (_isACOvertake == null)) _isACOvertake = value ? this.isACOvertake : (bool?)null; }
        }
        private bool ShouldSerializeisACOvertake() {return isACOvertakeSpecified;}
        private void ResetisACOvertake() {isACOvertakeSpecified = false;}

        /// <summary>
        /// Icon reference, null when absent. It is stored independently of the isACOvertake flag,
        /// and this class does not link the two.
        /// </summary>
        private Icon _acOvertakeProfile;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"acOvertakeProfile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public Icon acOvertakeProfile
        {
            get { return _acOvertakeProfile; }
            set { _acOvertakeProfile = value; }
        }
        private bool? _showSpeedModifier;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"showSpeedModifier", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool showSpeedModifier
        {
            get { return _showSpeedModifier ?? false; }
            set { _showSpeedModifier = value; }
        }
        [XmlIgnore]
        public bool showSpeedModifierSpecified
        {
            get { return _showSpeedModifier != null; }
            set { if (value == (_showSpeedModifier == null)) _showSpeedModifier = value ? this.showSpeedModifier : (bool?)null; }
        }
        private bool ShouldSerializeshowSpeedModifier() {return showSpeedModifierSpecified;}
        private void ResetshowSpeedModifier() {showSpeedModifierSpecified = false;}

        /// <summary>
        /// Same bool pattern as the other flags, at field 16; it is independent of stepLatchBar at
        /// field 17.
        /// </summary>
        private bool? _showLatchBar;
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"showLatchBar", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool showLatchBar
        {
            get { return _showLatchBar ?? false; }
            set { _showLatchBar = value; }
        }
        [XmlIgnore]
        public bool showLatchBarSpecified
        {
            get { return _showLatchBar != null; }
            set { if (value == (_showLatchBar == null)) _showLatchBar = value ? this.showLatchBar : (bool?)null; }
        }
        private bool ShouldSerializeshowLatchBar() {return showLatchBarSpecified;}
        private void ResetshowLatchBar() {showLatchBarSpecified = false;}

        /// <summary>
        /// On the wire each step is shifted up by one; for example, StepLatchBar_0 is stored as 1,
        /// because 0 is reserved for StepLatchBar_None, which the getter returns when the field is
        /// unset.
        /// </summary>
        private MainDrive.StepLatchBar? _stepLatchBar;
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"stepLatchBar", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainDrive.StepLatchBar stepLatchBar
        {
            get { return _stepLatchBar ?? MainDrive.StepLatchBar.StepLatchBar_None; }
            set { _stepLatchBar = value; }
        }
        [XmlIgnore]
        public bool stepLatchBarSpecified
        {
            get { return _stepLatchBar != null; }
            set { if (value == (_stepLatchBar == null)) _stepLatchBar = value ? this.stepLatchBar : (MainDrive.StepLatchBar?)null; }
        }
        private bool ShouldSerializestepLatchBar() {return stepLatchBarSpecified;}
        private void ResetstepLatchBar() {stepLatchBarSpecified = false;}

        /// <summary>
        /// maxSpeed has the highest field number, 18. Any new member needs a number not already
        /// used in this class, because serialized data identifies fields by number.
        /// </summary>
        private ValueInt32 _maxSpeed;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"maxSpeed", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ValueInt32 maxSpeed
        {
            get { return _maxSpeed; }
            set { _maxSpeed = value; }
        }
        /// <summary>
        /// Nested enum contracts. Their ProtoEnum values must stay as listed, because serialized
        /// data stores only the integers.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"DriveScanner")]
        public enum DriveScanner
        {
            /// <summary>
            /// Value 0 is the fallback the property getter returns when the field is unset.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_None", Value=0)]
            DriveScanner_None = 0,
            /// <summary>
            /// Values 1 to 8 follow the name suffixes in ascending order, in steps of 45.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_0Grad", Value=1)]
            DriveScanner_0Grad = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_45Grad", Value=2)]
            DriveScanner_45Grad = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_90Grad", Value=3)]
            DriveScanner_90Grad = 3,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_135Grad", Value=4)]
            DriveScanner_135Grad = 4,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_180Grad", Value=5)]
            DriveScanner_180Grad = 5,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_225Grad", Value=6)]
            DriveScanner_225Grad = 6,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_270Grad", Value=7)]
            DriveScanner_270Grad = 7,
            [global::ProtoBuf.ProtoEnum(Name=@"DriveScanner_315Grad", Value=8)]
            DriveScanner_315Grad = 8
        }

        /// <summary>
        /// IndicatorState and LampState share the same three values. None (0) is the unset fallback
        /// and is distinct from Off (2).
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"IndicatorState")]
        public enum IndicatorState
        {
            [global::ProtoBuf.ProtoEnum(Name=@"IndicatorState_None", Value=0)]
            IndicatorState_None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"IndicatorState_On", Value=1)]
            IndicatorState_On = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"IndicatorState_Off", Value=2)]
            IndicatorState_Off = 2
        }

        [global::ProtoBuf.ProtoContract(Name=@"LampState")]
        public enum LampState
        {
            [global::ProtoBuf.ProtoEnum(Name=@"LampState_None", Value=0)]
            LampState_None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"LampState_On", Value=1)]
            LampState_On = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"LampState_Off", Value=2)]
            LampState_Off = 2
        }

        /// <summary>
        /// The seven steps map to wire values 1 to 7.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"StepLatchBar")]
        public enum StepLatchBar
        {
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_None", Value=0)]
            StepLatchBar_None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_0", Value=1)]
            StepLatchBar_0 = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_1", Value=2)]
            StepLatchBar_1 = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_2", Value=3)]
            StepLatchBar_2 = 3,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_3", Value=4)]
            StepLatchBar_3 = 4,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_4", Value=5)]
            StepLatchBar_4 = 5,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_5", Value=6)]
            StepLatchBar_5 = 6,
            [global::ProtoBuf.ProtoEnum(Name=@"StepLatchBar_6", Value=7)]
            StepLatchBar_6 = 7
        }

        /// <summary>
        /// Holds fields read from the wire that this contract does not declare, so they can be
        /// written back out when the object is serialized again.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so it is not part of the class's public surface. With
        /// createIfMissing false, it returns the current object, which is null until something has
        /// been stored.
        /// </summary>
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
