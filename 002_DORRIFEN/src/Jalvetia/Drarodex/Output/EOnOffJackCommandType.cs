/*
 * Defines eight uint-backed on/off jack commands numbered 0 to 7. Power off sits at 3, so sleep
 * and the later members are one higher than in EModeJackCommandType.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EOnOffJackCommandType : uint
	{
		EE_OOJCT_PROFILE_CHANGE,
		EE_OOJCT_MODE_SHORTCUT,
		EE_OOJCT_TOGGLE,
		EE_OOJCT_POWER_OFF,
		EE_OOJCT_SLEEP,
		EE_OOJCT_HOME,
		EE_OOJCT_INACTIVE,
		EE_OOJCT_ENTER_LOCK
	}
}
