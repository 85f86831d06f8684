/*
 * Holds a float monitor reading with its Float32MonitorType and notifies bound views when
 * ActualValue, ConnectValue or the type reference changes. Copies made by Clone get their own type
 * object, and GetValues takes over readings from another instance of the same class.
 */
using System;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// represents  a  monitor  value of type  IEEE 754  floating  point 32 bit.
    /// </summary>
    class Float32MonitorValue : BaseMonitorValue
    {
        private Float32MonitorType _float32ParamTypeRef = null;
        private float _connectValue;
        private float _actualValue;

        public float ActualValue
        {
            get
            {
                return _actualValue;
            }
            set
            {
                // float.Equals treats NaN as equal to NaN and 0.0 as equal to -0.0, so writing
                // either pair one after the other raises no notification.
                if (value.Equals(_actualValue))
                {
                    return;
                }
                _actualValue = value;
                OnPropertyChanged("ActualValue");
            }
        }
        public float ConnectValue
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

        public Float32MonitorType Float32ParamTypeRef
        {
            get
            {
                return _float32ParamTypeRef;
            }
            set
            {
                if (value.Equals(_float32ParamTypeRef))
                {
                    return;
                }
                _float32ParamTypeRef = value;
                OnPropertyChanged("Float32ParamTypeRef");
            }
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="oldParam"></param>
        public Float32MonitorValue(Float32MonitorValue oldParam)
            : base(oldParam)
        {
            // The copy constructor needs a non-null source; Clone always passes this instance.
            ActualValue = oldParam.ActualValue;
            ConnectValue = oldParam.ConnectValue;
            PendingWriteValue = oldParam.PendingWriteValue;
            // The clone's Float32ParamTypeRef is a new object built from the original's, so the
            // two never share one type.
            Float32ParamTypeRef = new Float32MonitorType(oldParam.Float32ParamTypeRef);
        }

        public Float32MonitorValue()
            : base()
        {
        }

        public override void GetValues(BaseParameter param)
        {
            // Throws InvalidCastException when param is not a Float32MonitorValue.
            Float32MonitorValue newParam = (Float32MonitorValue)param;
            ActualValue = newParam.ActualValue;
            PendingWriteValue = newParam.PendingWriteValue;
            ConnectValue = newParam.ActualValue;
        }

        public override BaseParameter Clone()
        {
            return new Float32MonitorValue(this);
        }

        /// <summary>
        /// Refreshes the value  to update its  info into  the user interface.
        /// </summary>
        public override void Refresh()
        {
            // Notifies for ActualValue without changing it, so the user interface re-reads the
            // current reading.
            OnPropertyChanged("ActualValue");
        }


    }

 }
