/*
 * Defines eight uint-backed profile text choices numbered 0 to 7.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileText : uint
	{
		EE_PT_INDOOR,
		EE_PT_OUTDOOR,
		EE_PT_SLOW,
		EE_PT_FAST,
		EE_PT_SCHOOL,
		EE_PT_WORK,
		EE_PT_RAMP,
		EE_PT_SPORT
	}
}
