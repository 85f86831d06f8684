/*
 * Defines uint-backed menu entry points. The members up to auxiliary take 0 to 7, and seat is set
 * to 10, so 8 and 9 have no member.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMenuEntryPoint : uint
	{
		EE_MEP_LAST_USED,
		EE_MEP_HOME,
		EE_MEP_DRIVE1,
		EE_MEP_DRIVE2,
		EE_MEP_DRIVE3,
		EE_MEP_DRIVE4,
		EE_MEP_INPUT_DEVICE_SELECTION,
		EE_MEP_AUXILIARY,
		EE_MEP_SEAT = 10u
	}
}
