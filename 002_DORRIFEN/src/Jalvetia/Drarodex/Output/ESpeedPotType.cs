/*
 * Defines five uint-backed speed pot types numbered 0 to 4, with disabled last at 4.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESpeedPotType : uint
	{
		EE_SPT_CONTINUOUS,
		EE_SPT_LIMITED_STROKE,
		EE_SPT_CONTINUOUS_FORWARD,
		EE_SPT_CONTINUOUS_REVERSE,
		EE_SPT_DISABLED
	}
}
