/*
 * Defines two uint-backed reverse latch settings: off is 0 and the one-step setting is fixed at 5.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ELatchTypeRev : uint
	{
		EE_LATCH_TYPE_REV_OFF = 0u,
		EE_LATCH_TYPE_REV_1_STEP = 5u
	}
}
