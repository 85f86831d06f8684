/*
 * Defines two uint-backed threshold comparisons: equal-or-greater is 0 and less-than is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatSwitchTreshold : uint
	{
		EE_TRESHOLD_EQUAL_GREATER_THAN,
		EE_TRESHOLD_LESS_THAN
	}
}
