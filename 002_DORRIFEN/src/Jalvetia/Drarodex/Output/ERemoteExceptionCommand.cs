/*
 * Defines two uint-backed remote exception commands: unknown is 0 and clear history is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ERemoteExceptionCommand : uint
	{
		EE_RE_CMD_UNKNOWN,
		EE_RE_CMD_CLEAR_HISTORY
	}
}
