namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// from CO_NMT_internal.h (CAN Open Stack v4.14).
    /// Description: Definition of node state.
    /// </summary>
    public enum NodeState : byte
    {
        /// <summary>
        /// Stored as a byte. The values are not contiguous (0, 1, 4, 5, 0x7F, 0x80, 0x81), so a
        /// cast byte may be unnamed. Numbering differs from EDeviceState, where Operational is 3,
        /// not 5.
        /// </summary>
        Unknown = 0,
        Initialising = 1,
        Stopped = 4,
        Operational = 5,
        PreOperational = 0x7F,
        ResetApplication = 0x80,
        ResetComm = 0x81
    }
}
