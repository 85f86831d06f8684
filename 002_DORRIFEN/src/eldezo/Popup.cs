/*
 * Defines a protobuf-net popup message with an optional PopupType, Text lines and title, a
 * TextAsStringLong member, a ValueUInt32 member and an optional remove flag. Reference members are
 * null when absent and are not written. type and remove keep nullable backing fields, so getters
 * return PopupType_None or false when unset while the Specified flags and ShouldSerialize methods
 * keep "not sent" distinct from an explicit value. Unknown incoming fields are kept in the
 * extension object.
 */
using jalvetia_ex1_common_datatypes;
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;

	[global::ProtoBuf.ProtoContractAttribute(Name=@"Popup")]
	public class Popup : global::ProtoBuf.IExtensible
	{
		public Popup() {}
		
		/// <summary>
		/// Tag 1. When unset, the getter returns PopupType_None (0), so check typeSpecified to
		/// separate an unsent type from an explicit None.
		/// </summary>
		private Popup.PopupType? _type;
		[global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public Popup.PopupType type
		{
			get { return _type ?? Popup.PopupType.PopupType_None; }
			set { _type = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool typeSpecified
		{
			get { return _type != null; }
			set { if (value == (_type == null)) _type = value ? this.type : (Popup.PopupType?)null; }
		}
		private bool ShouldSerializetype() { return typeSpecified; }
		private void Resettype() { typeSpecified = false; }

		private Text _line1;
		[global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"line1", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text line1
		{
			get { return _line1; }
			set { _line1 = value; }
		}
		private Text _line2;
		[global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"line2", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text line2
		{
			get { return _line2; }
			set { _line2 = value; }
		}
		/// <summary>
		/// Unlike line1, line2 and title, this member is TextAsStringLong rather than Text. It is
		/// null when absent.
		/// </summary>
		private TextAsStringLong _userText;
		[global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"userText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public TextAsStringLong userText
		{
			get { return _userText; }
			set { _userText = value; }
		}
		/// <summary>
		/// A nullable bool gives three states. Unset reads as false, yet removeSpecified stays
		/// false, so an explicit false is still serialized while an unset one is not.
		/// </summary>
		private bool? _remove;
		[global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"remove", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool remove
		{
			get { return _remove ?? default(bool); }
			set { _remove = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool removeSpecified
		{
			get { return _remove != null; }
			// Example: unset, then set to true, stores false explicitly. With true stored, setting
			// false clears it to null, so the earlier true is lost.
			set { if (value == (_remove == null)) _remove = value ? this.remove : (bool?)null; }
		}
		private bool ShouldSerializeremove() { return removeSpecified; }
		private void Resetremove() { removeSpecified = false; }

		private Text _title;
		[global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text title
		{
			get { return _title; }
			set { _title = value; }
		}
		/// <summary>
		/// Tag 7, a ValueUInt32 that is null when absent.
		/// </summary>
		private ValueUInt32 _displayNumber;
		[global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"displayNumber", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ValueUInt32 displayNumber
		{
			get { return _displayNumber; }
			set { _displayNumber = value; }
		}
		/// <summary>
		/// Holds incoming fields without a matching member. The extension object is created only
		/// when createIfMissing is true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

		/// <summary>
		/// Six values 0 to 5, with PopupType_None as the fallback the type getter returns.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute(Name=@"PopupType")]
		public enum PopupType
		{
			
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"PopupType_None", Value=0)]
			PopupType_None = 0,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"PopupType_LockError", Value=1)]
			PopupType_LockError = 1,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"PopupType_Information", Value=2)]
			PopupType_Information = 2,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"PopupType_Reminder", Value=3)]
			PopupType_Reminder = 3,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"PopupType_StopError", Value=4)]
			PopupType_StopError = 4,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"PopupType_YieldError", Value=5)]
			PopupType_YieldError = 5
		}

	}

}
