/*
 * Defines seven uint-backed profile modes numbered 0 to 6, with disabled as 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileAllModes : uint
	{
		EE_PAM_DISABLED,
		EE_PAM_INDOOR_SLOW,
		EE_PAM_INDOOR_MODERATE,
		EE_PAM_OUTDOOR_MODERATE,
		EE_PAM_OUTDOOR_FAST,
		EE_PAM_SEAT,
		EE_PAM_AUXILIARY
	}
}
