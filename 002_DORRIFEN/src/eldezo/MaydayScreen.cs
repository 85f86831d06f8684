				
/*
 * Holds a protobuf-net message with one optional text field at number 1. A null reference means
 * the field is absent and is not written, and unknown fields read from the wire are kept in the
 * extension object.
 */
namespace eldezo
{
  [global::ProtoBuf.ProtoContract(Name=@"MaydayScreen")]
  public class MaydayScreen : global::ProtoBuf.IExtensible
  {
    private jalvetia_ex1_common_datatypes.Text _text = null;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"text", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public jalvetia_ex1_common_datatypes.Text text
    {
      get { return _text; }
      set { _text = value; }
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
