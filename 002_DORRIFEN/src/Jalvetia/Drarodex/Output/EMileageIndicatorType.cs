/*
 * Defines two uint-backed mileage indicators: the trip meter is 0 and the odometer is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMileageIndicatorType : uint
	{
		EE_MILEAGE_INDICATOR_TRIP_METER,
		EE_MILEAGE_INDICATOR_ODO_METER
	}
}
