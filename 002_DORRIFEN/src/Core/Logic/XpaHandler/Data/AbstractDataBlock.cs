namespace Core.Logic.XPAHandler.Data
{
    public abstract class AbstractDataBlock
    {
        /// <summary>
        /// Header is four uints of 4 bytes each: 4 * 4 = 16 bytes before the payload.
        /// </summary>
        public const byte BLOCKDATAOFFSET = 16; // (Tag + Size + Options + Checksum) * 4 = Byte Aligned
        /// <summary>
        /// One uint of 4 bytes, used here to skip a 4-byte field after the header.
        /// </summary>
        public const byte STANDARDOFFSET = 4; // Tag & Size * 4 = Byte Aligned

        public abstract byte[] GetData();

        public uint Tag { get; set; }

        public uint Size { get; set; }

        public uint Options { get; set; }

        public uint Checksum { get; set; }
    }
}
