/*
 * Models a factory-defaults header block: the byte-array constructor lets the base parse the
 * header, then reads four fields at fixed offsets, and GetData writes the same fields back in that
 * order.
 */
using Core.Logic.XPAHandler.Data;
using galvitix.econ.Core.Utilities;

using System;

namespace Core.Logic.XPAHandler.Logic
{
    public class XpaFactoryDefaultsHeaderDataBlock : ConcreteDataBlock
    {
        public long Timestamp { get; set; }
        public uint Major { get; set; }
        public uint Minor { get; set; }
        public int Random { get; set; }

        public XpaFactoryDefaultsHeaderDataBlock() : base()
        {
            Tag = 59480;
        }

        public XpaFactoryDefaultsHeaderDataBlock(byte[] aRawData)
        {
            GetHeaderData(aRawData);
            // Timestamp is at 16 and takes 8 bytes, then Major at 24, Minor at 28 and Random at
            // 32. aRawData needs at least 36 bytes, or BitConverter throws.
            Timestamp = BitConverter.ToInt64(aRawData, 16);

            int readOffset = 24;
            Major = BitConverter.ToUInt32(aRawData, readOffset);

            readOffset += 4;
            Minor = BitConverter.ToUInt32(aRawData, readOffset);

            readOffset += 4;
            Random = BitConverter.ToInt32(aRawData, readOffset);
        }

        public override byte[] GetData()
        {
            // Returns 20 bytes (8 + 4 + 4 + 4) holding only these four fields.
            return ByteArrayExtension.Combine(
                    BitConverter.GetBytes(Timestamp),
                    BitConverter.GetBytes(Major),
                    BitConverter.GetBytes(Minor),
                    BitConverter.GetBytes(Random)
                );
        }
    }
}
