/*
 * Defines uint-backed seat actuator directions: reverse is 0 and forward is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatActuatorDriveDirection : uint
	{
		EE_REVERSE,
		EE_FORWARD
	}
}
