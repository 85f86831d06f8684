/*
 * Defines nine uint-backed start-manager commands numbered 0 to 8 in declared order.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EStartmanagerCommand : uint
	{
		EE_STARTMANAGER_COMMAND_UNKNOWN,
		EE_STARTMANAGER_COMMAND_ABORT,
		EE_STARTMANAGER_COMMAND_APPLICATION_START_INHIBIT,
		/// <summary>
		/// The members with updater and ECON prefixes share this numbering and take 3, 4 and 6 to
		/// 8.
		/// </summary>
		EE_UPDATERCOMMAND_SOFTWAREUPDATE_REQUEST,
		EE_UPDATERCOMMAND_SOFTWAREUPDATE_MODE_REQUEST,
		EE_STARTMANAGER_COMMAND_START_TESTSOFTWARE,
		EE_ECON_COMMAND_CONFIGURABLE,
		EE_ECON_COMMAND_OPERATING,
		EE_ECON_COMMAND_REQUEST_POWER_CYCLE
	}
}
