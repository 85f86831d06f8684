using System.ComponentModel;
using prineNia;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model
{
    /// <summary>
    /// One row of the actuator table: the actuator's logical id and cut-out current as editable
    /// settings; every edit goes straight into the model.
    /// </summary>
    public class ActuatorData
    {
        public ActuatorData(Actuator actuatorModel, SeatConfig seatConfiguration)
        {
            ActuatorModel = actuatorModel;
            SeatConfiguration = seatConfiguration;
            ActuatorId = new X1SeatTypeEnum { Paramtype = actuatorModel.OutputIdType, ActualValue = actuatorModel.logicalActuatorId };
            ActuatorId.PropertyChanged += ActuatorIdOnPropertyChanged;
            CutoutCurrent = new X1SeatTypeInt32 { Paramtype = actuatorModel.CutoutCurrentType, ActualValue = (int)actuatorModel.cutoutCurrent };
            CutoutCurrent.PropertyChanged += CutoutCurrentOnPropertyChanged;
            CutoutCurrentF32 = new X1SeatTypeF32 { Paramtype = actuatorModel.CutoutCurrentTypeF32, ActualValue = actuatorModel.cutoutCurrentF32 };
            CutoutCurrentF32.PropertyChanged += CutoutCurrentF32OnPropertyChanged;
        }

        public Actuator ActuatorModel { get; }

        public SeatConfig SeatConfiguration { get; }

        public X1SeatTypeEnum ActuatorId { get; }

        public X1SeatTypeInt32 CutoutCurrent { get; }

        /// <summary>
        /// The cut-out current as a float, for actuators whose float kind is not Absolute.
        /// </summary>
        public X1SeatTypeF32 CutoutCurrentF32 { get; }

        /// <summary>
        /// Whether the brand lets the cut-out current and the rescue drive direction of the row be
        /// edited; the actuator view model sets them from the brand's features.
        /// </summary>
        public bool CutOutCurrentEnabled { get; set; } = true;

        public bool ResqueDriveDirectionEnabled { get; set; } = true;

        private void ActuatorIdOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ActuatorModel.logicalActuatorId = ActuatorId.ActualValue;
            ActuatorModel.logicalActuatorIdSpecified = true;
        }

        private void CutoutCurrentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ActuatorModel.cutoutCurrent = (uint)CutoutCurrent.ActualValue;
            ActuatorModel.cutoutCurrentSpecified = true;
        }

        private void CutoutCurrentF32OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ActuatorModel.cutoutCurrentF32 = CutoutCurrentF32.ActualValue;
        }
    }
}
