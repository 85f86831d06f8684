/*
 * Defines three uint-backed send-code settings: inactive is 0, long is 1 and short is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESendCodeDirectly : uint
	{
		EE_SCD_INACTIVE,
		EE_SCD_LONG,
		EE_SCD_SHORT
	}
}
