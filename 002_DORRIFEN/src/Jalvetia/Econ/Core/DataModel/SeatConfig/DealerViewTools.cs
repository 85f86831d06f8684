using System.Collections.Generic;
using DORRIFEN.SeatConfiguration.Restrictions;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using prineNia;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration
{
    /// <summary>
    /// Ordering and texts of the inclination thresholds tables.
    /// </summary>
    public static class DealerViewTools
    {
        /// <summary>
        /// Orders actuator restrictions by actuator id and function restrictions by function id + 1
        /// (function 0 lines up with actuator 1); on a tie between the two kinds the actuator
        /// restriction comes first. Rows of other kinds compare as equal.
        /// </summary>
        public static int OrderActuatorMovementTable(InclinationConditionRestrictionData x, InclinationConditionRestrictionData y)
        {
            uint? xKey = SortKey(x);
            uint? yKey = SortKey(y);
            if (xKey == null || yKey == null)
            {
                return 0;
            }
            if (xKey != yKey)
            {
                return xKey > yKey ? 1 : -1;
            }
            bool xActuator = x.ActuatorRestriction != null;
            bool yActuator = y.ActuatorRestriction != null;
            return xActuator == yActuator ? 0 : xActuator ? -1 : 1;
        }

        private static uint? SortKey(InclinationConditionRestrictionData data)
        {
            if (data?.ActuatorRestriction != null)
            {
                return data.RestrictionModel.actuatorRestriction.actuatorId;
            }
            if (data?.FunctionRestriction != null)
            {
                return data.FunctionRestriction.FunctionId + 1;
            }
            return null;
        }

        /// <summary>
        /// The window the condition of a row limits: "lower° .. upper°" of the actuator angle or
        /// inclination, or the position of the actuator; with none of them, the number of conditions
        /// of the restriction.
        /// </summary>
        public static string CreateConditionLimitationText(ActuatorAngleDataWindows actuatorAngle, InclinationSensorData inclination, ActuatorPositionData actuatorPosition, List<Condition> conditions)
        {
            if (actuatorAngle != null)
            {
                return $"{actuatorAngle.LowerAngle.ActualValue}° .. {actuatorAngle.UpperAngle.ActualValue}°";
            }
            if (inclination != null)
            {
                return $"{inclination.LowerAngle.ActualValue}° .. {inclination.UpperAngle.ActualValue}°";
            }
            if (actuatorPosition != null)
            {
                return actuatorPosition.Position.ActualSelection;
            }
            return conditions == null ? string.Empty : conditions.Count.ToString();
        }
    }
}
