// Stands in for the CANopen stack and CAN adapter: an SDO client session to one node of the simulated bus.
using System;
using CanOpenSim;

namespace GalviTix.CanOpen
{
    /// <summary>
    /// SDO client session. Transfers run at once on the simulated node; the timeouts are not waited for.
    /// An SDO abort is thrown as <see cref="JalvetiaSdoIoException"/> with the abort code and its text.
    /// </summary>
    public class SdoSession
    {
        internal SdoSession(int connId, uint nodeId)
        {
            ConnId = connId;
            NodeId = nodeId;
        }

        public int ConnId { get; }

        public uint NodeId { get; }

        /// <summary>
        /// True when the node answers an upload of the given entry.
        /// </summary>
        public bool Ping(uint index, uint subIndex)
        {
            try
            {
                Upload(index, subIndex);
                return true;
            }
            catch (JalvetiaSdoIoException)
            {
                return false;
            }
        }

        public void WriteUInt32(uint index, uint subIndex, int timeout, uint value)
        {
            Download(index, subIndex, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the whole buffer to the entry (segmented download).
        /// </summary>
        public void WriteBuffer(uint index, uint subIndex, int timeout, byte[] data)
        {
            Download(index, subIndex, data);
        }

        /// <summary>
        /// Reads the entry into the buffer and returns the count of bytes read.
        /// </summary>
        public int ReadBuffer(uint index, uint subIndex, int timeout, byte[] buffer)
        {
            var data = Upload(index, subIndex);
            if (data.Length > buffer.Length)
            {
                throw SdoAbort.Exception(SdoAbort.LengthTooHigh);
            }

            Array.Copy(data, buffer, data.Length);
            return data.Length;
        }

        private byte[] Upload(uint index, uint subIndex)
        {
            return Node().Upload(index, subIndex);
        }

        private void Download(uint index, uint subIndex, byte[] data)
        {
            Node().Download(index, subIndex, (byte[])data.Clone());
        }

        /// <summary>
        /// The node behind the session; an unserved session or a silent node times out.
        /// </summary>
        private SimNode Node()
        {
            var node = CanJobDispatcher.Serves(this) ? SimBus.Find(NodeId) : null;
            if (node == null)
            {
                throw SdoAbort.Exception(SdoAbort.Timeout);
            }

            return node;
        }
    }
}
