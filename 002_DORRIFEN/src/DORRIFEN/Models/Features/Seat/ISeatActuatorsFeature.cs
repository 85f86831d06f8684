/*
 * Internal set of three seat actuator feature flags.
 */
namespace DORRIFEN.Models.Features.Seat
{
    internal interface ISeatActuatorsFeature
    {
        bool ResquedriveDirection { get; set; }
        bool Delete { get; set; }
        bool CutOutCurrent { get; set; }
    }
}
