/*
 * Wraps one restriction of the seat configuration as a table row, with a condition that can be set
 * afterwards. The constructor builds a wrapper for each of the seat, drive and actuator
 * restrictions the model holds, and the others stay null. DealerViewTools orders rows by the
 * actuator and function wrappers.
 */
using DORRIFEN.SeatConfiguration.Restrictions;
using prineNia;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration
{
    /// <summary>
    /// One row of an inclination thresholds table: a restriction with one of its conditions.
    /// </summary>
    public class InclinationConditionRestrictionData
    {
        /// <summary>
        /// Leaves every property null, and only Condition can be set afterwards because the others
        /// are get-only.
        /// </summary>
        public InclinationConditionRestrictionData()
        {
        }

        public InclinationConditionRestrictionData(Restriction restrictionModel, SeatConfig seatConfiguration, bool isFallback)
        {
            RestrictionModel = restrictionModel;
            SeatConfiguration = seatConfiguration;
            // The three checks are independent, so a model that carries several restriction kinds
            // yields several wrappers.
            if (restrictionModel.seatRestriction != null)
            {
                FunctionRestriction = new SeatFunctionRestrictionData(restrictionModel.seatRestriction, seatConfiguration);
            }
            if (restrictionModel.driveRestriction != null)
            {
                DriveRestriction = new DriveRestrictionData(restrictionModel.driveRestriction, seatConfiguration);
            }
            if (restrictionModel.actuatorRestriction != null)
            {
                ActuatorRestriction = new ActuatorRestrictionData(restrictionModel.actuatorRestriction);
            }
        }

        public Restriction RestrictionModel { get; }

        public SeatConfig SeatConfiguration { get; }

        public ConditionsData Condition { get; set; }

        public SeatFunctionRestrictionData FunctionRestriction { get; }

        public DriveRestrictionData DriveRestriction { get; }

        public ActuatorRestrictionData ActuatorRestriction { get; }
    }
}
