/*
 * Edits one actuator angle condition. The base class gets the model's angle type and bounds, and
 * the overrides write edited bounds back into the model. The actuator choice is an X1SeatTypeEnum
 * typed by the model's ActuatorIdType.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using prineNia;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// An actuator angle condition: which actuator (one of the configured ones) and its angle window.
    /// </summary>
    public class ActuatorAngleDataWindows : AngleWindowData
    {
        public ActuatorAngleDataWindows(ActuatorAngle model, List<uint> availableActuatorsIds)
            : base(model.AngleType, model.lowerAngle, model.upperAngle)
        {
            Model = model;
            ActuatorId = new X1SeatTypeEnum { Paramtype = model.ActuatorIdType, ActualValue = model.actuatorId };
            // Every property change of the enum, not only of ActualValue, copies its current value
            // into the model's actuator id, which keeps the two in step.
            ActuatorId.PropertyChanged += (sender, e) => Model.actuatorId = ActuatorId.ActualValue;
        }

        public ActuatorAngle Model { get; }

        public X1SeatTypeEnum ActuatorId { get; }

        protected override void StoreLower(int value)
        {
            Model.lowerAngle = value;
        }

        protected override void StoreUpper(int value)
        {
            Model.upperAngle = value;
        }
    }
}
