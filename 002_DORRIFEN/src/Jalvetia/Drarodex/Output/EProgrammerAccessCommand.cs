/*
 * Defines uint-backed programmer access commands. Undefined through drive inhibit take 0 to 4,
 * output inhibit is set to 7 and configurable to 10.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProgrammerAccessCommand : uint
	{
		EE_PROGRAMMER_ACCESS_COMMAND_UNDEFINED,
		EE_PROGRAMMER_ACCESS_COMMAND_SET_STATE_SOFTWARE_UPDATE,
		EE_PROGRAMMER_ACCESS_COMMAND_SET_STATE_POWER_OFF_CYCLE_REQUIRED,
		EE_PROGRAMMER_ACCESS_COMMAND_SET_STATE_NORMAL,
		EE_PROGRAMMER_ACCESS_COMMAND_REQUEST_DRIVE_INHIBIT,
		/// <summary>
		/// Values 5, 6, 8 and 9 have no member, so casting any of them gives an unnamed enum value.
		/// </summary>
		EE_PROGRAMMER_ACCESS_COMMAND_REQUEST_OUTPUT_INHIBIT = 7u,
		EE_PROGRAMMER_ACCESS_COMMAND_REQUEST_CONFIGURABLE = 10u
	}
}
