using System.Collections.Generic;
using System.ComponentModel;
using prineNia;
using EndswitchBinding = prineNia.EndswitchBinding;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model
{
    /// <summary>
    /// An angle window (lower and upper threshold in degrees) as two editable settings, kept in the
    /// range of the angle meta type; the setters hand the (clamped) values to the model.
    /// </summary>
    public abstract class AngleWindowData
    {
        protected AngleWindowData(Int32ParameterType angleType, int lower, int upper)
        {
            LowerAngle = new X1SeatTypeInt32 { Paramtype = angleType, ActualValue = lower };
            UpperAngle = new X1SeatTypeInt32 { Paramtype = angleType, ActualValue = upper };
            LowerAngle.PropertyChanged += (sender, e) => StoreLower(LowerAngle.ActualValue);
            UpperAngle.PropertyChanged += (sender, e) => StoreUpper(UpperAngle.ActualValue);
        }

        public X1SeatTypeInt32 LowerAngle { get; }

        public X1SeatTypeInt32 UpperAngle { get; }

        /// <summary>
        /// Whether the condition is listed in the inclination thresholds table.
        /// </summary>
        public bool ShowInInclinationThresholds { get; set; } = true;

        protected abstract void StoreLower(int value);

        protected abstract void StoreUpper(int value);
    }

    /// <summary>
    /// An inclination sensor condition: which sensor, and its angle window.
    /// </summary>
    public class InclinationSensorData : AngleWindowData
    {
        public InclinationSensorData(InclinationSensorAngle model)
            : base(model.AngleType, model.lowerAngle, model.upperAngle)
        {
            Model = model;
            SensorId = new X1SeatTypeEnum { Paramtype = model.SensorIdType, ActualValue = model.assignedLogicalInclinationSensorId };
            SensorId.PropertyChanged += (sender, e) => Model.assignedLogicalInclinationSensorId = SensorId.ActualValue;
        }

        public InclinationSensorAngle Model { get; }

        public X1SeatTypeEnum SensorId { get; }

        public uint RestrictionId { get; set; }

        public uint PresetId { get; set; }

        protected override void StoreLower(int value)
        {
            Model.lowerAngle = value;
        }

        protected override void StoreUpper(int value)
        {
            Model.upperAngle = value;
        }
    }

    /// <summary>
    /// The inclination condition as the restriction screens show it: in the fallback table or in the
    /// normal one.
    /// </summary>
    public class InclinationSensorDataWindows : InclinationSensorData
    {
        public InclinationSensorDataWindows(InclinationSensorAngle model, bool isFallback)
            : base(model)
        {
        }
    }

    /// <summary>
    /// An actuator position condition: which actuator (one of the configured ones) at which position.
    /// </summary>
    public class ActuatorPositionData
    {
        public ActuatorPositionData(ActuatorPosition model, List<uint> availableActuatorsIds)
        {
            Model = model;
            ActuatorId = new X1SeatTypeEnum { Paramtype = model.ActuatorIdType, ActualValue = model.actuatorId };
            ActuatorId.PropertyChanged += (sender, e) => Model.actuatorId = ActuatorId.ActualValue;
            Position = new X1SeatTypeEnum { Paramtype = model.PositionType, ActualValue = model.position };
            Position.PropertyChanged += (sender, e) => Model.position = Position.ActualValue;
        }

        public ActuatorPosition Model { get; }

        public X1SeatTypeEnum ActuatorId { get; }

        public X1SeatTypeEnum Position { get; }

        public bool ShowInInclinationThresholds { get; set; } = true;
    }

    /// <summary>
    /// An end switch condition: which end switch in which state; the bound end switches of the
    /// seat are kept beside it.
    /// </summary>
    public class SwitchData : INotifyPropertyChanged
    {
        private Switch _switchModel;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting the model builds the end switch and state settings, whose changes write it.
        /// </summary>
        public Switch SwitchModel
        {
            get => _switchModel;
            set
            {
                _switchModel = value;
                EndSwitchId = new X1SeatTypeEnum { Paramtype = value.EndSwitchIdType, ActualValue = value.assignedlogicalEndSwitchId };
                EndSwitchId.PropertyChanged += (sender, e) => SwitchModel.assignedlogicalEndSwitchId = EndSwitchId.ActualValue;
                State = new X1SeatTypeEnum { Paramtype = value.SwitchStateType, ActualValue = value.switchState };
                State.PropertyChanged += (sender, e) => SwitchModel.switchState = State.ActualValue;
            }
        }

        public X1SeatTypeEnum EndSwitchId { get; private set; }

        public X1SeatTypeEnum State { get; private set; }

        public List<EndswitchBinding> Endswitches { get; set; }

        /// <summary>
        /// Tells a bound view that the end switch list may have changed.
        /// </summary>
        public void Update()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Endswitches)));
        }
    }

    /// <summary>
    /// An unreliable angle condition: which inclination sensor.
    /// </summary>
    public class UnreliableAngleConditionData
    {
        public UnreliableAngleConditionData(UnreliableAngleSensing model)
        {
            Model = model;
            SensorId = new X1SeatTypeEnum { Paramtype = model.SensorIdType, ActualValue = model.assignedLogicalInclinationSensorId };
            SensorId.PropertyChanged += (sender, e) => Model.assignedLogicalInclinationSensorId = SensorId.ActualValue;
        }

        public UnreliableAngleSensing Model { get; }

        public X1SeatTypeEnum SensorId { get; }
    }
}
