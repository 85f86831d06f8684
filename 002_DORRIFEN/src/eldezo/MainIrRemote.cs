				
/*
 * Holds a protobuf-net message for an IR remote. It has two title fields at numbers 1 and 2,
 * twenty-one IrRemoteButton sub-messages at numbers 3 to 23, and a directSendActive boolean at 24.
 * Each sub-message field is a plain reference where null means absent, so its getter returns null
 * rather than a default and callers must check before dereferencing. Only directSendActive uses
 * the nullable-plus-Specified pattern, since a bool cannot itself be null. Unknown fields read
 * from the wire survive round trips through the extension object.
 */
namespace eldezo
{
  [global::ProtoBuf.ProtoContract(Name=@"MainIrRemote")]
  public class MainIrRemote : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Title and button fields start as null, which the serializer treats as absent and does not
    /// write.
    /// </summary>
    private jalvetia_ex1_common_datatypes.Text _title = null;
    private jalvetia_ex1_common_datatypes.TextAsString _userTitle = null;
    /// <summary>
    /// Each button slot holds its own IrRemoteButton reference. Assigning one instance to two slots
    /// writes it twice, once under each field number, and reading the data back yields two separate
    /// objects.
    /// </summary>
    private eldezo.IrRemoteButton _onOff = null;
    private eldezo.IrRemoteButton _channelUp = null;
    private eldezo.IrRemoteButton _channelDown = null;
    private eldezo.IrRemoteButton _volumeUp = null;
    private eldezo.IrRemoteButton _volumeDown = null;
    private eldezo.IrRemoteButton _number0 = null;
    private eldezo.IrRemoteButton _number1 = null;
    private eldezo.IrRemoteButton _number2 = null;
    private eldezo.IrRemoteButton _number3 = null;
    private eldezo.IrRemoteButton _number4 = null;
    private eldezo.IrRemoteButton _number5 = null;
    private eldezo.IrRemoteButton _number6 = null;
    private eldezo.IrRemoteButton _number7 = null;
    private eldezo.IrRemoteButton _number8 = null;
    private eldezo.IrRemoteButton _number9 = null;
    private eldezo.IrRemoteButton _exit = null;
    private eldezo.IrRemoteButton _enter = null;
    private eldezo.IrRemoteButton _mode = null;
    private eldezo.IrRemoteButton _home = null;
    private eldezo.IrRemoteButton _step2 = null;
    private eldezo.IrRemoteButton _directSend = null;
    private bool? _directSendActive = null;
    /// <summary>
    /// Keeps fields from the wire whose numbers are not 1 to 24, so they are written back out when
    /// this message is serialized again.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// DefaultValue(null) together with the null backing field marks null as this member's default,
    /// and a null title is left out of the output.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.Text title
    {
      // Returns null when the field was absent on read; there is no fallback object.
      get { return _title; }
      set { _title = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"userTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.TextAsString userTitle
    {
      get { return _userTitle; }
      set { _userTitle = value; }
    }
    /// <summary>
    /// Field numbers 3 to 23 follow the button order below. Renumbering any of them would stop data
    /// written with the old numbers from being read into the same members.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"onOff", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton onOff
    {
      get { return _onOff; }
      set { _onOff = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"channelUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton channelUp
    {
      get { return _channelUp; }
      set { _channelUp = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"channelDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton channelDown
    {
      get { return _channelDown; }
      set { _channelDown = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"volumeUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton volumeUp
    {
      get { return _volumeUp; }
      set { _volumeUp = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"volumeDown", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton volumeDown
    {
      get { return _volumeDown; }
      set { _volumeDown = value; }
    }
    /// <summary>
    /// number0 through number9 take consecutive field numbers 8 to 17, so each digit equals its
    /// field number minus 8; for example, number5 is field 13.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"number0", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number0
    {
      get { return _number0; }
      set { _number0 = value; }
    }
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"number1", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number1
    {
      get { return _number1; }
      set { _number1 = value; }
    }
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"number2", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number2
    {
      get { return _number2; }
      set { _number2 = value; }
    }
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"number3", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number3
    {
      get { return _number3; }
      set { _number3 = value; }
    }
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"number4", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number4
    {
      get { return _number4; }
      set { _number4 = value; }
    }
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"number5", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number5
    {
      get { return _number5; }
      set { _number5 = value; }
    }
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"number6", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number6
    {
      get { return _number6; }
      set { _number6 = value; }
    }
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"number7", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number7
    {
      get { return _number7; }
      set { _number7 = value; }
    }
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"number8", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number8
    {
      get { return _number8; }
      set { _number8 = value; }
    }
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"number9", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton number9
    {
      get { return _number9; }
      set { _number9 = value; }
    }
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"exit", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton exit
    {
      get { return _exit; }
      set { _exit = value; }
    }
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"enter", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton enter
    {
      get { return _enter; }
      set { _enter = value; }
    }
    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"mode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton mode
    {
      get { return _mode; }
      set { _mode = value; }
    }
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"home", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton home
    {
      get { return _home; }
      set { _home = value; }
    }
    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"step2", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton step2
    {
      get { return _step2; }
      set { _step2 = value; }
    }
    /// <summary>
    /// directSend is the button sub-message. The separate boolean directSendActive at field 24 is a
    /// different member and is not derived from it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"directSend", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public eldezo.IrRemoteButton directSend
    {
      get { return _directSend; }
      set { _directSend = value; }
    }
    /// <summary>
    /// Absent and false both read as false through this getter; use directSendActiveSpecified to
    /// tell them apart.
    /// </summary>
    [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"directSendActive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool directSendActive
    {
      get { return _directSendActive ?? default(bool); }
      set { _directSendActive = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool directSendActiveSpecified
    {
      get { return _directSendActive != null; }
      set
      {
        // Only a change of presence does anything. True on an absent value stores false and makes
        // it present, while false on a present value resets it to null.
        if (value == (_directSendActive == null))
          _directSendActive = value ? this.directSendActive : (bool?)null;
      }
    }
    /// <summary>
    /// Lets the serializer omit field 24 whenever the value was never set or has been reset, even
    /// though the getter still returns false.
    /// </summary>
    private bool ShouldSerializedirectSendActive() { return directSendActiveSpecified; }
    private void ResetdirectSendActive() { directSendActiveSpecified = false; }
    /// <summary>
    /// Creates the unknown-field store only when createIfMissing is true; otherwise it hands back
    /// whatever store already exists.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
