/*
 * Defines two uint-backed pressure settings: EE_PRESSURE_2 is 0 and EE_PRESSURE_4 is 1, so a value
 * differs from the number in its name.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EPressure : uint
	{
		EE_PRESSURE_2,
		EE_PRESSURE_4
	}
}
