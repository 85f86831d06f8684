/*
 * Defines a protobuf-net message with an optional Type enum, three ValueInt32 values, per-field
 * Text labels, two button Text members and an optional ActiveElement enum. Reference members
 * default to null and are omitted when null. Both enums keep nullable backing fields, so their
 * getters fall back to the None value while the Specified flags and ShouldSerialize methods still
 * separate unset from an explicit None. Field 3 carries three extra Text members that fields 1 and
 * 2 lack.
 */
using jalvetia_ex1_common_datatypes;
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;

	[global::ProtoBuf.ProtoContractAttribute(Name=@"MainTDI")]
	public class MainTDI : global::ProtoBuf.IExtensible
	{
		public MainTDI() {}
		
		/// <summary>
		/// Tag 1. When unset, the getter returns Type_None (0), the same as an explicit Type_None,
		/// so check typeSpecified to tell them apart.
		/// </summary>
		private MainTDI.Type? _type;
		[global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public MainTDI.Type type
		{
			get { return _type ?? MainTDI.Type.Type_None; }
			set { _type = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool typeSpecified
		{
			get { return _type != null; }
			// The setter changes state only when the flag differs from it. Setting true on an
			// unset type stores Type_None explicitly. Setting false after Type_Date clears it to
			// null.
			set { if (value == (_type == null)) _type = value ? this.type : (MainTDI.Type?)null; }
		}
		/// <summary>
		/// protobuf-net calls this before writing, so an unset type is skipped while an explicit
		/// Type_None is still sent.
		/// </summary>
		private bool ShouldSerializetype() { return typeSpecified; }
		private void Resettype() { typeSpecified = false; }

		private Text _titleText;
		[global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"titleText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text titleText
		{
			get { return _titleText; }
			set { _titleText = value; }
		}
		/// <summary>
		/// field1Value, field2Value and field3Value are ValueInt32 at tags 3 to 5. Each is null
		/// when absent, and nothing here links them to the chosen type.
		/// </summary>
		private ValueInt32 _field1Value;
		[global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"field1Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ValueInt32 field1Value
		{
			get { return _field1Value; }
			set { _field1Value = value; }
		}
		private ValueInt32 _field2Value;
		[global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"field2Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ValueInt32 field2Value
		{
			get { return _field2Value; }
			set { _field2Value = value; }
		}
		private ValueInt32 _field3Value;
		[global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"field3Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ValueInt32 field3Value
		{
			get { return _field3Value; }
			set { _field3Value = value; }
		}
		/// <summary>
		/// Only field 3 has these three extra texts, at tags 6 to 8. A reader handling fields 1 and
		/// 2 must not expect equivalents.
		/// </summary>
		private Text _field3ValueText;
		[global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"field3ValueText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text field3ValueText
		{
			get { return _field3ValueText; }
			set { _field3ValueText = value; }
		}
		private Text _field3ValueUpperText;
		[global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"field3ValueUpperText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text field3ValueUpperText
		{
			get { return _field3ValueUpperText; }
			set { _field3ValueUpperText = value; }
		}
		private Text _field3ValueLowerText;
		[global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"field3ValueLowerText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text field3ValueLowerText
		{
			get { return _field3ValueLowerText; }
			set { _field3ValueLowerText = value; }
		}
		/// <summary>
		/// The label texts for fields 1 to 3 sit at tags 9 to 11, after field 3's extra texts
		/// rather than beside their values.
		/// </summary>
		private Text _field1Text;
		[global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"field1Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text field1Text
		{
			get { return _field1Text; }
			set { _field1Text = value; }
		}
		private Text _field2Text;
		[global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name=@"field2Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text field2Text
		{
			get { return _field2Text; }
			set { _field2Text = value; }
		}
		private Text _field3Text;
		[global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name=@"field3Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text field3Text
		{
			get { return _field3Text; }
			set { _field3Text = value; }
		}
		/// <summary>
		/// Both button captions are plain Text at tags 12 and 13, null when absent.
		/// </summary>
		private Text _buttonLeft;
		[global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name=@"buttonLeft", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text buttonLeft
		{
			get { return _buttonLeft; }
			set { _buttonLeft = value; }
		}
		private Text _buttonRight;
		[global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name=@"buttonRight", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text buttonRight
		{
			get { return _buttonRight; }
			set { _buttonRight = value; }
		}
		/// <summary>
		/// Keeps incoming fields that match no member so they survive re-serialization. The
		/// extension object is created only when createIfMissing is true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		/// <summary>
		/// Tag 14, the highest in this message. An unset value reads as ActiveElement_None (0), and
		/// activeElementSpecified distinguishes that from an explicit None.
		/// </summary>
		private MainTDI.ActiveElement? _activeElement;
		[global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name=@"activeElement", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public MainTDI.ActiveElement activeElement
		{
			get { return _activeElement ?? MainTDI.ActiveElement.ActiveElement_None; }
			set { _activeElement = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool activeElementSpecified
		{
			get { return _activeElement != null; }
			// Same flip-only rule: true on an unset element stores None explicitly, and false
			// clears any stored element back to null.
			set { if (value == (_activeElement == null)) _activeElement = value ? this.activeElement : (MainTDI.ActiveElement?)null; }
		}
		private bool ShouldSerializeactiveElement() { return activeElementSpecified; }
		private void ResetactiveElement() { activeElementSpecified = false; }

		/// <summary>
		/// Values group by offset. Field n is n, Field n Up is n+3 and Field n Down is n+6, so
		/// Field2 is 2, Field2_Up is 5 and Field2_Down is 8. The buttons follow at 10 and 11.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute(Name=@"ActiveElement")]
		public enum ActiveElement
		{
			
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_None", Value=0)]
			ActiveElement_None = 0,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field1", Value=1)]
			ActiveElement_Field1 = 1,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field2", Value=2)]
			ActiveElement_Field2 = 2,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field3", Value=3)]
			ActiveElement_Field3 = 3,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field1_Up", Value=4)]
			ActiveElement_Field1_Up = 4,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field2_Up", Value=5)]
			ActiveElement_Field2_Up = 5,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field3_Up", Value=6)]
			ActiveElement_Field3_Up = 6,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field1_Down", Value=7)]
			ActiveElement_Field1_Down = 7,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field2_Down", Value=8)]
			ActiveElement_Field2_Down = 8,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_Field3_Down", Value=9)]
			ActiveElement_Field3_Down = 9,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_ButtonLeft", Value=10)]
			ActiveElement_ButtonLeft = 10,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"ActiveElement_ButtonRight", Value=11)]
			ActiveElement_ButtonRight = 11
		}

		/// <summary>
		/// Four values 0 to 3, with Type_None as the getter fallback when type was never set.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute(Name=@"Type")]
		public enum Type
		{
			
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"Type_None", Value=0)]
			Type_None = 0,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"Type_Time", Value=1)]
			Type_Time = 1,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"Type_Date", Value=2)]
			Type_Date = 2,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"Type_Interval", Value=3)]
			Type_Interval = 3
		}

	}

}
