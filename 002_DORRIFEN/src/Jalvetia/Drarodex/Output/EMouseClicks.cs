/*
 * Defines sixteen uint-backed mouse click kinds, numbered 0 to 15 in declared order.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMouseClicks : uint
	{
		EE_MC_SWITCHES,
		/// <summary>
		/// The base, mode and key groups each run toggle, auto, hold where present, so base toggle
		/// is 1 and key hold is 13.
		/// </summary>
		EE_MC_BASE_TOGGLE,
		EE_MC_BASE_AUTO,
		EE_MC_BASE_HOLD,
		EE_MC_MODE_TOGGLE,
		EE_MC_MODE_AUTO,
		EE_MC_MODE_HOLD,
		EE_MC_DOUBLE_LEFT_TOGGLE,
		EE_MC_DOUBLE_RIGHT_TOGGLE,
		EE_MC_DOUBLE_LEFT_AUTO,
		EE_MC_DOUBLE_RIGHT_AUTO,
		EE_MC_KEY_TOGGLE,
		EE_MC_KEY_AUTO,
		EE_MC_KEY_HOLD,
		EE_MC_KEYS,
		EE_MC_DWELL
	}
}
