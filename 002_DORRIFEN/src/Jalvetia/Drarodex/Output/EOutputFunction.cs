/*
 * Defines three uint-backed output functions: none is 0, drive is 1 and seat is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EOutputFunction : uint
	{
		EE_OFCT_NONE,
		EE_OFCT_DRIVE,
		EE_OFCT_SEAT
	}
}
