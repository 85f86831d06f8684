// Stands in for the X1 flash writer tool of the CANopen stack: sends a firmware file to the start manager SDO index of the logical master.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GalviTix.CanOpen;
using CanOpenSim;

namespace X1FlashWriterSimple
{
    public static class SimpleFlashWriter
    {
        private const uint LogicalMasterNodeId = 2;
        private const uint StartmanagerSdoIndex = 0x2FFF;
        private const int Timeout = 4000;

        /// <summary>
        /// Opens the bus on the driver and channel, writes the file to the logical master, which updates the
        /// listed devices, and closes the bus. The protocol is the one of <see cref="FlashWriterServer"/>.
        /// </summary>
        public static bool DoUpdate(CanDriverApi driver, int channel, string fileName, List<string> devices)
        {
            if (devices == null || devices.Count == 0)
            {
                return false;
            }

            var image = File.ReadAllBytes(fileName);
            PortStack.ConfigureNode(49, false, driver, channel);
            var handle = new ManualResetEvent(false);
            if (PortStack.OpenCanDriver(1000) != 0 || PortStack.StartCanOpenStack() != 0
                || PortStack.RunCanOpenStack(handle) != 0 || !CanJobDispatcher.Start(handle)
                || PortStack.OpenSdoSession(LogicalMasterNodeId, out var session) != 0)
            {
                PortStack.StopCanOpenStack();
                return false;
            }

            try
            {
                CanJobDispatcher.AddSession(session);
                var status = new byte[4];
                session.ReadBuffer(StartmanagerSdoIndex, 5, Timeout, status);
                var blockSize = (int)BitConverter.ToUInt32(status, 0);
                if (blockSize <= 0)
                {
                    return false;
                }

                session.WriteUInt32(StartmanagerSdoIndex, 4, Timeout, (uint)image.Length);
                for (var offset = 0; offset < image.Length; offset += blockSize)
                {
                    session.WriteBuffer(StartmanagerSdoIndex, 3, Timeout, image.AsSpan(offset, Math.Min(blockSize, image.Length - offset)).ToArray());
                }

                session.WriteUInt32(StartmanagerSdoIndex, 2, Timeout, FlashWriterServer.ProgramCommand);
                session.ReadBuffer(StartmanagerSdoIndex, 1, Timeout, status);
                return BitConverter.ToUInt32(status, 0) == FlashWriterServer.StatusProgrammed;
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
    }
}
