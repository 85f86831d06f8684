/*
 * Reads a block whose raw bytes hold the 16-byte header, a 4-byte Guid at offset 16 and the
 * payload from offset 20; GetData writes the Guid back in front of the payload.
 */
#region

using galvitix.econ.Core.Utilities;
using System;

#endregion

namespace Core.Logic.XPAHandler.Data
{
    public class ByteArrayDataBlock : ConcreteDataBlock
    {
        public uint Guid { get; set; }

        public ByteArrayDataBlock()
        {
        }

        /// <summary>
        /// Input shorter than 20 bytes makes BitConverter throw before any payload is copied.
        /// </summary>
        public ByteArrayDataBlock(byte[] aRawData)
        {
            GetHeaderData(aRawData);
            Guid = BitConverter.ToUInt32(aRawData, BLOCKDATAOFFSET);
            GetDataBuffer(aRawData, BLOCKDATAOFFSET + STANDARDOFFSET);
        }

        public override byte[] GetData()
        {
            return ByteArrayExtension.Combine(BitConverter.GetBytes(Guid), Data);
        }
    }
}
