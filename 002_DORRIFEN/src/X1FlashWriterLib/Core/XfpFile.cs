using System;
using System.IO;
using galvitix.econ.Core.Utilities;

namespace X1FlashWriterLib.Core
{
    /// <summary>
    /// An X1 firmware package (.xfp). It starts with the XfpHeader block:
    /// [u32 tag 0xE854][u32 block length 28][u32 major][u32 minor][u32 release][u32 options]
    /// [u32 CRC32 of all the bytes after the header]; the firmware images (XfwHeader blocks)
    /// follow. All numbers little-endian. A package that doesn't read so throws InvalidDataException.
    /// </summary>
    public class XfpFile
    {
        public const int HeaderLength = 28;

        private readonly uint _major;
        private readonly uint _minor;
        private readonly uint _release;
        private readonly uint _options;

        public XfpFile(string aFileName, Stream aStream)
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                aStream.CopyTo(ms);
                data = ms.ToArray();
            }

            if (data.Length < HeaderLength
                || BitConverter.ToUInt32(data, 0) != (uint)DataBlockTypes.XfpHeader
                || BitConverter.ToUInt32(data, 4) != HeaderLength)
            {
                throw new InvalidDataException(aFileName + ": no firmware package header");
            }

            var body = new byte[data.Length - HeaderLength];
            Array.Copy(data, HeaderLength, body, 0, body.Length);
            if (Crc32.Compute(body) != BitConverter.ToUInt32(data, 24))
            {
                throw new InvalidDataException(aFileName + ": firmware package CRC mismatch");
            }

            _major = BitConverter.ToUInt32(data, 8);
            _minor = BitConverter.ToUInt32(data, 12);
            _release = BitConverter.ToUInt32(data, 16);
            _options = BitConverter.ToUInt32(data, 20);
        }

        /// <summary>
        /// "major.minor.release".
        /// </summary>
        public string GetVersion()
        {
            return _major + "." + _minor + "." + _release;
        }

        public uint GetOptions()
        {
            return _options;
        }
    }
}
