/*
 * Declares an empty message contract; any fields received are held only in the extension object
 * and are written back when serialized.
 */
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;

	[global::ProtoBuf.ProtoContractAttribute(Name=@"MainJitterbug")]
	public class MainJitterbug : global::ProtoBuf.IExtensible
	{
		public MainJitterbug() {}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
