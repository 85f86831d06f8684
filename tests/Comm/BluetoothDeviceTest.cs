extern alias sim;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Jalvetia.Econ.Core.Comm.Bluetooth;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;
using sim::X1DeviceSim;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// Device access over Bluetooth: the Gobex workers on the connection's stream (EconStreamWin)
    /// against the simulated X1 device over an in-memory link.
    /// </summary>
    [TestFixture]
    public class BluetoothDeviceTest
    {
        private X1Device _device;
        private EconStreamWin _stream;

        [SetUp]
        public void SetUp()
        {
            DuplexPipe.Create(out var programEnd, out var deviceEnd);
            _device = new X1Device(deviceEnd);
            _stream = new EconStreamWin(programEnd);
        }

        [TearDown]
        public void TearDown()
        {
            _device.Dispose();
        }

        private static RunWorkerCompletedEventArgs Run(EconBackgroundWorker worker)
        {
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            worker.RunWorkerCompleted += (_, args) =>
            {
                result = args;
                done.Set();
            };
            worker.RunWorkerAsync();
            Assert.IsTrue(done.WaitOne(10000), "worker did not complete");
            return result;
        }

        [Test]
        public void LoadAllValuesOfModel()
        {
            var block = new FunctionalBlock { Guid = 0x10, ParamsByGuid = new Dictionary<uint, BaseParameter>() };
            for (uint i = 0; i < 40; i++)
            {
                var guid = 0x80CD0000u + i;
                block.ParamsByGuid.Add(guid, new Int32Parameter { Guid = guid });
                _device.SetValue(guid, 1000 + i);
            }

            var model = new ModelRoot
            {
                CountOfParams = 40,
                FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { block.Guid, block } }
            };

            var result = Run(new BackgroundBthSyncWorker(model, _stream));

            Assert.IsNull(result.Error);
            Assert.AreSame(model, result.Result);
            Assert.AreEqual(1000, ((Int32Parameter)block.ParamsByGuid[0x80CD0000]).ActualValue);
            Assert.AreEqual(1039, ((Int32Parameter)block.ParamsByGuid[0x80CD0027]).ActualValue);
            Assert.AreEqual(2, _device.RequestCount);
        }

        [Test]
        public void WriteValueAndReadItBack()
        {
            _device.SetValue(0x80CD0010, 7);

            var write = Run(new BackgroundBthBulkWrite(new Dictionary<uint, uint> { { 0x80CD0010, 1234 } }, _stream));
            Assert.IsFalse(write.Cancelled);
            var values = new List<KeyValueObject> { new KeyValueObject { Key = 0x80CD0010, Value = new byte[4] } };
            var read = Run(new BackgroundBthBulkReadWorker(values, _stream, 32, false));

            Assert.IsFalse(read.Cancelled);
            Assert.AreEqual(1234u, BitConverter.ToUInt32(((Dictionary<uint, byte[]>)read.Result)[0x80CD0010], 0));
        }

        [Test]
        public void BulkReadOfMoreThan31GuidsIsSplit()
        {
            var guids = Enumerable.Range(0, 40).Select(i => 0x80CD1000u + (uint)i).ToList();
            foreach (var guid in guids)
            {
                _device.SetValue(guid, guid * 3);
            }

            var values = guids.Select(g => new KeyValueObject { Key = g, Value = new byte[4] }).ToList();
            var result = Run(new BackgroundBthBulkReadWorker(values, _stream, 32, false));

            var read = (Dictionary<uint, byte[]>)result.Result;
            Assert.AreEqual(40, read.Count);
            foreach (var guid in guids)
            {
                Assert.AreEqual(guid * 3, BitConverter.ToUInt32(read[guid], 0));
            }

            Assert.AreEqual(2, _device.RequestCount);
        }

        [Test]
        public void ReadDeviceFile()
        {
            var content = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();
            _device.AddFile("/cfg/seat.bin", content);

            var result = Run(new BackgroundBthFileReadWorker(_stream, "/cfg/seat.bin", true));

            Assert.IsFalse(result.Cancelled);
            CollectionAssert.AreEqual(content, ((MemoryStream)result.Result).ToArray());
        }

        [Test]
        public void MissingFileIsReportedAsCancelled()
        {
            var result = Run(new BackgroundBthFileReadWorker(_stream, "/cfg/none.bin", true));

            Assert.IsTrue(result.Cancelled);
        }

        [Test]
        public void NoAnswerEndsAfterReplyTimeout()
        {
            _device.Silent = true;
            var started = DateTime.UtcNow;

            var result = Run(new BackgroundBthRWByteArrayWorker(_stream, 0x80CD0001, null));

            Assert.IsTrue(result.Cancelled);
            Assert.GreaterOrEqual((DateTime.UtcNow - started).TotalMilliseconds, 2500);
        }
    }
}
