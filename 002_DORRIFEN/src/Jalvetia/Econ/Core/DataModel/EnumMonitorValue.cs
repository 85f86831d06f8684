/*
 * Holds an enum monitor reading as raw uint values together with a reference to its
 * EnumMonitorType, and raises property-change notifications so a bound user interface follows
 * updates. ActualValue and ConnectValue are the bound values. GetValues takes new readings from
 * another instance, Clone builds an independent copy through the copy constructor, and Refresh
 * makes the view re-read the actual value.
 */
namespace Jalvetia.Econ.Core.DataModel
{  
    /// <summary>
    /// represents  a  monitor  value of type  enum
    /// </summary>
    class EnumMonitorValue : BaseMonitorValue
    {
        private EnumMonitorType _enumParamTypeRef = null;
        private uint _connectValue;
        private uint _actualValue;

        public uint ActualValue
        {
            get
            {
                return _actualValue;
            }
            set
            {
                // An equal value returns early, so a repeated reading with the same number (3,
                // then 3 again) raises no second ActualValue notification.
                if (value.Equals(_actualValue))
                {
                    return;
                }
                _actualValue = value;
                OnPropertyChanged("ActualValue");
            }
        }
        public uint ConnectValue
        {
            get
            {
                return _connectValue;
            }
            set
            {
                if (value.Equals(_connectValue))
                {
                    return;
                }
                _connectValue = value;
                OnPropertyChanged("ConnectValue");
            }
        }

        public EnumMonitorType EnumParamTypeRef
        {
            get
            {
                return _enumParamTypeRef;
            }
            set
            {
                if (value.Equals(_enumParamTypeRef))
                {
                    return;
                }
                _enumParamTypeRef = value;
                OnPropertyChanged("EnumParamTypeRef");
            }
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="oldParam"></param>
        public EnumMonitorValue(EnumMonitorValue oldParam)
            : base(oldParam)
        {
            if (oldParam != null)
            {
                ActualValue = oldParam.ActualValue;
                ConnectValue = oldParam.ConnectValue;
                // The type is copied into a new EnumMonitorType instead of being shared, so
                // changes to the clone's type do not reach the original.
                EnumParamTypeRef = new EnumMonitorType(oldParam.EnumParamTypeRef);
                PendingWriteValue = oldParam.PendingWriteValue;
            }

        }

        public EnumMonitorValue()
            : base()
        {
        }

        public override void GetValues(BaseParameter param)
        {
            // The argument must be an EnumMonitorValue; any other BaseParameter makes this cast
            // throw InvalidCastException.
            EnumMonitorValue newParam = (EnumMonitorValue)param;
            ActualValue = newParam.ActualValue;
            PendingWriteValue = newParam.PendingWriteValue;
            ConnectValue = newParam.ActualValue;
        }

        public override BaseParameter Clone()
        {
            return new EnumMonitorValue(this);
        }

        /// <summary>
        /// Refreshes the value  to update its  info into  the user interface.
        /// </summary>
        public override void Refresh()
        {
            // Raised without a change in value, so bindings re-read ActualValue even when it still
            // equals the stored number.
            OnPropertyChanged("ActualValue");
        }

    }
}
