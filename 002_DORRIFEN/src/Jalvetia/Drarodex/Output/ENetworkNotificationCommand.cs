/*
 * Defines six uint-backed network notification commands: unknown is 0 and the rest take 1 to 5.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ENetworkNotificationCommand : uint
	{
		EE_NMT_UNKNOWN,
		EE_NMT_ENABLE_LOGICALMASTER,
		EE_NMT_NODELIST_CHANGED,
		EE_NMT_UNCONFIGURED_NODE,
		EE_NMT_DUPLICATED_NODE,
		EE_NMT_LSS_ACTIVE
	}
}
