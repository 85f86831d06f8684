/*
 * Defines two-slot display orders: positions 1 and 2 take 0 and 1, and disable is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileDisplayOrderTwo : uint
	{
		EE_PROFILE_DISPLAY_ORDER_TWO_1,
		EE_PROFILE_DISPLAY_ORDER_TWO_2,
		EE_PROFILE_DISPLAY_ORDER_TWO_DISABLE
	}
}
