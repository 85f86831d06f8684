/*
 * Presents a byte-array parameter as text. ActualValue, PendingWriteValue and ConnectValue encode
 * to and decode from the UTF-8 bytes kept by ByteArrayParameter, while DefaultValue is a plain
 * string. StringTypeRef points at a StringParameterType, which adds an encoding number to the bin
 * type's fields. The parameterless constructor starts both stored byte values empty so the getters
 * can decode at once, and Clone goes through the copy constructor.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// String parameter
    /// </summary>
    public class StringParameter : ByteArrayParameter
    {
        private StringParameterType _StringTypeRef;

        private string _DefaultValue;

        public string ActualValue
        {
            get
            {
                // Null bytes read as an empty string instead of throwing.
                if (base.ActualValue != null)
                {
                    return Encoding.UTF8.GetString(base.ActualValue, 0, base.ActualValue.Length);
                }
                return string.Empty;
            }
            set
            {
                // A null assignment is ignored, and the stored bytes stay unchanged.
                if (value == null)
                {
                    return;
                }
                // The text is re-encoded only when it differs; the comparison decodes the current
                // bytes, so base.ActualValue must not be null here.
                if (value.Equals(Encoding.UTF8.GetString(base.ActualValue, 0, base.ActualValue.Length)))
                {
                    return;
                }
                // The UTF-8 byte count can exceed the character count: "é" becomes two bytes.
                base.ActualValue = Encoding.UTF8.GetBytes(value);
            }
        }

        /// <summary>
        /// ConnectValue
        /// </summary>
        public string ConnectValue
        {
            // _ConnectValue is held by the base class and must be non-null for both the getter and
            // the setter.
            get { return Encoding.UTF8.GetString(_ConnectValue, 0, _ConnectValue.Length); }
            set
            {
                if (value.Equals(Encoding.UTF8.GetString(_ConnectValue, 0, _ConnectValue.Length)))
                {
                    return;
                }
                _ConnectValue = Encoding.UTF8.GetBytes(value);
                OnPropertyChanged("ConnectValue");
            }
        }

        /// <summary>
        /// DefaultValue
        /// </summary>
        public string DefaultValue
        {
            get { return _DefaultValue; }
            set
            {
                _DefaultValue = value;
                // Notifies on every assignment, even when the new default equals the old one.
                OnPropertyChanged("DefaultValue");
            }
        }

        /// <summary>
        /// StringTypeRef
        /// </summary>
        public StringParameterType StringTypeRef
        {
            get { return _StringTypeRef; }
            set
            {
                if (value.Equals(StringTypeRef))
                {
                    return;
                }
                _StringTypeRef = value;
                OnPropertyChanged("StringTypeRef");
            }
        }

        public string PendingWriteValue
        {
            get { return Encoding.UTF8.GetString(base.PendingWriteValue, 0, base.PendingWriteValue.Length); }
            set
            {
                // This null check lets the first assignment succeed when no pending bytes exist
                // yet; the getter still needs them to be non-null.
                if (base.PendingWriteValue != null && value.Equals(Encoding.UTF8.GetString(base.PendingWriteValue, 0, base.PendingWriteValue.Length)))
                {
                    return;
                }
                base.PendingWriteValue = Encoding.UTF8.GetBytes(value);
            }
        }


        public override BaseParameter Clone()
        {
            return new StringParameter(this);
        }


        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="oldParam"></param>
        public StringParameter(StringParameter oldParam) : base(oldParam)
        {
            ActualValue = oldParam.ActualValue;
            ConnectValue = oldParam.ConnectValue;
            DefaultValue = oldParam.DefaultValue;
            PendingWriteValue = oldParam.PendingWriteValue;
            // The copy gets a new StringParameterType built from the original's instead of the
            // same type object.
            StringTypeRef = new StringParameterType(oldParam.StringTypeRef);
        }


        /// <summary>
        /// constructor
        /// </summary>
        public StringParameter()
        {
            // Set empty actual value and empty pending write value
            base.ActualValue = Encoding.UTF8.GetBytes("");
            base.PendingWriteValue = Encoding.UTF8.GetBytes("");
        }

        public override string ActLangDisplayName
        {
            // The display name comes from the type, so StringTypeRef must be set before this is
            // read.
            get { return StringTypeRef.ActLangDisplayName; }
        }
    }


    /// <summary>
    /// string parameter type, this object never changes and should be defined once per type found. So
    /// all string parameter objects will reference to one and the same string type object.
    /// </summary>
    public class StringParameterType : BinParameterType
    {
        public StringParameterType(StringParameterType oldType) : base(oldType)
        {
            // Copies the encoding number after the bin type copy; oldType must be non-null because
            // the base copy reads it without a check.
            EncodingType = oldType.EncodingType;
        }
        public StringParameterType() { }

        public uint EncodingType { get; set; }

    }


}
