/*
 * Defines attendant profile modes whose numbers match the same-named members of EProfileAllModes,
 * skipping 3 and 4.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileAttendantModes : uint
	{
		EE_PACM_DISABLED,
		EE_PACM_INDOOR_SLOW,
		EE_PACM_INDOOR_MODERATE,
		EE_PACM_SEAT = 5u,
		EE_PACM_AUXILIARY = 6u
	}
}
