namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    /// <summary>
    /// command header of structure of first commmunication version
    /// </summary>
    public class BthV0Header
    {
        /// <summary>
        /// Magic for this version command
        /// </summary>
        public uint Magic { get; set; }
        /// <summary>
        /// The remaining header fields are plain uint values. No checks are done on them here.
        /// </summary>
        public uint CryptoIdentifier { get; set; }
        public uint PacketSeqNo { get; set; }
        public uint PacketType { get; set; }
        public uint PayloadLen { get; set; }
        public uint CrcOfPayload { get; set; }
        public uint CrcOfHeader { get; set; }
    }
}
