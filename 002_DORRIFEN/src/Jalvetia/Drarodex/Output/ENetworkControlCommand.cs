/*
 * Defines eleven uint-backed network control commands numbered 0 to 10, with undefined as 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ENetworkControlCommand : uint
	{
		EE_NMT_UNDEFINED,
		/// <summary>
		/// Node start through communication reset take 1 to 5, and the control commands take 6 to
		/// 10.
		/// </summary>
		EE_NMT_NODE_START,
		EE_NMT_NODE_STOP,
		EE_NMT_NODE_PREOP,
		EE_NMT_NODE_RESET,
		EE_NMT_COMM_RESET,
		EE_NMT_CONTROL_STANDALONE,
		EE_NMT_CONTROL_STOP_NETWORK_CHECK,
		EE_NMT_CONTROL_CONFIRM_LOST_HEARTBEAT,
		EE_NMT_CONTROL_STORE_LSS_CONFIG,
		EE_NMT_CONTROL_RESET_LSS_CONFIG
	}
}
