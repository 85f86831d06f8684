/*
 * Defines five uint-backed shortcuts numbered 0 to 4, with disabled as 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EShortcut : uint
	{
		EE_SHORTCUT_DISABLED,
		EE_SHORTCUT_DRIVE_1,
		EE_SHORTCUT_SEAT,
		EE_SHORTCUT_AUX_MENU,
		EE_SHORTCUT_CUSTOM_MIO
	}
}
