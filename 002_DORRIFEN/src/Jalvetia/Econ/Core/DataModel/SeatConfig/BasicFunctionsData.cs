/*
 * Presents a BasicSeatFunction model for editing. Four numeric values are wrapped in
 * X1SeatTypeInt32 objects, created on first read and cached; edits to a wrapper are written back
 * to the model and mark the value as specified. The boolean flags and the function name read and
 * write the model directly, and the name falls back to a default looked up by function id.
 * BasicFunctionModel must be assigned before any member is used.
 */
using System.ComponentModel;
using System.Linq;
using prineNia;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration
{
    public class BasicFunctionsData
    {
        /// <summary>
        /// Cached wrappers: each is built once from the model's value, and this class never
        /// refreshes it when the model field later changes.
        /// </summary>
        private X1SeatTypeInt32 _Acceleration;
        private X1SeatTypeInt32 _Deceleration;
        private X1SeatTypeInt32 _MaxSpeed;
        private X1SeatTypeInt32 _Timeout;

        /// <summary>
        /// Every member below dereferences this model, so reading any of them while it is null
        /// throws NullReferenceException.
        /// </summary>
        public BasicSeatFunction BasicFunctionModel { protected get; set; }

        public X1SeatTypeInt32 Acceleration
        {
            get
            {
                if (_Acceleration == null)
                {
                    // The uint-to-int cast wraps in an unchecked context, so a stored 4294967295
                    // appears as -1.
                    _Acceleration = new X1SeatTypeInt32
                    { 
                        ActualValue = (int)BasicFunctionModel.acceleration, 
                        Paramtype = BasicFunctionModel.AccelerationType
                    };
                    
                    // A step size of 0 is replaced by 1, and any other step size is kept
                    // unchanged.
                    var anInt = _Acceleration.Paramtype as Int32ParameterType;
                    if (anInt != null)
                        anInt.StepSize = (anInt.StepSize == 0) ? 1 : anInt.StepSize;

                    // This subscription is how edits made through the wrapper reach the model.
                    _Acceleration.PropertyChanged += AccelerationOnPropertyChanged;
                }

                

                return _Acceleration;

            }

            // The setter copies the value into the model but keeps the cached wrapper, so a later
            // get still returns the old wrapper object. A null value throws.
            set 
            {
                BasicFunctionModel.accelerationSpecified = true;
                BasicFunctionModel.acceleration = (uint)value.ActualValue; 
            } 
        }

        /// <summary>
        /// The property name is ignored, so any change notification writes ActualValue back. The
        /// specified flag is set even when the sender is not a wrapper.
        /// </summary>
        private void AccelerationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var actuator = sender as X1SeatTypeInt32;
            // A negative ActualValue wraps on the cast to uint, so -1 is stored as 4294967295.
            if(actuator != null) BasicFunctionModel.acceleration = (uint) actuator.ActualValue;
            BasicFunctionModel.accelerationSpecified = true;
        }

        /// <summary>
        /// Follows the same lazy wrap and write-back pattern as Acceleration, applied to the
        /// deceleration field.
        /// </summary>
        public X1SeatTypeInt32 Deceleration
        {
            get
            {
                if (_Deceleration == null)
                {
                    _Deceleration = new X1SeatTypeInt32
                    {
                        ActualValue = (int)BasicFunctionModel.deceleration,
                        Paramtype = BasicFunctionModel.DecelerationType
                    };
                    var anInt = _Deceleration.Paramtype as Int32ParameterType;
                    if (anInt != null)
                        anInt.StepSize = (anInt.StepSize == 0) ? 1 : anInt.StepSize;

                    _Deceleration.PropertyChanged += DecelerationOnPropertyChanged;
                }
                return _Deceleration;
            }
            set 
            { 
                BasicFunctionModel.decelerationSpecified = true;
                BasicFunctionModel.deceleration = (uint)value.ActualValue; 
            }

        }

        private void DecelerationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var actuator = sender as X1SeatTypeInt32;
            if (actuator != null) BasicFunctionModel.deceleration = (uint) actuator.ActualValue;
            BasicFunctionModel.decelerationSpecified = true;
        }

        /// <summary>
        /// Follows the same pattern for maxSpeed.
        /// </summary>
        public X1SeatTypeInt32 MaxSpeed
        {
            get
            {
                if (_MaxSpeed == null)
                {
                    _MaxSpeed = new X1SeatTypeInt32
                    {
                        ActualValue = (int)BasicFunctionModel.maxSpeed,
                        Paramtype = BasicFunctionModel.MaxSpeedType
                    };
                    var anInt = _MaxSpeed.Paramtype as Int32ParameterType;
                    if (anInt != null)
                        anInt.StepSize = (anInt.StepSize == 0) ? 1 : anInt.StepSize;

                    _MaxSpeed.PropertyChanged += MaxSpeedOnPropertyChanged;
                }
                return _MaxSpeed;
            }
            set 
            {
                BasicFunctionModel.maxSpeedSpecified = true;
                BasicFunctionModel.maxSpeed = (uint)value.ActualValue; 
            }
        }

        private void MaxSpeedOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var actuator = sender as X1SeatTypeInt32;
            if (actuator != null) BasicFunctionModel.maxSpeed = (uint) actuator.ActualValue;
            BasicFunctionModel.maxSpeedSpecified = true;
        }

        /// <summary>
        /// Unlike the other three values, the timeout and its specified flag are stored under the
        /// model's common part.
        /// </summary>
        public X1SeatTypeInt32 Timeout 
        {
            get
            {
                if (_Timeout == null)
                {
                    _Timeout = new X1SeatTypeInt32
                    {
                        ActualValue = (int)BasicFunctionModel.common.timeout,
                        Paramtype = BasicFunctionModel.common.TimeoutType
                    };
                    var anInt = _Timeout.Paramtype as Int32ParameterType;
                    if (anInt != null) anInt.StepSize = (anInt.StepSize == 0) ? 1 : anInt.StepSize;
                    _Timeout.PropertyChanged += TimeoutOnPropertyChanged;
                }

                return _Timeout;
            }
            set 
            { 
                BasicFunctionModel.common.timeoutSpecified = true;
                BasicFunctionModel.common.timeout = (uint)value.ActualValue; 
            }
        }

        private void TimeoutOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var actuator = sender as X1SeatTypeInt32;
            if (actuator != null) BasicFunctionModel.common.timeout = (uint) actuator.ActualValue;
            BasicFunctionModel.common.timeoutSpecified = true;
        }

        public string Type 
        {
            get
            {
                string basicSeatFunctionName;
                // Custom user text takes precedence. Otherwise the default name is looked up by
                // functionId, and when that id has no entry the result is whatever TryGetValue
                // leaves in the out value.
                if (string.IsNullOrEmpty(BasicFunctionModel.common.userText))
                {
                    Dependencies.BasicSeatFunctionIds.TryGetValue(BasicFunctionModel.common.functionId, out basicSeatFunctionName);
                }
                else
                {
                    basicSeatFunctionName = BasicFunctionModel.common.userText;
                }
                return basicSeatFunctionName;
            }
            set
            {
                string basicSeatFunctionName;
                
                // The default name is fetched only for comparison. For example, with a default of
                // "Up", setting "Up" clears userText so reads fall back to the default, while
                // setting "Lift" stores "Lift".
                Dependencies.BasicSeatFunctionIds.TryGetValue(BasicFunctionModel.common.functionId, out basicSeatFunctionName);
                // A name equal to the default is not stored; userText is cleared so the
                // default applies. A null value throws here.
                if (!value.Equals(basicSeatFunctionName))
                {
                    BasicFunctionModel.common.userText = value;
                }
                else
                {
                    BasicFunctionModel.common.userText = null;
                }
            }
        }

        /// <summary>
        /// Each boolean setter also sets its matching Specified flag. The getters return the stored
        /// value without checking that flag.
        /// </summary>
        public bool HideInSeat { get { return BasicFunctionModel.common.hideInSeat; } set { BasicFunctionModel.common.hideInSeat = value; BasicFunctionModel.common.hideInSeatSpecified = true; } }
        public bool ShowInAux { get { return BasicFunctionModel.common.showInAux; } set { BasicFunctionModel.common.showInAux = value; BasicFunctionModel.common.showInAuxSpecified = true; } }
        public bool Latched { get { return BasicFunctionModel.common.latched; } set { BasicFunctionModel.common.latched = value; BasicFunctionModel.common.latchedSpecified = true; } }
        public bool PolarityInverted { get { return BasicFunctionModel.inverted; } set { BasicFunctionModel.inverted = value; BasicFunctionModel.invertedSpecified = true; } }

        public string ActuatorName
        {
            get
            {
                // The name is resolved from the actuator reference type using the referenced
                // actuator id.
                return DataModelHelper.LookupEnumValue(BasicFunctionModel.ActuatorRefType,
                    BasicFunctionModel.referencedActuatorId);
            }
        }
        public bool IsCustomFunction
        {
            get
            {
                // FirstOrDefault yields 0 when no key matches, and that 0 is the test for "not
                // custom". As a result, a functionId of 0 reads as not custom even if 0 is a key.
                return Dependencies.BasicCustomSeatFunctionIds.Keys.ToList().FirstOrDefault(functionId => functionId == BasicFunctionModel.common.functionId) != 0;
            }
        }
    }
}
