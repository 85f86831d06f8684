/*
 * Reads and writes a version header block. It holds a programmer type at byte 16, then Major,
 * Minor and Release as 4-byte values from byte 20, an access level, and optional brand and date
 * fields. The parsing constructor reads these by advancing a running offset, and GetData writes
 * all ten fields back as 4-byte values in the same order.
 */
using System;
using galvitix.econ.Core.Utilities;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    ///     Information block at the top which describes the programmer's version
    /// </summary>
    public class XpaHeaderDataBlock : ConcreteDataBlock
    {
        public XpaHeaderDataBlock()
        {
            Tag = 59475u;
        }

        public XpaHeaderDataBlock(byte[] aRawData)
        {
            GetHeaderData(aRawData);
            // Only the low byte of the two bytes read is kept, but the slot is 4 bytes wide, which
            // is why Major starts at byte 20.
            Programmertype = (ProgrammerType)(byte) BitConverter.ToChar(aRawData, 16);
            var dataStartOffset = 20;
            Major = BitConverter.ToUInt32(aRawData, dataStartOffset);
            dataStartOffset += 4;
            Minor = BitConverter.ToUInt32(aRawData, dataStartOffset);
            dataStartOffset += 4;
            Release = BitConverter.ToUInt32(aRawData, dataStartOffset);
            dataStartOffset += 4;
            // The access level is at byte 32 and, like the programmer type, keeps only the low
            // byte of its 4-byte slot.
            AccessLevel = (byte) BitConverter.ToChar(aRawData, dataStartOffset);
            // The brand fields follow; files written without them keep 0 there.
            if (aRawData.Length >= dataStartOffset + 24)
            {
                // The length check requires at least 56 bytes, so that BrandingSerial at bytes 52
                // to 55 fits; BrandId starts at byte 36.
                BrandId = BitConverter.ToUInt32(aRawData, dataStartOffset + 4);
                Year = BitConverter.ToUInt32(aRawData, dataStartOffset + 8);
                Month = BitConverter.ToUInt32(aRawData, dataStartOffset + 12);
                Day = BitConverter.ToUInt32(aRawData, dataStartOffset + 16);
                BrandingSerial = BitConverter.ToUInt32(aRawData, dataStartOffset + 20);
            }
        }

        public ProgrammerType Programmertype { get; set; }
        public uint Major { get; set; }
        public uint Minor { get; set; }
        public uint Release { get; set; }
        public byte AccessLevel { get; set; }
        public uint BrandId { get; set; }
        public uint Year { get; set; }
        public uint Month { get; set; }
        public uint Day { get; set; }
        public uint BrandingSerial { get; set; }

        public override byte[] GetData()
        {
            // The output is always 40 bytes, with the brand fields included even if they were
            // absent on read.
            return ByteArrayExtension.Combine(BitConverter.GetBytes((uint) Programmertype), BitConverter.GetBytes(Major),
                BitConverter.GetBytes(Minor), BitConverter.GetBytes(Release), BitConverter.GetBytes((uint) AccessLevel),
                BitConverter.GetBytes(BrandId), BitConverter.GetBytes(Year), BitConverter.GetBytes(Month),
                BitConverter.GetBytes(Day), BitConverter.GetBytes(BrandingSerial));
        }
    }
}
