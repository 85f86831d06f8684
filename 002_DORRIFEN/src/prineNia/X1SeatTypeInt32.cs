/*
 * Adds a 32-bit integer view to X1SeatType. Range, step and unit come from Paramtype when it is an
 * Int32ParameterType, and read 0 otherwise. ActualValue and IsActive hold the seat's own state and
 * raise change notifications through OnPropertyChanged. ActualValue is clamped into the range only
 * when a typed Paramtype is present at the moment of assignment, so changing Paramtype later does
 * not re-clamp a stored value.
 */
using System.Xml.Serialization;
using Jalvetia.Econ.Core.DataModel;
using jalvetia.x1metav00;

namespace prineNia
{
    public class X1SeatTypeInt32 : X1SeatType
    {
        private int _ActualValue;
        /// <summary>
        /// Reads through to Paramtype on every access, so it follows a replaced Paramtype. A null
        /// or differently typed Paramtype yields 0, as do the three properties below.
        /// </summary>
        public int AbsoluteMaximum 
        {
            get
            {
                var int32ParameterType = Paramtype as Int32ParameterType;
                if (int32ParameterType != null)
                    return int32ParameterType.AbsoluteMaximum;
                else
                    return 0;

            }
        }

        public int AbsoluteMinimum
        {
            get
            {
                var int32ParameterType = Paramtype as Int32ParameterType;
                if (int32ParameterType != null)
                    return int32ParameterType.AbsoluteMinimum;
                else
                    return 0;

            }
        }

        public int StepSize
        {
            get
            {
                var int32ParameterType = Paramtype as Int32ParameterType;
                if (int32ParameterType != null)
                    return int32ParameterType.StepSize;
                else return 0;
            }
        }

        public uint Unit
        {
            get
            {
                var int32ParameterType = Paramtype as Int32ParameterType;
                if (int32ParameterType != null)
                    return int32ParameterType.Unit;
                else
                    return 0;
            }
        }

        public int ActualValue
        {
            get => _ActualValue;
            set
            {
                // The check compares the unclamped input. With a range of 0 to 100 and 100 stored,
                // assigning 150 passes the check, clamps to 100 and still raises the notification.
                if (ActualValue != value)
                {
                    var int32ParameterType = Paramtype as Int32ParameterType;
                    if (int32ParameterType != null && value > int32ParameterType.AbsoluteMaximum)
                        value = int32ParameterType.AbsoluteMaximum;
                    if (int32ParameterType != null && value < int32ParameterType.AbsoluteMinimum)
                        value = int32ParameterType.AbsoluteMinimum;
                    _ActualValue = value;                    
                    OnPropertyChanged("ActualValue");
                }
            }
        }
        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                if (_IsActive != value)
                {
                    _IsActive = value;
                    OnPropertyChanged("IsActive");
                }
            }
        }
        /// <summary>
        /// Starts true, so a new instance is active until it is set otherwise.
        /// </summary>
        private bool _IsActive = true;
    }
}
