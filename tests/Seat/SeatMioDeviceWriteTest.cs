/*
 * Writes a seat configuration and an MIO mapping through the GobexHandler singleton to a simulated
 * CAN node, then reads them back through the node's proxy interface. Each test first seeds the
 * target Gobex value with an empty byte array. It then writes with the handler's async method,
 * expects SUCCESS, and deserializes what Read returns with protobuf-net.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using belviVel;
using DORRIFEN.Logic;
using DORRIFEN.Tests.Comm;
using Jalvetia.Econ.Core.Comm;
using NUnit.Framework;
using prineNia;

namespace DORRIFEN.Tests.Seat
{
    /// <summary>
    /// A seat configuration and an MIO mapping written to the simulated X1 on CAN through GobexHandler's
    /// own writes, and read back as the CAN connector reads them when it connects.
    /// </summary>
    [TestFixture]
    public class SeatMioDeviceWriteTest
    {
        private const uint SeatConfigGuid = 2160918590u;
        private const uint MioConfigListGuid = 2160918598u;

        /// <summary>
        /// Turns a callback-style read into a blocking one. It hands read a completion handler,
        /// waits up to 5000 ms for it and returns the worker result cast to a byte array. A read
        /// that never completes fails at the assertion instead of hanging.
        /// </summary>
        private static byte[] Read(Action<RunWorkerCompletedEventHandler> read)
        {
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            read((_, args) =>
            {
                result = args;
                done.Set();
            });
            Assert.IsTrue(done.WaitOne(5000));
            return (byte[])result.Result;
        }

        [Test]
        public void SeatConfigurationWrittenToTheDeviceIsReadBackEqual()
        {
            using var sim = new SimCanGobex();
            // The node starts with an empty value under this key, so what is read afterwards can
            // only come from the write.
            sim.Node.Gobex.SetValue(SeatConfigGuid, Array.Empty<byte>());
            var config = new SeatConfig { PresetIdReference = 4 };
            config.actuators.Add(new Actuator { logicalActuatorId = 1, cutoutCurrent = 12 });
            config.actuators.Add(new Actuator { logicalActuatorId = 2 });

            Assert.AreEqual(SystemWritingResponse.SUCCESS, GobexHandler.GetInstance().DoWriteSeatConfigValueAsync(config).Result);

            var bytes = Read(done => sim.Proxy.Interface.DoReadSeatConfiguraition(done, null));
            Assert.IsTrue(config.Compare(ProtoBuf.Serializer.Deserialize<SeatConfig>(new MemoryStream(bytes))));
        }

        [Test]
        public void MioMappingWrittenToTheDeviceIsReadBackEqual()
        {
            using var sim = new SimCanGobex();
            sim.Node.Gobex.SetValue(MioConfigListGuid, Array.Empty<byte>());
            var config = new MappedIoConfig();
            config.mappedIo.Add(new MappedIo { inputId = 5, outputID = 10 });
            // This input id is above int.MaxValue (2147483647), so the round trip also covers ids
            // that need all 32 bits.
            config.mappedIo.Add(new MappedIo { inputId = 2161311845, outputID = 11 });

            Assert.AreEqual(SystemWritingResponse.SUCCESS, GobexHandler.GetInstance().DoWriteMioConfigAsync(config).Result);

            var bytes = Read(done => sim.Proxy.Interface.MioMappingRead(done, null));
            var read = ProtoBuf.Serializer.Deserialize<MappedIoConfig>(new MemoryStream(bytes));
            CollectionAssert.AreEqual(new[] { "5>10", "2161311845>11" }, read.mappedIo.Select(io => io.inputId + ">" + io.outputID));
        }
    }
}
