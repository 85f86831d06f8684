/*
 * Defines a protobuf-net message with three Text members, two Icon members, four float values and
 * a three-value enum. Text and Icon members are null when absent. Each float and the enum keep a
 * nullable backing field, so the getter can return 0f or AdjustScanner_None while the matching
 * Specified flag and ShouldSerialize method still tell an unset field from an explicit zero. Tag
 * numbers, not declaration order, fix the wire layout: scanner is tag 1 even though it is declared
 * last.
 */
using jalvetia_ex1_common_datatypes;
namespace eldezo
{
	using global::ProtoBuf;
	using global::System;
	[global::ProtoBuf.ProtoContractAttribute(Name=@"MainAdjust")]
	public class MainAdjust : global::ProtoBuf.IExtensible
	{
		public MainAdjust() {}

		/// <summary>
		/// A null reference member is written as absent, so readers must expect title, value and
		/// lowerText to be null.
		/// </summary>
		private Text _title;
		[global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text title
		{
			get { return _title; }
			set { _title = value; }
		}
		private Text _value;
		[global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text value
		{
			get { return _value; }
			set { _value = value; }
		}
		private Text _lowerText;
		[global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"lowerText", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Text lowerText
		{
			get { return _lowerText; }
			set { _lowerText = value; }
		}
		/// <summary>
		/// maxIcon and minIcon follow the same rule: both default to null and are omitted when
		/// null.
		/// </summary>
		private Icon _maxIcon;
		[global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"maxIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Icon maxIcon
		{
			get { return _maxIcon; }
			set { _maxIcon = value; }
		}
		private Icon _minIcon;
		[global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"minIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Icon minIcon
		{
			get { return _minIcon; }
			set { _minIcon = value; }
		}
		/// <summary>
		/// Null here means never set or never received, while the getter turns that into 0f.
		/// FixedSize is the plain 4-byte float encoding.
		/// </summary>
		private float? _currentValue;
		[global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"currentValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float currentValue
		{
			get { return _currentValue ?? default(float); }
			set { _currentValue = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool currentValueSpecified
		{
			get { return _currentValue != null; }
			// The setter only acts when the requested state differs from the current one. Example:
			// unset, then set to true, stores 0f. With 3.5 stored, setting true again leaves 3.5
			// as it is, and setting false clears it to null.
			set { if (value == (_currentValue == null)) _currentValue = value ? this.currentValue : (float?)null; }
		}
		/// <summary>
		/// protobuf-net checks this method before writing, so an explicit 0f is written while a
		/// never-set value is skipped. Reset returns the field to unset.
		/// </summary>
		private bool ShouldSerializecurrentValue() { return currentValueSpecified; }
		private void ResetcurrentValue() { currentValueSpecified = false; }

		private float? _valueForSlider;
		[global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"valueForSlider", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float valueForSlider
		{
			get { return _valueForSlider ?? default(float); }
			set { _valueForSlider = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool valueForSliderSpecified
		{
			get { return _valueForSlider != null; }
			set { if (value == (_valueForSlider == null)) _valueForSlider = value ? this.valueForSlider : (float?)null; }
		}
		private bool ShouldSerializevalueForSlider() { return valueForSliderSpecified; }
		private void ResetvalueForSlider() { valueForSliderSpecified = false; }

		/// <summary>
		/// maxValue and minValue use the same nullable pattern as currentValue. This class enforces
		/// no ordering among minValue, currentValue, valueForSlider and maxValue.
		/// </summary>
		private float? _maxValue;
		[global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"maxValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float maxValue
		{
			get { return _maxValue ?? default(float); }
			set { _maxValue = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool maxValueSpecified
		{
			get { return _maxValue != null; }
			set { if (value == (_maxValue == null)) _maxValue = value ? this.maxValue : (float?)null; }
		}
		private bool ShouldSerializemaxValue() { return maxValueSpecified; }
		private void ResetmaxValue() { maxValueSpecified = false; }

		private float? _minValue;
		[global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name=@"minValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float minValue
		{
			get { return _minValue ?? default(float); }
			set { _minValue = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool minValueSpecified
		{
			get { return _minValue != null; }
			set { if (value == (_minValue == null)) _minValue = value ? this.minValue : (float?)null; }
		}
		private bool ShouldSerializeminValue() { return minValueSpecified; }
		private void ResetminValue() { minValueSpecified = false; }

		/// <summary>
		/// Holds incoming fields that match no member here, so they survive a later
		/// re-serialization. GetExtensionObject creates it only when createIfMissing is true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		/// <summary>
		/// When unset, the getter returns AdjustScanner_None (0), the same as an explicit None, so
		/// only scannerSpecified tells the two apart. The member asks for ZigZag format.
		/// </summary>
		private MainAdjust.AdjustScanner? _scanner;
		[global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"scanner", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public MainAdjust.AdjustScanner scanner
		{
			get { return _scanner ?? MainAdjust.AdjustScanner.AdjustScanner_None; }
			set { _scanner = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		public bool scannerSpecified
		{
			get { return _scanner != null; }
			set { if (value == (_scanner == null)) _scanner = value ? this.scanner : (MainAdjust.AdjustScanner?)null; }
		}
		private bool ShouldSerializescanner() { return scannerSpecified; }
		private void Resetscanner() { scannerSpecified = false; }

		/// <summary>
		/// None is 0 and is also the fallback the scanner getter returns.
		/// </summary>
		[global::ProtoBuf.ProtoContractAttribute(Name=@"AdjustScanner")]
		public enum AdjustScanner
		{
			
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"AdjustScanner_None", Value=0)]
			AdjustScanner_None = 0,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"AdjustScanner_Inc", Value=1)]
			AdjustScanner_Inc = 1,
			[global::ProtoBuf.ProtoEnumAttribute(Name=@"AdjustScanner_Dec", Value=2)]
			AdjustScanner_Dec = 2
		}

	}

}
