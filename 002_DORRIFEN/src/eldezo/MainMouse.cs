/*
 * Defines a protobuf-net message of four Icon members, four direction Text members and an optional
 * ActiveDirection enum. Icon and Text members are null when absent and are then left out of the
 * output. The enum uses a nullable backing field, so an unset direction reads as
 * ActiveDirection_None and activeDirectionSpecified tells it apart from an explicit None. Unknown
 * incoming fields are kept in the extension object.
 */
using jalvetia_ex1_common_datatypes;
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;
	[global::ProtoBuf.ProtoContractAttribute(Name=@"MainMouse")]
	public class MainMouse : global::ProtoBuf.IExtensible
	{
		public MainMouse() {}

		/// <summary>
		/// All four icons default to null. A null icon is not written, so readers must check each
		/// one before using it.
		/// </summary>
		private Icon _mouseIcon;
		[global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"mouseIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Icon mouseIcon
		{
			get { return _mouseIcon; }
			set { _mouseIcon = value; }
		}
		private Icon _rightButtonIcon;
		[global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"rightButtonIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Icon rightButtonIcon
		{
			get { return _rightButtonIcon; }
			set { _rightButtonIcon = value; }
		}
		private Icon _leftButtonIcon;
		[global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"leftButtonIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Icon leftButtonIcon
		{
			get { return _leftButtonIcon; }
			set { _leftButtonIcon = value; }
		}
		private Icon _centerButtonIcon;
		[global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"centerButtonIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Icon centerButtonIcon
		{
			get { return _centerButtonIcon; }
			set { _centerButtonIcon = value; }
		}
		/// <summary>
		/// The text tags run up 5, left 6, right 7, down 8. That is each ActiveDirection value plus
		/// 4: Up=1 maps to tag 5 and Down=4 maps to tag 8.
		/// </summary>
		private Text _upText;
		[global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"upText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text upText
		{
			get { return _upText; }
			set { _upText = value; }
		}
		private Text _leftText;
		[global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"leftText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text leftText
		{
			get { return _leftText; }
			set { _leftText = value; }
		}
		private Text _rightText;
		[global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"rightText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text rightText
		{
			get { return _rightText; }
			set { _rightText = value; }
		}
		private Text _downText;
		[global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"downText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text downText
		{
			get { return _downText; }
			set { _downText = value; }
		}
		/// <summary>
		/// Stores fields received without a matching member. They are created lazily, only when
		/// createIfMissing is true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		/// <summary>
		/// Tag 9, declared after the extension object; declaration order has no effect on the wire.
		/// An unset value reads as ActiveDirection_None (0).
		/// </summary>
		private MainMouse.ActiveDirection? _activeDirection;
		[global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"activeDirection", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public MainMouse.ActiveDirection activeDirection
		{
			get { return _activeDirection ?? MainMouse.ActiveDirection.ActiveDirection_None; }
			set { _activeDirection = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool activeDirectionSpecified
		{
			get { return _activeDirection != null; }
			// Example: unset, then set to true, stores None explicitly, so it is serialized. Set
			// to false after Right, it clears back to null and the getter returns None.
			set { if (value == (_activeDirection == null)) _activeDirection = value ? this.activeDirection : (MainMouse.ActiveDirection?)null; }
		}
		/// <summary>
		/// The serializer calls this to skip the field when unset, while an explicit None is still
		/// written.
		/// </summary>
		private bool ShouldSerializeactiveDirection() { return activeDirectionSpecified; }
		private void ResetactiveDirection() { activeDirectionSpecified = false; }

		/// <summary>
		/// The five values run 0 to 4, with None as the getter fallback and the four directions in
		/// up, left, right, down order.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute(Name=@"ActiveDirection")]
		public enum ActiveDirection
		{
			
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveDirection_None", Value=0)]
			ActiveDirection_None = 0,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveDirection_Up", Value=1)]
			ActiveDirection_Up = 1,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveDirection_Left", Value=2)]
			ActiveDirection_Left = 2,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveDirection_Right", Value=3)]
			ActiveDirection_Right = 3,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveDirection_Down", Value=4)]
			ActiveDirection_Down = 4
		}

	}

}
