/*
 * Parses a block's 16-byte header (Tag, Size, Options, Checksum, each 4 bytes) and payload from
 * raw bytes, and rebuilds the raw form with Size and a CRC-32 filled in.
 */
#region

using galvitix.econ.Core.Utilities;
using System;
using Jalvetia.Econ.Core.Utilities;

#endregion

namespace Core.Logic.XPAHandler.Data
{
    public class ConcreteDataBlock : AbstractDataBlock
    {
        public byte[] Data { get; set; }

        public void GetHeaderData(byte[] aRawData)
        {
            Tag = BitConverter.ToUInt32(aRawData, 0);
            Size = BitConverter.ToUInt32(aRawData, 4);
            Options = BitConverter.ToUInt32(aRawData, 8);
            Checksum = BitConverter.ToUInt32(aRawData, 12);
        }

        /// <summary>
        /// Copies everything from aStartPosition to the end, so a start equal to the array length
        /// yields an empty Data.
        /// </summary>
        public void GetDataBuffer(byte[] aRawData, int aStartPosition)
        {
            var length = aRawData.Length - aStartPosition;
            Data = new byte[length];
            System.Buffer.BlockCopy(aRawData, aStartPosition, Data, 0, length);
        }

        public byte[] GetByteArray()
        {
            // Zeroing Checksum first means the CRC is always computed over bytes whose checksum
            // field is zero, and Size counts the header too: 8 payload bytes give Size 16 + 8 =
            // 24.
            Checksum = 0;
            Size = (UInt32)GetRawData().Length;
            //Get the crc
            byte[] raw = GetRawData();
            Checksum = Crc32.Compute(raw);

            return GetRawData();
        }

        public override byte[] GetData()
        {
            return ByteArrayExtension.Combine(Data);
        }

        private byte[] GetRawData()
        {
            return ByteArrayExtension.Combine(
                BitConverter.GetBytes(Tag),
                BitConverter.GetBytes(Size),
                BitConverter.GetBytes(Options),
                BitConverter.GetBytes(Checksum),
                GetData());
        }
    }
}
