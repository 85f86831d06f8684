/*
 * Defines two uint-backed profile group sizes: two is 0 and four is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileGroupType : uint
	{
		EE_PGT_TWO,
		EE_PGT_FOUR
	}
}
