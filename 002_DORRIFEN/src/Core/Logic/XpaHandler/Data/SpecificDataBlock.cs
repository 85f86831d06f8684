/*
 * Parses and rebuilds a block holding a length-prefixed UTF-8 name followed by its data. The name
 * size is at byte 16, the name starts at byte 20, and the data comes after it; GetData writes
 * these three parts back in the same order.
 */
using System;
using System.Text;
using galvitix.econ.Core.Utilities;

namespace Core.Logic.XPAHandler.Data
{
    public class SpecificDataBlock : ConcreteDataBlock
    {
        public SpecificDataBlock()
        {
            Tag = 59656u;
            SpecificNameSize = 0;
            SpecificName = string.Empty;
        }
        public SpecificDataBlock(byte[] aRawData)
        {
            GetHeaderData(aRawData);
            SpecificNameSize = (uint)BitConverter.ToInt32(aRawData, 16);
            var encoding = new UTF8Encoding();
            // NUL characters are removed, so a zero-padded name keeps only its text.
            SpecificName = encoding.GetString(aRawData, 20, (int)SpecificNameSize).Replace("\0","");
            // The data begins right after the name, so a size of 8 puts it at byte 28.
            var dataOffset = 20 + SpecificNameSize;
            GetDataBuffer(aRawData, (int)dataOffset);
        }
        public uint SpecificNameSize { get; private set; }
        public string SpecificName { get; set; }
        public override byte[] GetData()
        {
            var nameBytes = SpecificName.ConvertToByteArray();
            // Resize appends one zero byte, so the name "AB" is written as 3 bytes with a length
            // prefix of 3.
            Array.Resize(ref nameBytes, nameBytes.Length + 1);
            return ByteArrayExtension.Combine(BitConverter.GetBytes((uint)nameBytes.Length), nameBytes,
                Data);
        }
    }
}
