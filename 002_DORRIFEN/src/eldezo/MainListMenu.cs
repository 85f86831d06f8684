/*
 * Defines two protobuf-net message contracts for a list menu. ListMenuLine describes one row: its
 * text, an optional user text, a row kind, and active and underlined flags. MainListMenu carries a
 * title, seven ListMenuLine slots, a scanner position, index and line-count values, IR code
 * counters and a scroll-bar flag. It holds ListMenuLine objects directly, so serializing a menu
 * writes each non-null line as a nested message. Each optional scalar sits in a nullable backing
 * field and has four helpers: a public property that falls back to a default, a Specified flag
 * that reports or clears presence, and private ShouldSerialize and Reset hooks that tie that
 * presence to serialization.
 */
using jalvetia_ex1_common_datatypes;
namespace eldezo {
  
  /// <summary>
  /// One row of a list menu as a protobuf message. The tag numbers 1 to 5 identify each field in
  /// the binary format, so a property can be renamed safely. Changing a number or a DataFormat
  /// breaks compatibility with data written by the other side.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"ListMenuLine")]
  public class ListMenuLine : global::ProtoBuf.IExtensible
  {
    private Text _text;
    /// <summary>
    /// Null means the field was never set or was cleared. The public type property hides this by
    /// returning ListeItemType_None, so use typeSpecified to tell an explicitly sent None from an
    /// absent one.
    /// </summary>
    private eldezo.ListMenuLine.ListeItemType? _type;
    private bool? _active;
    private TextAsString _userText;
    private bool? _underlined;

    /// <summary>
    /// Message-typed members need no Specified flag, because the reference itself marks presence.
    /// protobuf-net leaves a null reference out of the output.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Text text
    {
      get { return _text; }
      set { _text = value; }
    }

    /// <summary>
    /// TwosComplement writes the enum's integer value as a plain varint. ListeItemType only has
    /// non-negative values, from 0 to 3.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.ListMenuLine.ListeItemType type
    {
      get { return _type ?? eldezo.ListMenuLine.ListeItemType.ListeItemType_None; }
      set { _type = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool typeSpecified
    {
      get { return this._type != null; }
      set
      {
        // Only a change of presence does anything. The test is true when setting true on a null
        // field or false on a set field. For example, if _type is null, setting typeSpecified =
        // true stores this.type, which is ListeItemType_None, so None is now written explicitly.
        // Setting typeSpecified = false then returns _type to null. Setting true on a field that
        // is already set keeps its value.
        if (value == (this._type == null))
          this._type = value? this.type : (eldezo.ListMenuLine.ListeItemType?)null;
      }
    }
    /// <summary>
    /// protobuf-net and ComponentModel find the ShouldSerializeX and ResetX methods by name through
    /// reflection, so these private methods have no callers here. Renaming them or the property
    /// silently changes what gets written.
    /// </summary>
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"active", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool active
    {
      // Returns false both when the field is absent and when false was sent; activeSpecified tells
      // the two apart.
      get { return _active ?? false; }
      set { _active = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool activeSpecified
    {
      get { return this._active != null; }
      set
      {
        if (value == (this._active == null))
          this._active = value? this.active : (bool?)null;
      }
    }
    private bool ShouldSerializeactive() { return activeSpecified; }
    private void Resetactive() { activeSpecified = false; }

    /// <summary>
    /// userText is a TextAsString reference that is null when not sent. It sits alongside the Text
    /// in tag 1, and nothing here makes the two exclusive, so both can be present at once.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"userText", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public TextAsString userText
    {
      get { return _userText; }
      set { _userText = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"underlined", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool underlined
    {
      // underlined follows the same nullable pattern as active: it reads false by default and is
      // written only while underlinedSpecified is true.
      get { return _underlined ?? false; }
      set { _underlined = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool underlinedSpecified
    {
      get { return this._underlined != null; }
      set
      {
        if (value == (this._underlined == null))
          this._underlined = value? this.underlined : (bool?)null;
      }
    }
    private bool ShouldSerializeunderlined() { return underlinedSpecified; }
    private void Resetunderlined() { underlinedSpecified = false; }
    /// <summary>
    /// Holds fields read from the wire that this contract has no member for, so re-serializing a
    /// decoded line can write them back out.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// With createIfMissing false this returns the current holder, possibly null, without
    /// allocating one; with true it creates the holder on first use.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

      /// <summary>
      /// The kind of row. Value 0 is the fallback the type getter reports when the field is absent.
      /// </summary>
      [global::ProtoBuf.ProtoContract(Name=@"ListeItemType")]
      public enum ListeItemType
      {
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeItemType_None", Value=0)]
        ListeItemType_None = 0,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeItemType_Submenu", Value=1)]
        ListeItemType_Submenu = 1,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeItemType_Checkbox", Value=2)]
        ListeItemType_Checkbox = 2,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeItemType_Checked", Value=3)]
        ListeItemType_Checked = 3
      }
  
  }
  
  /// <summary>
  /// The whole list-menu state in one message. Tag numbers do not follow declaration order:
  /// listTitle is 1, line1 to line7 are 2 to 8, scanner is 9, index 10, lineCount 11, noScrollBar
  /// 12, irCodeCount 13, irCodeIndex 14 and userlistTitle 15.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"MainListMenu")]
  public class MainListMenu : global::ProtoBuf.IExtensible
  {
    private Text _listTitle;
    private TextAsString _userlistTitle;
    /// <summary>
    /// The IR code counters are ValueUInt32 wrapper messages, so each one is null when not sent
    /// rather than zero.
    /// </summary>
    private ValueUInt32 _irCodeCount;
    private ValueUInt32 _irCodeIndex;
    /// <summary>
    /// The seven lines are fixed slots rather than a repeated field. A null slot is simply not
    /// serialized, so readers must null-check each line before using it.
    /// </summary>
    private ListMenuLine _line1;
    private ListMenuLine _line2;
    private ListMenuLine _line3;
    private ListMenuLine _line4;
    private ListMenuLine _line5;
    private ListMenuLine _line6;
    private ListMenuLine _line7;
    /// <summary>
    /// Null when absent; the scanner getter then reports ListeMenuScanner_None.
    /// </summary>
    private eldezo.MainListMenu.ListeMenuScanner? _scanner;
    /// <summary>
    /// index and lineCount are wrapped ValueInt32 messages, so an unsent value shows up as a null
    /// reference, not as 0.
    /// </summary>
    private ValueInt32 _index;
    private ValueInt32 _lineCount;
    private bool? _noScrollBar;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"listTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Text listTitle
    {
      get { return _listTitle; }
      set { _listTitle = value; }
    }

    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"userlistTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public TextAsString userlistTitle
    {
      get { return _userlistTitle; }
      set { _userlistTitle = value; }
    }

    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"irCodeCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ValueUInt32 irCodeCount
    {
      get { return _irCodeCount; }
      set { _irCodeCount = value; }
    }

    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"irCodeIndex", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ValueUInt32 irCodeIndex
    {
      get { return _irCodeIndex; }
      set { _irCodeIndex = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"line1", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line1
    {
      get { return _line1; }
      set { _line1 = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"line2", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line2
    {
      get { return _line2; }
      set { _line2 = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"line3", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line3
    {
      get { return _line3; }
      set { _line3 = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"line4", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line4
    {
      get { return _line4; }
      set { _line4 = value; }
    }

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"line5", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line5
    {
      get { return _line5; }
      set { _line5 = value; }
    }

    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"line6", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line6
    {
      get { return _line6; }
      set { _line6 = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"line7", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ListMenuLine line7
    {
      get { return _line7; }
      set { _line7 = value; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"scanner", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.MainListMenu.ListeMenuScanner scanner
    {
      get { return _scanner ?? eldezo.MainListMenu.ListeMenuScanner.ListeMenuScanner_None; }
      set { _scanner = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool scannerSpecified
    {
      get { return this._scanner != null; }
      set
      {
        // Setting scannerSpecified to true on an absent field stores ListeMenuScanner_None
        // explicitly, and setting it to false clears the field to null. Any other call changes
        // nothing.
        if (value == (this._scanner == null))
          this._scanner = value? this.scanner : (eldezo.MainListMenu.ListeMenuScanner?)null;
      }
    }
    private bool ShouldSerializescanner() { return scannerSpecified; }
    private void Resetscanner() { scannerSpecified = false; }

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ValueInt32 index
    {
      get { return _index; }
      set { _index = value; }
    }

    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"lineCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ValueInt32 lineCount
    {
      get { return _lineCount; }
      set { _lineCount = value; }
    }

    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"noScrollBar", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool noScrollBar
    {
      // Reads false both when the field is absent and when false was sent; check
      // noScrollBarSpecified to tell these apart.
      get { return _noScrollBar ?? false; }
      set { _noScrollBar = value; }
    }
  
    [global::System.Xml.Serialization.XmlIgnore]
    public bool noScrollBarSpecified
    {
      get { return this._noScrollBar != null; }
      set
      {
        if (value == (this._noScrollBar == null))
          this._noScrollBar = value? this.noScrollBar : (bool?)null;
      }
    }
    private bool ShouldSerializenoScrollBar() { return noScrollBarSpecified; }
    private void ResetnoScrollBar() { noScrollBarSpecified = false; }
    /// <summary>
    /// The unknown-field store for the menu itself, separate from the stores inside each
    /// ListMenuLine.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

      /// <summary>
      /// The scanner position, with values 0 to 8. None, value 0, is the default reported for an
      /// absent field.
      /// </summary>
      [global::ProtoBuf.ProtoContract(Name=@"ListeMenuScanner")]
      public enum ListeMenuScanner
      {
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_None", Value=0)]
        ListeMenuScanner_None = 0,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line1", Value=1)]
        ListeMenuScanner_Line1 = 1,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line2", Value=2)]
        ListeMenuScanner_Line2 = 2,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line3", Value=3)]
        ListeMenuScanner_Line3 = 3,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line4", Value=4)]
        ListeMenuScanner_Line4 = 4,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line5", Value=5)]
        ListeMenuScanner_Line5 = 5,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line6", Value=6)]
        ListeMenuScanner_Line6 = 6,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line7", Value=7)]
        ListeMenuScanner_Line7 = 7,
              
        [global::ProtoBuf.ProtoEnum(Name=@"ListeMenuScanner_Line8", Value=8)]
        ListeMenuScanner_Line8 = 8
      }
  
  }
}
