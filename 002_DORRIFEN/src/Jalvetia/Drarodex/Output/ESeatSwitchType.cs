/*
 * Defines uint-backed seat switch types: normally open is 0, normally closed is 1 and analog is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatSwitchType : uint
	{
		EE_SWITCH_TYPE_NORMALY_OPEN,
		EE_SWITCH_TYPE_NORMALY_CLOSED,
		EE_SWITCH_TYPE_ANALOG
	}
}
