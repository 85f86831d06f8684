/*
 * Defines two uint-backed mode jack configuration types: jack configuration is 0 and mapped IO is
 * 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EModeJackConfigurationType : uint
	{
		EE_MJCT_JACK_CONFIGURATION,
		EE_MJCT_MAPPED_IO
	}
}
