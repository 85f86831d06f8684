/*
 * Defines three uint-backed actuator restrictions whose values equal the first three
 * ESeatFunctionRestriction members.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatRestrictionActuator : uint
	{
		EE_ACTUATOR_RESTRICTION_TYPE_FORWARD_RESTRICTED,
		EE_ACTUATOR_RESTRICTION_TYPE_REVERSE_RESTRICTED,
		EE_ACTUATOR_RESTRICTION_TYPE_STOP
	}
}
