/*
 * Threshold condition data for one seat actuator.
 */
using System.Collections.Generic;
using prineNia;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    public interface IActuatorData
    {
        uint TresholdConditionId { get; set; }
        /// <summary>
        /// Get-only only blocks replacing the array or list; callers can still change their
        /// contents.
        /// </summary>
        string[] TresholdConditionTexts { get; }
        List<uint> TresholdConditionValues { get; }
        X1SeatTypeEnum ActuatorId { get; set; }
    }
}
