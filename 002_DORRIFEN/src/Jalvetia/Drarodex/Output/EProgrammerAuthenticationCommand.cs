/*
 * Defines four uint-backed programmer authentication commands numbered 0 to 3, with undefined as
 * 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProgrammerAuthenticationCommand : uint
	{
		EE_PROGRAMMER_AUTHENTICATION_COMMAND_UNDEFINED,
		EE_PROGRAMMER_AUTHENTICATION_COMMAND_UNSUBSCRIBE,
		EE_PROGRAMMER_AUTHENTICATION_COMMAND_RETRY,
		EE_PROGRAMMER_AUTHENTICATION_COMMAND_DISABLE_AUTHENTICATION_TIMEOUT
	}
}
