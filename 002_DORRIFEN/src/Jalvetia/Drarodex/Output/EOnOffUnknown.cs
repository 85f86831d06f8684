/*
 * Defines three uint-backed states: unknown is 0, off is 1 and on is 2, so off and on are one
 * higher than in EOnOff.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EOnOffUnknown : uint
	{
		EE_OOU_UNKNOWN,
		EE_OOU_OFF,
		EE_OOU_ON
	}
}
