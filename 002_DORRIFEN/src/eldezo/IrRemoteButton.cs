				
/*
 * Holds a protobuf-net message with two optional booleans, notProgrammed and selected. Their
 * nullable backing fields separate an absent field from an explicit false. Getters return false
 * when a field is absent, and the Specified flags and ShouldSerialize methods decide whether each
 * field is written.
 */
namespace eldezo
{
  [global::ProtoBuf.ProtoContract(Name=@"IrRemoteButton")]
  public class IrRemoteButton : global::ProtoBuf.IExtensible
  {
    private bool? _notProgrammed = null;
    private bool? _selected = null;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"notProgrammed", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool notProgrammed
    {
      get { return _notProgrammed ?? default(bool); }
      set { _notProgrammed = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool notProgrammedSpecified
    {
      get { return _notProgrammed != null; }
      set
      {
        // Setting true on an absent field stores false and marks it present. Setting false drops
        // it back to null, so a later write omits field 1.
        if (value == (_notProgrammed == null))
          _notProgrammed = value ? this.notProgrammed : (bool?)null;
      }
    }
    private bool ShouldSerializenotProgrammed() { return notProgrammedSpecified; }
    private void ResetnotProgrammed() { notProgrammedSpecified = false; }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"selected", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool selected
    {
      get { return _selected ?? default(bool); }
      set { _selected = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    public bool selectedSpecified
    {
      get { return _selected != null; }
      set
      {
        if (value == (_selected == null))
          _selected = value ? this.selected : (bool?)null;
      }
    }
    /// <summary>
    /// Example: selected = false makes selectedSpecified true and writes field 2 with false, while
    /// an untouched instance writes nothing.
    /// </summary>
    private bool ShouldSerializeselected() { return selectedSpecified; }
    private void Resetselected() { selectedSpecified = false; }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
