/*
 * Defines five uint-backed MPI entry types: joystick X, Y and center take 0 to 2, digital is 3 and
 * analog is 4.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMpiEntryType : uint
	{
		EE_MPI_JOYSTICK_X,
		EE_MPI_JOYSTICK_Y,
		EE_MPI_JOYSTICK_CENTER,
		EE_MPI_DIGITAL,
		EE_MPI_ANALOG
	}
}
