/*
 * A protobuf-net message with two repeated uint lists (fields 1 and 4) and four optional scalars
 * (fields 2, 3, 5, 6). Each optional scalar keeps a nullable backing field, so an unset value can
 * be told apart from 0 or false, and the Specified, ShouldSerialize and Reset members expose that
 * state to serializers.
 */
namespace jalvetia.x1menutree.v00
{
  [global::ProtoBuf.ProtoContract(Name=@"X1RefTable")]
  public class X1RefTable : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// The list instance is created once and never replaced, so deserialization adds to it and
    /// callers clear or fill it in place.
    /// </summary>
    private readonly global::System.Collections.Generic.List<uint> _values = new global::System.Collections.Generic.List<uint>();
    /// <summary>
    /// TwosComplement writes each uint as a plain varint; an empty list writes nothing for field 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"values", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<uint> values
    {
      get { return _values; }
    }

    /// <summary>
    /// Null means absent from the message; the getter then reports 0, so check
    /// rangeMinDependencySpecified to tell an explicit 0 apart.
    /// </summary>
    private uint? _rangeMinDependency;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rangeMinDependency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint rangeMinDependency
    {
      get { return _rangeMinDependency ?? default(uint); }
      set { _rangeMinDependency = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool rangeMinDependencySpecified
    {
      get { return _rangeMinDependency != null; }
      // Acts only when the requested state differs from the current one: setting true on an unset
      // field stores the getter's value, 0, making it present; setting false clears it; repeating
      // the current state changes nothing.
      set { if (value == (_rangeMinDependency == null)) _rangeMinDependency = value ? this.rangeMinDependency : (uint?)null; }
    }
    /// <summary>
    /// Found by name by the serializer, so the field is written only when a value is set; Reset
    /// marks it unset.
    /// </summary>
    private bool ShouldSerializerangeMinDependency() { return rangeMinDependencySpecified; }
    private void ResetrangeMinDependency() { rangeMinDependencySpecified = false; }

    private uint? _rangeMaxDependency;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"rangeMaxDependency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint rangeMaxDependency
    {
      get { return _rangeMaxDependency ?? default(uint); }
      set { _rangeMaxDependency = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool rangeMaxDependencySpecified
    {
      get { return _rangeMaxDependency != null; }
      set { if (value == (_rangeMaxDependency == null)) _rangeMaxDependency = value ? this.rangeMaxDependency : (uint?)null; }
    }
    private bool ShouldSerializerangeMaxDependency() { return rangeMaxDependencySpecified; }
    private void ResetrangeMaxDependency() { rangeMaxDependencySpecified = false; }

    private readonly global::System.Collections.Generic.List<uint> _enabledValues = new global::System.Collections.Generic.List<uint>();
    [global::ProtoBuf.ProtoMember(4, Name=@"enabledValues", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<uint> enabledValues
    {
      get { return _enabledValues; }
    }

    private bool? _valueIsMinDependency;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"valueIsMinDependency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool valueIsMinDependency
    {
      get { return _valueIsMinDependency ?? default(bool); }
      set { _valueIsMinDependency = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool valueIsMinDependencySpecified
    {
      get { return _valueIsMinDependency != null; }
      // Same pattern for a bool: setting Specified to true on an unset field stores false.
      set { if (value == (_valueIsMinDependency == null)) _valueIsMinDependency = value ? this.valueIsMinDependency : (bool?)null; }
    }
    private bool ShouldSerializevalueIsMinDependency() { return valueIsMinDependencySpecified; }
    private void ResetvalueIsMinDependency() { valueIsMinDependencySpecified = false; }

    private bool? _valueIsMaxDependency;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"valueIsMaxDependency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool valueIsMaxDependency
    {
      get { return _valueIsMaxDependency ?? default(bool); }
      set { _valueIsMaxDependency = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool valueIsMaxDependencySpecified
    {
      get { return _valueIsMaxDependency != null; }
      set { if (value == (_valueIsMaxDependency == null)) _valueIsMaxDependency = value ? this.valueIsMaxDependency : (bool?)null; }
    }
    private bool ShouldSerializevalueIsMaxDependency() { return valueIsMaxDependencySpecified; }
    private void ResetvalueIsMaxDependency() { valueIsMaxDependencySpecified = false; }
    /// <summary>
    /// Holds fields not declared here that arrive during deserialization, so they can be written
    /// back out; created only when GetExtensionObject is called with createIfMissing true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
