/*
 * Defines 23 uint-backed navigation profiles numbered 0 to 22. None is 0, the drive profiles take
 * 1 to 4, the seat profiles take 5 to 16, and home through lock take 17 to 22.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ENavigationProfile : uint
	{
		EE_NAVP_NONE,
		EE_NAVP_DRIVE1,
		EE_NAVP_DRIVE2,
		EE_NAVP_DRIVE3,
		EE_NAVP_DRIVE4,
		/// <summary>
		/// Seat profile N has the value N + 4, so SEAT1 is 5 and SEAT12 is 16.
		/// </summary>
		EE_NAVP_SEAT1,
		EE_NAVP_SEAT2,
		EE_NAVP_SEAT3,
		EE_NAVP_SEAT4,
		EE_NAVP_SEAT5,
		EE_NAVP_SEAT6,
		EE_NAVP_SEAT7,
		EE_NAVP_SEAT8,
		EE_NAVP_SEAT9,
		EE_NAVP_SEAT10,
		EE_NAVP_SEAT11,
		EE_NAVP_SEAT12,
		EE_NAVP_HOME,
		EE_NAVP_AUX_AND_SETTINGS,
		EE_NAVP_INPUT_DEVICE_SELECTION,
		EE_NAVP_FIRMWARE_UPDATE,
		EE_NAVP_CLINIC_MODE,
		EE_NAVP_LOCK
	}
}
