/*
 * Defines uint-backed four-slot display orders: positions 1 to 4 take 0 to 3 and disable is 4.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileDisplayOrderFour : uint
	{
		EE_PROFILE_DISPLAY_ORDER_FOUR_1,
		EE_PROFILE_DISPLAY_ORDER_FOUR_2,
		EE_PROFILE_DISPLAY_ORDER_FOUR_3,
		EE_PROFILE_DISPLAY_ORDER_FOUR_4,
		EE_PROFILE_DISPLAY_ORDER_FOUR_DISABLE
	}
}
