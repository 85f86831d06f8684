/*
 * Defines seven uint-backed mode jack commands, numbered 0 to 6 in declared order.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EModeJackCommandType : uint
	{
		EE_MJCT_PROFILE_CHANGE,
		EE_MJCT_MODE_SHORTCUT,
		EE_MJCT_TOGGLE,
		EE_MJCT_SLEEP,
		EE_MJCT_HOME,
		EE_MJCT_INACTIVE,
		EE_MJCT_ENTER_LOCK
	}
}
