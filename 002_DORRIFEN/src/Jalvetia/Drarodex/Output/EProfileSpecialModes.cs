/*
 * Defines special profile modes whose numbers match EProfileAllModes, using only 0, 1, 3, 5 and 6.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileSpecialModes : uint
	{
		EE_PSM_DISABLED,
		EE_PSM_INDOOR_SLOW,
		EE_PSM_OUTDOOR_MODERATE = 3u,
		EE_PSM_SEAT = 5u,
		EE_PSM_AUXILIARY = 6u
	}
}
