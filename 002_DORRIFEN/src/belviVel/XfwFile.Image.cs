using System;
using System.Collections.Generic;
using System.Text;
using X1FlashWriterLib.Core;

namespace belviVel
{
    /// <summary>
    /// A firmware image (.xfw) as a firmware package carries it: a row of blocks, each a u16
    /// <see cref="DataBlockTypes"/> tag, a u32 length and that many bytes (little-endian), the first
    /// an XfwHeader block. Block contents:
    /// <list type="bullet">
    /// <item>XfwHeader: u32 device type GUID, u32 lowest and u32 highest hardware major version the image runs on.</item>
    /// <item>SoftwareDescriptorV1/V2: u16 tag of the application it describes, u32 version (major &lt;&lt; 16 | minor &lt;&lt; 8 | release);
    /// V2 goes on with u32 software GUID, build, identifiers, SVN flags, SVN revision, then user id (8 bytes),
    /// build date (12) and build time (8), ASCII with NUL padding.</item>
    /// <item>GenericContainerDescriptor: u32 count, then per file a u32 software GUID and a u32 version.</item>
    /// <item>GenericSwBinaryDescriptor: u32 software GUID and u32 version.</item>
    /// </list>
    /// The same class is the firmware list's entry (fileName, versionInfo).
    /// </summary>
    public partial class XfwFile
    {
        private readonly List<KeyValuePair<DataBlockTypes, byte[]>> _blocks = new List<KeyValuePair<DataBlockTypes, byte[]>>();

        public XfwFile()
        {
        }

        /// <summary>
        /// Reads the blocks of the image; throws InvalidDataException when they don't read so.
        /// </summary>
        public XfwFile(byte[] rawData)
        {
            RawData = rawData;
            for (var offset = 0; offset < rawData.Length;)
            {
                if (rawData.Length - offset < 6 || BitConverter.ToUInt32(rawData, offset + 2) > rawData.Length - offset - 6)
                {
                    throw new System.IO.InvalidDataException("firmware image block cut short");
                }

                var length = (int)BitConverter.ToUInt32(rawData, offset + 2);
                _blocks.Add(new KeyValuePair<DataBlockTypes, byte[]>((DataBlockTypes)BitConverter.ToUInt16(rawData, offset), rawData.AsSpan(offset + 6, length).ToArray()));
                offset += 6 + length;
            }
        }

        public byte[] RawData { get; }

        /// <summary>
        /// Name the image is written under on the device's card.
        /// </summary>
        public string UploadFileName { get; set; }

        public uint DeviceTypeGuid => Word(Block(DataBlockTypes.XfwHeader), 0);

        public uint LowestHwMajor => Word(Block(DataBlockTypes.XfwHeader), 4);

        public uint HighestHwMajor => Word(Block(DataBlockTypes.XfwHeader), 8);

        public bool HasStartMgrSw() => Block(DataBlockTypes.StartManagerData) != null;

        public bool HasGenericContainer() => Block(DataBlockTypes.GenericContainerDescriptor) != null;

        public bool HasGenericSoftwareBinary() => Block(DataBlockTypes.GenericSwBinaryDescriptor) != null;

        public List<GenericVersion> GetGenericContainerFileVersions()
        {
            var data = Block(DataBlockTypes.GenericContainerDescriptor);
            var versions = new List<GenericVersion>();
            for (var i = 0; i < Word(data, 0); i++)
            {
                versions.Add(new GenericVersion(Word(data, 4 + 8 * i), Word(data, 8 + 8 * i)));
            }

            return versions;
        }

        public GenericVersion GetGenericSoftwareBinaryVersion()
        {
            var data = Block(DataBlockTypes.GenericSwBinaryDescriptor);
            return new GenericVersion(Word(data, 0), Word(data, 4));
        }

        /// <summary>
        /// The descriptor of the main application; null when the image has none.
        /// </summary>
        public SoftwareDescriptor GetMainSwVersion()
        {
            foreach (var block in _blocks)
            {
                if ((block.Key == DataBlockTypes.SoftwareDescriptorV1 || block.Key == DataBlockTypes.SoftwareDescriptorV2)
                    && block.Value.Length >= 6 && BitConverter.ToUInt16(block.Value, 0) == (ushort)DataBlockTypes.MainApplication)
                {
                    return new SoftwareDescriptor(block.Value);
                }
            }

            return null;
        }

        /// <summary>
        /// The main application's software GUID in hex and ".xfw", as the firmware list names files.
        /// </summary>
        public string CreateFileName()
        {
            return GetMainSwVersion().Guid().ToString("X") + ".xfw";
        }

        /// <summary>
        /// The software GUID the image goes by: its first container file's, its generic binary's
        /// or its main application's.
        /// </summary>
        public uint SoftwareGuid()
        {
            if (HasGenericContainer())
            {
                var versions = GetGenericContainerFileVersions();
                return versions.Count > 0 ? versions[0].SwGuid : 0;
            }

            return HasGenericSoftwareBinary() ? GetGenericSoftwareBinaryVersion().SwGuid : GetMainSwVersion()?.Guid() ?? 0;
        }

        private byte[] Block(DataBlockTypes tag)
        {
            return _blocks.Find(block => block.Key == tag).Value;
        }

        private static uint Word(byte[] data, int offset)
        {
            return data != null && data.Length >= offset + 4 ? BitConverter.ToUInt32(data, offset) : 0;
        }

        /// <summary>
        /// Software GUID and version of a generic file or binary.
        /// </summary>
        public class GenericVersion
        {
            public GenericVersion(uint swGuid, uint version)
            {
                SwGuid = swGuid;
                Major = version >> 16;
                Minor = (version >> 8) & 0xFF;
                Release = version & 0xFF;
            }

            public uint SwGuid { get; }
            public uint Major { get; }
            public uint Minor { get; }
            public uint Release { get; }
        }

        /// <summary>
        /// A software descriptor block; a V1 block gives the version alone (the rest reads 0 or empty).
        /// </summary>
        public class SoftwareDescriptor
        {
            private readonly byte[] _data;

            public SoftwareDescriptor(byte[] data)
            {
                _data = data;
            }

            public uint Major() => Word(_data, 2) >> 16;
            public uint Minor() => (Word(_data, 2) >> 8) & 0xFF;
            public uint Release() => Word(_data, 2) & 0xFF;
            public uint Guid() => Word(_data, 6);
            public uint Build() => Word(_data, 10);
            public uint Identifier() => Word(_data, 14);
            public uint SvnFlags() => Word(_data, 18);
            public uint SvnRevision() => Word(_data, 22);
            public string UserId(bool trimmed) => Text(26, 8, trimmed);
            public string BuildDate(bool trimmed) => Text(34, 12, trimmed);
            public string BuildTime(bool trimmed) => Text(46, 8, trimmed);

            private string Text(int offset, int length, bool trimmed)
            {
                if (_data.Length < offset + length)
                {
                    return string.Empty;
                }

                var text = Encoding.ASCII.GetString(_data, offset, length);
                return trimmed ? text.TrimEnd('\0', ' ') : text;
            }
        }
    }
}
