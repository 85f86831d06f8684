/*
 * Defines five uint-backed on/off switch types, with disabled as 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EOnOffSwitchType : uint
	{
		EE_OOST_DISABLED,
		EE_OOST_POWER_MODE,
		EE_OOST_EMERGENCY_STOP,
		EE_OOST_EMERGENCY_STOP_POWER_MODE,
		EE_OOST_EMERGENCY_STOP_POWER_MODE_TOGGLE
	}
}
