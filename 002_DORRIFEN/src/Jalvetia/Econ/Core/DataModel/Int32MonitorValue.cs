/*
 * Holds an int monitor reading and its Int32MonitorType, using the same notify-on-change pattern
 * as the other monitor values. The setters skip equal values, GetValues copies readings from an
 * instance of the same type, Clone goes through the copy constructor, and Refresh announces
 * ActualValue again for the user interface.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// represents  a  monitor  value of type  int32
    /// </summary>
    class Int32MonitorValue : BaseMonitorValue
    {
        private Int32MonitorType _int32ParamTypeRef = null;
        private int _connectValue;
        private int _actualValue;

        public int ActualValue
        {
            get
            {
                return _actualValue;
            }
            set
            {
                // Setting the stored number again (42 over 42) returns here and raises no
                // PropertyChanged event.
                if (value.Equals(_actualValue))
                {
                    return;
                }
                _actualValue = value;
                OnPropertyChanged("ActualValue");
            }
        }
        public int ConnectValue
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



        public Int32MonitorType Int32ParamTypeRef
        {
            get
            {
                return _int32ParamTypeRef;
            }
            set
            {
                // The incoming value is compared with Equals, so assigning the same type object
                // again raises no notification.
                if (value.Equals(_int32ParamTypeRef))
                {
                    return;
                }
                _int32ParamTypeRef = value;
                OnPropertyChanged("Int32ParamTypeRef");
            }
        }

        public override void GetValues(BaseParameter param)
        {
            // The cast throws InvalidCastException unless param is an Int32MonitorValue.
            Int32MonitorValue newParam = (Int32MonitorValue)param;
            ActualValue = newParam.ActualValue;
            PendingWriteValue = newParam.PendingWriteValue;
            ConnectValue = newParam.ActualValue;
        }

        public override BaseParameter Clone()
        {
            return new Int32MonitorValue(this);
        }

        /// <summary>
        /// Refreshes the value  to update its  info into  the user interface.
        /// </summary>
        public override void Refresh()
        {
            OnPropertyChanged("ActualValue");
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="oldParam"></param>
        public Int32MonitorValue(Int32MonitorValue oldParam)
            : base(oldParam)
        {
            // oldParam must be non-null; Clone always passes this instance.
            PendingWriteValue = oldParam.PendingWriteValue;
            ConnectValue = oldParam.ConnectValue;
            ActualValue = oldParam.ActualValue;
            // The type is copied into a new Int32MonitorType, so the clone and the original do not
            // share a type object.
            Int32ParamTypeRef = new Int32MonitorType(oldParam.Int32ParamTypeRef);
        }

        public Int32MonitorValue()
            : base()
        {
        }


    }

}
