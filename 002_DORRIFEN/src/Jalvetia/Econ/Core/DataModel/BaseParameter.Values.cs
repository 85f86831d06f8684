using System;

namespace Jalvetia.Econ.Core.DataModel
{
    public abstract partial class BaseParameter
    {
        private bool _readValuePending;

        /// <summary>
        /// True while the value is being read from the controller
        /// </summary>
        public bool ReadValuePending
        {
            get { return _readValuePending; }
            set
            {
                if (value == _readValuePending)
                    return;

                _readValuePending = value;
                OnPropertyChanged("ReadValuePending");
            }
        }

        /// <summary>
        /// The pending write value as the 32 bits sent to the controller: an int as its two's
        /// complement, a float as its IEEE bits, an unset or non-numeric value as 0
        /// </summary>
        public uint PendingWriteValueAsUInt()
        {
            object value = PendingWriteValue;
            if (value is uint u)
                return u;
            if (value is int i)
                return unchecked((uint)i);
            if (value is float f)
                return BitConverter.ToUInt32(BitConverter.GetBytes(f), 0);
            return 0;
        }

        /// <summary>
        /// The actual value as the bytes the controller sends for it, the reverse of
        /// ModelRoot.SetGobexValue: Enum as uint, Int32 as int, Float as single divided by the
        /// target scale. String and ByteArray values give no bytes.
        /// </summary>
        public byte[] GetValueBytes()
        {
            switch (DataType)
            {
                case ParameterDataType.Enum:
                    return BitConverter.GetBytes(Convert.ToUInt32(ActualValue));
                case ParameterDataType.Int32:
                    return BitConverter.GetBytes(Convert.ToInt32(ActualValue));
                case ParameterDataType.Float:
                    var value = Convert.ToSingle(ActualValue);
                    var scale = this is Float32Parameter f32 ? f32.Float32ParamTypeRef.TargetScale
                        : this is Float32MonitorValue mf32 ? mf32.Float32ParamTypeRef.TargetScale : 0f;
                    if (scale != 0 && scale != 1f)
                        value = value / scale;
                    return BitConverter.GetBytes(value);
                default:
                    return Array.Empty<byte>();
            }
        }
    }
}
