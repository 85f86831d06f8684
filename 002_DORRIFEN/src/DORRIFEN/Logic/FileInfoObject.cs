/*
 * Decodes one binary directory-listing record from the device into an entry kind, a size and a
 * UTF-8 name; the constructor does all the parsing, and the properties are read-only afterwards.
 */
using System;
using System.Text;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Container for infos of files and directories inside a directory on the device.
    /// </summary>
    public class FileInfoObject
    {
        public enum EFileInfoObjectType : uint
        {
            E_DIRECTORY = 0,

            E_FILE = 1
        }

        /// <summary>
        /// Raw type code marking a directory; the constructor maps any other value, FileType
        /// included, to E_FILE.
        /// </summary>
        private const uint DirectoryType = 0x10;
        private const uint FileType = 0x20;

        /// <summary>
        /// rawData needs at least 36 bytes, or BitConverter throws; values are read in the
        /// machine's byte order.
        /// </summary>
        public FileInfoObject(byte[] rawData)
        {
            // 0-3 = type of entry, 4-11 = create time, 12-19 = modify time, 20-27 = alloc time, 28-35 = size, 36-x = name
            bool dataValidFlag = true;
            uint rawType = BitConverter.ToUInt32(rawData, 0);
            UInt64 rawCreateTime = BitConverter.ToUInt64(rawData, 4);
            UInt64 rawModifyTime = BitConverter.ToUInt64(rawData, 12);
            UInt64 rawAllocTime = BitConverter.ToUInt64(rawData, 20);
            UInt64 rawSize = BitConverter.ToUInt64(rawData, 28);

            string rawName = "";
            uint nameStart = 36;
            uint nameEnd = nameStart;
            // Scans for the zero byte that ends the name: the loop stops with nameEnd on that
            // byte, or on the array's last byte if there is none; e.g. 'ab' at offsets 36-37 with
            // 0 at 38 gives nameEnd 38 and length 2.
            for (byte b = 0xFF; b != 0x00 && nameEnd < rawData.Length - 1; nameEnd++, b = rawData[nameEnd])
            {
            }

            if (nameEnd - nameStart > 0)
            {
                uint nameLength = nameEnd - nameStart;
                var filename = new byte[nameLength];
                Array.Copy(rawData, nameStart, filename, 0, nameLength);
                rawName = Encoding.UTF8.GetString(filename);
            }

            if (dataValidFlag)
            {
                if (DirectoryType == rawType)
                {
                    Type = EFileInfoObjectType.E_DIRECTORY;
                }
                else
                {
                    Type = EFileInfoObjectType.E_FILE;
                }

                Size = rawSize;
                Name = rawName;
            }
        }

        public EFileInfoObjectType Type
        {
            get;
            private set;
        }

        public UInt64 Size
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }
    }
}
