/*
 * Defines twenty uint-backed scanner contexts numbered 0 to 19. None is 0 and the drive contexts
 * take 1 to 4.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScannerContext : uint
	{
		EE_SCC_NONE,
		EE_SCC_DRIVE_1,
		EE_SCC_DRIVE_2,
		EE_SCC_DRIVE_3,
		EE_SCC_DRIVE_4,
		/// <summary>
		/// Menu through lock take 5 to 19 in declared order.
		/// </summary>
		EE_SCC_MENU,
		EE_SCC_SEAT,
		EE_SCC_IR,
		EE_SCC_VALUE_CHANGE,
		EE_SCC_TIME_SETTING_2,
		EE_SCC_TIME_SETTING_3,
		EE_SCC_BUTTONS_1_CONFIRM,
		EE_SCC_BUTTONS_1_CANCEL,
		EE_SCC_BUTTONS_2,
		EE_SCC_CLICK_TO_PHONE,
		EE_SCC_SWITCH_CONTROL,
		EE_SCC_MOUSE_MOVE,
		EE_SCC_MOUSE_CLICK,
		EE_SCC_HOME,
		EE_SCC_LOCK
	}
}
