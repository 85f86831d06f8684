/*
 * Declares a message contract with no members of its own; any incoming fields are stored in the
 * extension object and kept on re-serialization.
 */
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;
	[global::ProtoBuf.ProtoContractAttribute(Name=@"MainSpecial")]
	public class MainSpecial : global::ProtoBuf.IExtensible
	{
		public MainSpecial() {}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
