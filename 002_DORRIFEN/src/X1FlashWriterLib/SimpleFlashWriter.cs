using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GalviTix.CanOpen;
using X1FlashWriterLib.Core;

namespace X1FlashWriterSimple
{
    /// <summary>
    /// Writes a firmware file to the start manager of the logical master, which updates the devices.
    /// </summary>
    public static class SimpleFlashWriter
    {
        private const uint ProgramCommand = 1;
        private const uint StatusProgrammed = 2;
        private const int BlockHeaderSize = 6;
        private const int Timeout = 4000;

        /// <summary>
        /// Opens the bus on the driver and channel, writes the file to the logical master and closes the bus.
        /// The file is a row of blocks (u16 <see cref="DataBlockTypes"/> tag, u32 length, data); one with an
        /// unknown tag is not sent. The image goes in blocks of the transfer block size the start manager
        /// reports, after its size, then the program command; true when the start manager reports it programmed.
        /// </summary>
        public static bool DoUpdate(CanDriverApi driver, int channel, string fileName, List<string> devices)
        {
            if (devices == null || devices.Count == 0)
            {
                return false;
            }

            var image = File.ReadAllBytes(fileName);
            if (!HasKnownBlocks(image))
            {
                return false;
            }

            PortStack.ConfigureNode(49, false, driver, channel);
            var handle = new ManualResetEvent(false);
            if (PortStack.OpenCanDriver(1000) != 0 || PortStack.StartCanOpenStack() != 0
                || PortStack.RunCanOpenStack(handle) != 0 || !CanJobDispatcher.Start(handle)
                || PortStack.OpenSdoSession(SdoIndexes.LogicalMasterNodeId, out var session) != 0)
            {
                PortStack.StopCanOpenStack();
                return false;
            }

            try
            {
                CanJobDispatcher.AddSession(session);
                var value = new byte[4];
                session.ReadBuffer(SdoIndexes.StartmanagerSdoIndex, SdoIndexes.TransferBlockSizeSubIndex, Timeout, value);
                var blockSize = (int)BitConverter.ToUInt32(value, 0);
                if (blockSize <= 0)
                {
                    return false;
                }

                session.WriteUInt32(SdoIndexes.StartmanagerSdoIndex, SdoIndexes.DataSizeSdoSubIndex, Timeout, (uint)image.Length);
                for (var offset = 0; offset < image.Length; offset += blockSize)
                {
                    session.WriteBuffer(SdoIndexes.StartmanagerSdoIndex, SdoIndexes.DataSdoSubIndex, Timeout,
                        image.AsSpan(offset, Math.Min(blockSize, image.Length - offset)).ToArray());
                }

                session.WriteUInt32(SdoIndexes.StartmanagerSdoIndex, SdoIndexes.CommandSdoSubIndex, Timeout, ProgramCommand);
                session.ReadBuffer(SdoIndexes.StartmanagerSdoIndex, SdoIndexes.StatusSdoSubIndex, Timeout, value);
                return BitConverter.ToUInt32(value, 0) == StatusProgrammed;
            }
            catch (JalvetiaSdoIoException)
            {
                return false;
            }
            finally
            {
                PortStack.StopCanOpenStack();
            }
        }

        private static bool HasKnownBlocks(byte[] image)
        {
            var offset = 0;
            while (offset < image.Length)
            {
                if (image.Length - offset < BlockHeaderSize
                    || !Enum.IsDefined(typeof(DataBlockTypes), (int)BitConverter.ToUInt16(image, offset)))
                {
                    return false;
                }

                var length = BitConverter.ToUInt32(image, offset + 2);
                if (length > image.Length - offset - BlockHeaderSize)
                {
                    return false;
                }

                offset += BlockHeaderSize + (int)length;
            }

            return offset > 0;
        }
    }
}
