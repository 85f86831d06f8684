/*
 * Declares a message contract with no members of its own; incoming fields are kept in the
 * extension object and survive re-serialization.
 */
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;
	[global::ProtoBuf.ProtoContractAttribute(Name=@"MainFourWayAction")]
	public class MainFourWayAction : global::ProtoBuf.IExtensible
	{
		public MainFourWayAction() {}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
