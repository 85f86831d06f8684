/*
 * Defines three uint-backed external device kinds, with unknown as 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMpiExternalDevice : uint
	{
		EE_EXTDEV_UNKNOWN,
		EE_EXTDEV_JOYSTICK,
		EE_EXTDEV_SWITCHES
	}
}
