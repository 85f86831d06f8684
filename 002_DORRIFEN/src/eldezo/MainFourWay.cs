/*
 * Defines a protobuf-net message for a four-direction control. It has two optional enum fields
 * (scanner and action), four IconOrText slots for up, right, down and left, two title fields of
 * types Text and TextAsString, and a center icon. The enum fields use nullable backing fields with
 * Specified, ShouldSerialize and Reset members, so unset values are left out, while reference
 * fields use null as absence. An extension object keeps undeclared fields across a read and a
 * later write.
 */
using jalvetia_ex1_common_datatypes;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eldezo
{
    [global::ProtoBuf.ProtoContract(Name=@"MainFourWay")]
    public class MainFourWay : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// An unset scanner reads as FourWayScanner_None (0); scannerSpecified distinguishes that
        /// from an explicitly stored None.
        /// </summary>
        private MainFourWay.FourWayScanner? _scanner;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"scanner", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainFourWay.FourWayScanner scanner
        {
            get { return _scanner ?? MainFourWay.FourWayScanner.FourWayScanner_None; }
            set { _scanner = value; }
        }
        [XmlIgnore]
        public bool scannerSpecified
        {
            get { return _scanner != null; }
            // Only a change of presence has an effect: true on an unset field stores
            // FourWayScanner_None, and false on a set field clears it.
            set { if (value == (_scanner == null)) _scanner = value ? this.scanner : (MainFourWay.FourWayScanner?)null; }
        }
        private bool ShouldSerializescanner() {return scannerSpecified;}
        private void Resetscanner() {scannerSpecified = false;}

        private MainFourWay.FourWayAction? _action;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"action", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MainFourWay.FourWayAction action
        {
            // The action field's enum names its members FourWayCenterState_*, so the fallback here
            // is FourWayCenterState_None, value 0.
            get { return _action ?? MainFourWay.FourWayAction.FourWayCenterState_None; }
            set { _action = value; }
        }
        [XmlIgnore]
        public bool actionSpecified
        {
            get { return _action != null; }
            set { if (value == (_action == null)) _action = value ? this.action : (MainFourWay.FourWayAction?)null; }
        }
        private bool ShouldSerializeaction() {return actionSpecified;}
        private void Resetaction() {actionSpecified = false;}

        /// <summary>
        /// Directions use fields 3 to 6 in the order up, right, down, left, which matches values 1
        /// to 4 of both nested enums.
        /// </summary>
        private IconOrText _up;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"up", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IconOrText up
        {
            get { return _up; }
            set { _up = value; }
        }
        private IconOrText _right;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"right", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IconOrText right
        {
            get { return _right; }
            set { _right = value; }
        }
        private IconOrText _down;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"down", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IconOrText down
        {
            get { return _down; }
            set { _down = value; }
        }
        private IconOrText _left;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"left", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public IconOrText left
        {
            get { return _left; }
            set { _left = value; }
        }
        /// <summary>
        /// Fields 7 and 8 have different types and are set or left absent independently, since this
        /// class enforces no choice between them.
        /// </summary>
        private Text _titleId;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"titleId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public Text titleId
        {
            get { return _titleId; }
            set { _titleId = value; }
        }
        private TextAsString _titleString;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"titleString", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public TextAsString titleString
        {
            get { return _titleString; }
            set { _titleString = value; }
        }
        /// <summary>
        /// Center icon at field 9, null when absent.
        /// </summary>
        private Icon _centerIcon;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"centerIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public Icon centerIcon
        {
            get { return _centerIcon; }
            set { _centerIcon = value; }
        }
        /// <summary>
        /// Wire values 1 to 4 follow the direction order of fields 3 to 6; 0 is the unset fallback.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"FourWayAction")]
        public enum FourWayAction
        {
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayCenterState_None", Value=0)]
            FourWayCenterState_None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayCenterState_Up", Value=1)]
            FourWayCenterState_Up = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayCenterState_Right", Value=2)]
            FourWayCenterState_Right = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayCenterState_Down", Value=3)]
            FourWayCenterState_Down = 3,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayCenterState_Left", Value=4)]
            FourWayCenterState_Left = 4
        }

        /// <summary>
        /// Uses the same numbering as FourWayAction, but as a separate enum type, so converting
        /// between the two needs an explicit cast.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"FourWayScanner")]
        public enum FourWayScanner
        {
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayScanner_None", Value=0)]
            FourWayScanner_None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayScanner_Up", Value=1)]
            FourWayScanner_Up = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayScanner_Right", Value=2)]
            FourWayScanner_Right = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayScanner_Down", Value=3)]
            FourWayScanner_Down = 3,
            [global::ProtoBuf.ProtoEnum(Name=@"FourWayScanner_Left", Value=4)]
            FourWayScanner_Left = 4
        }

        /// <summary>
        /// Keeps fields from the wire that this contract does not declare, so they survive
        /// re-serialization; it is reached only through the explicit interface method below.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
