namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    /// <summary>
    /// Base for version 0 Bluetooth commands: a header followed by the raw payload bytes.
    /// </summary>
    public abstract  class BthV0CmdBase
    {
        /// <summary>
        /// Command header for communication
        /// </summary>
        public BthV0Header Header { get; set; }

        /// <summary>
        /// Command payload
        /// </summary>
        public byte[] Payload { get; set; }
    }
}
