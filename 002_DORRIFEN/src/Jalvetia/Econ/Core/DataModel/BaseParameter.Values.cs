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
    }
}
