/*
 * Defines three uint-backed scan sequences: clockwise is 0, counter-clockwise is 1 and custom is
 * 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScanOrderSequence : uint
	{
		EE_SOS_CLOCKWISE,
		EE_SOS_COUNTERCLOCKWISE,
		EE_SOS_CUSTOM
	}
}
