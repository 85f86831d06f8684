// Stands in for the CANopen stack and CAN adapter: the start manager (flash writer) server of the simulated X1 node (SDO index 0x2FFF).
using System;
using System.Collections.Generic;
using System.IO;

namespace CanOpenSim
{
    /// <summary>
    /// Takes a firmware image in blocks and programs it. Subindexes (X1FlashWriterLib.Core.SdoIndexes), u32 little-endian:
    /// <list type="bullet">
    /// <item>4 DataSize, write: the image size; starts a new transfer.</item>
    /// <item>5 TransferBlockSize, read: the largest block one Data write may carry.</item>
    /// <item>3 Data, write: the next block of the image.</item>
    /// <item>2 Command, write: 1 programs the received image.</item>
    /// <item>1 Status, read: 0 idle, 1 receiving, 2 programmed, 3 failed.</item>
    /// </list>
    /// The image is a row of blocks, each a u16 tag (X1FlashWriterLib.Core.DataBlockTypes), a u32 length and that
    /// many bytes. A SoftwareDescriptorV1/V2 block holds the u16 tag of the application it describes
    /// (MainApplication, SupervisionApplication, StartManagerData) and its u32 version; programming stores every
    /// block by tag and sets the matching version info entry (0x2FFD subindex 2, 5 or 1) to that version.
    /// Unknown tags are stored and skipped.
    /// </summary>
    public class FlashWriterServer : ISdoServer
    {
        public const uint StatusIdle = 0;
        public const uint StatusReceiving = 1;
        public const uint StatusProgrammed = 2;
        public const uint StatusFailed = 3;

        public const uint ProgramCommand = 1;

        private const ushort SoftwareDescriptorV1 = 0xE856;
        private const ushort SoftwareDescriptorV2 = 0xE857;

        private static readonly Dictionary<ushort, uint> VersionSubIndexByTarget = new Dictionary<ushort, uint>
        {
            { 0xE860, 2 },
            { 0xE862, 5 },
            { 0xE864, 1 }
        };

        private readonly SimNode _node;
        private readonly Dictionary<ushort, byte[]> _blocks = new Dictionary<ushort, byte[]>();
        private MemoryStream _image = new MemoryStream();
        private uint _dataSize;
        private uint _status = StatusIdle;

        public FlashWriterServer(SimNode node)
        {
            _node = node;
            BlockSize = 1024;
        }

        public uint BlockSize { get; set; }

        /// <summary>
        /// A programmed block by its tag, or null.
        /// </summary>
        public byte[] GetBlock(ushort tag)
        {
            lock (this)
            {
                return _blocks.TryGetValue(tag, out var block) ? block : null;
            }
        }

        public byte[] Upload(uint subIndex)
        {
            switch (subIndex)
            {
                case 1:
                    return BitConverter.GetBytes(_status);
                case 4:
                    return BitConverter.GetBytes(_dataSize);
                case 5:
                    return BitConverter.GetBytes(BlockSize);
                case 2:
                case 3:
                    throw SdoAbort.Exception(SdoAbort.General);
                default:
                    throw SdoAbort.Exception(SdoAbort.NoSubIndex);
            }
        }

        public void Download(uint subIndex, byte[] data)
        {
            switch (subIndex)
            {
                case 4:
                    _dataSize = UInt32(data);
                    _image = new MemoryStream();
                    _status = StatusReceiving;
                    break;
                case 3:
                    if (_status != StatusReceiving)
                    {
                        throw SdoAbort.Exception(SdoAbort.CannotStore);
                    }

                    if (data.Length > BlockSize || _image.Length + data.Length > _dataSize)
                    {
                        throw SdoAbort.Exception(SdoAbort.LengthTooHigh);
                    }

                    _image.Write(data, 0, data.Length);
                    break;
                case 2:
                    if (UInt32(data) != ProgramCommand)
                    {
                        throw SdoAbort.Exception(SdoAbort.ValueRange);
                    }

                    _status = _status == StatusReceiving && _image.Length == _dataSize && Program(_image.ToArray())
                        ? StatusProgrammed
                        : StatusFailed;
                    break;
                case 1:
                case 5:
                    throw SdoAbort.Exception(SdoAbort.ReadOnly);
                default:
                    throw SdoAbort.Exception(SdoAbort.NoSubIndex);
            }
        }

        private bool Program(byte[] image)
        {
            var blocks = new Dictionary<ushort, byte[]>();
            for (var offset = 0; offset < image.Length;)
            {
                if (image.Length - offset < 6)
                {
                    return false;
                }

                var tag = BitConverter.ToUInt16(image, offset);
                var length = BitConverter.ToUInt32(image, offset + 2);
                offset += 6;
                if (length > image.Length - offset)
                {
                    return false;
                }

                blocks[tag] = image.AsSpan(offset, (int)length).ToArray();
                offset += (int)length;
            }

            foreach (var block in blocks)
            {
                _blocks[block.Key] = block.Value;
                if ((block.Key == SoftwareDescriptorV1 || block.Key == SoftwareDescriptorV2) && block.Value.Length >= 6
                    && VersionSubIndexByTarget.TryGetValue(BitConverter.ToUInt16(block.Value, 0), out var subIndex))
                {
                    _node.SetUInt32(SimNode.VersionInfoSdoIndex, subIndex, BitConverter.ToUInt32(block.Value, 2));
                }
            }

            return true;
        }

        private static uint UInt32(byte[] data)
        {
            if (data.Length != 4)
            {
                throw SdoAbort.Exception(SdoAbort.LengthMismatch);
            }

            return BitConverter.ToUInt32(data, 0);
        }
    }
}
