				
/*
 * Holds a protobuf-net message with four optional fields, up, down, left and right, each carrying
 * an IDIState value. Each field has a nullable backing value, so a field that was never set is
 * distinct from one set to IDIState_None. The getter falls back to IDIState_None, the matching
 * Specified flag reports presence, and ShouldSerialize lets the serializer skip absent fields.
 * Field numbers 1 to 4 fix the wire layout, and unknown fields read from the wire are kept in the
 * extension object.
 */
namespace eldezo
{
  [global::ProtoBuf.ProtoContract(Name=@"InputDeviceIndication")]
  public class InputDeviceIndication : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// A null backing field means the field is absent; the four directions are independent, so any
    /// subset of them may be present.
    /// </summary>
    private eldezo.InputDeviceIndication.IDIState? _up = null;
    private eldezo.InputDeviceIndication.IDIState? _down = null;
    private eldezo.InputDeviceIndication.IDIState? _left = null;
    private eldezo.InputDeviceIndication.IDIState? _right = null;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"up", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.InputDeviceIndication.IDIState up
    {
      // Returns IDIState_None when absent, so reading up alone cannot tell an unset field from one
      // explicitly set to IDIState_None.
      get { return _up ?? InputDeviceIndication.IDIState.IDIState_None; }
      set { _up = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool upSpecified
    {
      get { return _up != null; }
      set
      {
        // Acts only when the requested state differs from the current one. True on an absent field
        // stores the current getter value, IDIState_None (0), and makes the field present. False
        // on a present field clears it back to null. Repeating the same value changes nothing.
        if (value == (_up == null))
          _up = value ? this.up : (eldezo.InputDeviceIndication.IDIState?)null;
      }
    }
    /// <summary>
    /// Example: a new instance writes no field 1, but after up = IDIState_None it writes field 1
    /// with the value 0.
    /// </summary>
    private bool ShouldSerializeup() { return upSpecified; }
    private void Resetup() { upSpecified = false; }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"down", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.InputDeviceIndication.IDIState down
    {
      get { return _down ?? InputDeviceIndication.IDIState.IDIState_None; }
      set { _down = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool downSpecified
    {
      get { return _down != null; }
      set
      {
        if (value == (_down == null))
          _down = value ? this.down : (eldezo.InputDeviceIndication.IDIState?)null;
      }
    }
    private bool ShouldSerializedown() { return downSpecified; }
    private void Resetdown() { downSpecified = false; }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"left", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.InputDeviceIndication.IDIState left
    {
      get { return _left ?? InputDeviceIndication.IDIState.IDIState_None; }
      set { _left = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool leftSpecified
    {
      get { return _left != null; }
      set
      {
        if (value == (_left == null))
          _left = value ? this.left : (eldezo.InputDeviceIndication.IDIState?)null;
      }
    }
    private bool ShouldSerializeleft() { return leftSpecified; }
    private void Resetleft() { leftSpecified = false; }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"right", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public eldezo.InputDeviceIndication.IDIState right
    {
      get { return _right ?? InputDeviceIndication.IDIState.IDIState_None; }
      set { _right = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool rightSpecified
    {
      get { return _right != null; }
      set
      {
        if (value == (_right == null))
          _right = value ? this.right : (eldezo.InputDeviceIndication.IDIState?)null;
      }
    }
    private bool ShouldSerializeright() { return rightSpecified; }
    private void Resetright() { rightSpecified = false; }
    /// <summary>
    /// Creates the holder for unknown fields only when createIfMissing is true, so a message
    /// without extra fields carries no extension object.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    /// <summary>
    /// TwosComplement writes these as plain varint integers; for example, IDIState_Debounce goes on
    /// the wire as 3.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"IDIState")]
    public enum IDIState
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"IDIState_None", Value=0)]
      IDIState_None = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"IDIState_Inactive", Value=1)]
      IDIState_Inactive = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"IDIState_Active", Value=2)]
      IDIState_Active = 2,
            
      [global::ProtoBuf.ProtoEnum(Name=@"IDIState_Debounce", Value=3)]
      IDIState_Debounce = 3
    }
  
  }
  
}
