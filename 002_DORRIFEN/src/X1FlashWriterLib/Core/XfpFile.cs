using System;
using System.Collections.Generic;
using System.IO;
using belviVel;
using galvitix.econ.Core.Utilities;

namespace X1FlashWriterLib.Core
{
    /// <summary>
    /// An X1 firmware package (.xfp). It starts with the XfpHeader block:
    /// [u32 tag 0xE854][u32 block length 28][u32 major][u32 minor][u32 release][u32 options]
    /// [u32 CRC32 of all the bytes after the header]; the firmware images (XfwHeader blocks)
    /// follow, each from its XfwHeader block to the next (see belviVel.XfwFile). All numbers
    /// little-endian. A package that doesn't read so throws InvalidDataException.
    /// </summary>
    public class XfpFile
    {
        public const int HeaderLength = 28;

        private readonly uint _major;
        private readonly uint _minor;
        private readonly uint _release;
        private readonly uint _options;
        private readonly byte[] _body;
        private List<XfwFile> _xfwFiles;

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
            _body = body;
        }

        /// <summary>
        /// The firmware images of the package, read on first use.
        /// </summary>
        public List<XfwFile> XfwFiles
        {
            get
            {
                if (_xfwFiles == null)
                {
                    var starts = new List<int>();
                    for (var offset = 0; offset + 6 <= _body.Length;)
                    {
                        if (BitConverter.ToUInt16(_body, offset) == (ushort)DataBlockTypes.XfwHeader)
                        {
                            starts.Add(offset);
                        }

                        var length = BitConverter.ToUInt32(_body, offset + 2);
                        if (length > _body.Length - offset - 6)
                        {
                            break;
                        }

                        offset += 6 + (int)length;
                    }

                    if (_body.Length > 0 && (starts.Count == 0 || starts[0] != 0))
                    {
                        throw new InvalidDataException("firmware package: no firmware image header");
                    }

                    starts.Add(_body.Length);
                    var files = new List<XfwFile>();
                    for (var i = 0; i + 1 < starts.Count; i++)
                    {
                        files.Add(new XfwFile(_body.AsSpan(starts[i], Math.Min(starts[i + 1], _body.Length) - starts[i]).ToArray()));
                    }

                    _xfwFiles = files;
                }

                return _xfwFiles;
            }
        }

        /// <summary>
        /// True when the package's image with the software GUID (of its main application, generic
        /// binary or first container file) runs on the device type with the hardware major version.
        /// </summary>
        public bool IsSwCompatibleHwVersion(uint deviceTypeGuid, uint swGuid, uint hwMajorVersion)
        {
            var xfw = XfwFiles.Find(file => file.SoftwareGuid() == swGuid);
            return xfw != null && xfw.DeviceTypeGuid == deviceTypeGuid
                && xfw.LowestHwMajor <= hwMajorVersion && hwMajorVersion <= xfw.HighestHwMajor;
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
