/*
 * Defines three uint-backed speed scales: slow is 0, medium is 1 and fast is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESpeedScale : uint
	{
		EE_SPEED_SCALE_SLOW,
		EE_SPEED_SCALE_MEDIUM,
		EE_SPEED_SCALE_FAST
	}
}
