/*
 * Defines two uint-backed scan step counts: one step is 0 and two steps is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScanOrderStepNumber : uint
	{
		EE_SOSN_1_STEP,
		EE_SOSN_2_STEP
	}
}
