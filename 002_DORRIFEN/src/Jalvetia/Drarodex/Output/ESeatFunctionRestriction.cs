/*
 * Defines four uint-backed seat function restrictions numbered 0 to 3.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatFunctionRestriction : uint
	{
		EE_RESTRICTION_TYPE_FORWARD_RESTRICTED,
		EE_RESTRICTION_TYPE_REVERSE_RESTRICTED,
		EE_RESTRICTION_TYPE_STOP,
		EE_RESTRICTION_TYPE_INHIBIT
	}
}
