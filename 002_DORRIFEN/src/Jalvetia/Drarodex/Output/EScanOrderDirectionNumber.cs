/*
 * Defines two uint-backed scan direction counts: four is 0 and eight is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScanOrderDirectionNumber : uint
	{
		EE_SODN_4_DIRECTION,
		EE_SODN_8_DIRECTION
	}
}
