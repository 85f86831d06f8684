/*
 * Tests Bluetooth device access through GobexHandler and BluetoothAccessory against a SimBthGobex
 * device that each test creates anew and disposes. Run and ReadBulk turn callback-based workers
 * into blocking calls: they pass a callback that stores the result and sets a ManualResetEvent,
 * then wait up to ten seconds. The simulated device holds values and files, counts requests and
 * can be set silent, so tests can check how reads are batched and how timeouts behave. Two tests
 * build a BluetoothAccessory without running its constructor, to check a missing connection and a
 * failing link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Comm.Bluetooth;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// Device access over Bluetooth: GobexHandler and the program's BluetoothAccessory, whose Gobex workers
    /// run on the connection's stream (EconStreamWin), against the simulated X1 device over an in-memory link.
    /// </summary>
    [TestFixture]
    public class BluetoothDeviceTest
    {
        private SimBthGobex _sim;

        [SetUp]
        public void SetUp()
        {
            // A new simulator per test keeps values, files and request counts from carrying over.
            _sim = new SimBthGobex();
        }

        [TearDown]
        public void TearDown()
        {
            _sim.Dispose();
        }

        private static RunWorkerCompletedEventArgs Run(Action<RunWorkerCompletedEventHandler> start)
        {
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            // The callback stores the result before Set, so the result is in place when WaitOne
            // returns.
            start((_, args) =>
            {
                result = args;
                done.Set();
            });
            // A worker that never completes fails the test after ten seconds instead of hanging
            // it.
            Assert.IsTrue(done.WaitOne(10000), "worker did not complete");
            return result;
        }

        private static Dictionary<uint, byte[]> ReadBulk(List<BaseParameter> parameters)
        {
            var done = new ManualResetEvent(false);
            Dictionary<uint, byte[]> values = null;
            GobexHandler.GetInstance().DoReadGobexBulkValuesAsync(parameters, null, (_, read) =>
            {
                values = read;
                done.Set();
            });
            Assert.IsTrue(done.WaitOne(10000), "bulk read did not complete");
            return values;
        }

        [Test]
        public void LoadAllValuesOfModel()
        {
            // Forty Int32 parameters, GUIDs 0x80CD0000 to 0x80CD0027, each get the value 1000 plus
            // its index on the device.
            var block = new FunctionalBlock { Guid = 0x10, ParamsByGuid = new Dictionary<uint, BaseParameter>() };
            for (uint i = 0; i < 40; i++)
            {
                var guid = 0x80CD0000u + i;
                block.ParamsByGuid.Add(guid, new Int32Parameter { Guid = guid });
                _sim.Device.SetValue(guid, 1000 + i);
            }

            // CountOfParams matches the 40 parameters held in the single block.
            var model = new ModelRoot
            {
                CountOfParams = 40,
                FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { block.Guid, block } }
            };

            var result = Run(completed => GobexHandler.GetInstance().DoLoadAllGobexValues(model, null, completed));

            Assert.IsNull(result.Error);
            Assert.AreSame(model, result.Result);
            Assert.AreEqual(1000, ((Int32Parameter)block.ParamsByGuid[0x80CD0000]).ActualValue);
            // 0x80CD0027 is index 39, so its value is 1039.
            Assert.AreEqual(1039, ((Int32Parameter)block.ParamsByGuid[0x80CD0027]).ActualValue);
            // Forty values took exactly two requests here, one fewer than the bulk read of forty
            // needs below.
            Assert.AreEqual(2, _sim.Device.RequestCount);
        }

        [Test]
        public void WriteValueAndReadItBack()
        {
            _sim.Device.SetValue(0x80CD0010, 7);
            // The device starts at 7, so reading back 1234 shows the write reached it.
            var parameter = new Int32Parameter { Guid = 0x80CD0010, PendingWriteValue = 1234 };

            // Wait returns false on timeout, which fails the assert.
            Assert.IsTrue(GobexHandler.GetInstance().DoWriteGobexValueAsync(parameter).Wait(10000));
            var read = ReadBulk(new List<BaseParameter> { new Int32Parameter { Guid = 0x80CD0010 } });

            // The bulk read returns raw bytes, which are decoded here as an Int32.
            Assert.AreEqual(1234, BitConverter.ToInt32(read[0x80CD0010], 0));
        }

        [Test]
        public void BulkReadOfMoreThan31GuidsIsSplit()
        {
            // guid * 3 overflows uint and wraps in the default unchecked context, but the stored
            // and the expected values wrap the same way, so they still match.
            var guids = Enumerable.Range(0, 40).Select(i => 0x80CD1000u + (uint)i).ToList();
            foreach (var guid in guids)
            {
                _sim.Device.SetValue(guid, guid * 3);
            }

            var read = ReadBulk(guids.Select(g => (BaseParameter)new Int32Parameter { Guid = g }).ToList());

            // All forty GUIDs come back, although the read was split across requests.
            Assert.AreEqual(40, read.Count);
            foreach (var guid in guids)
            {
                Assert.AreEqual(guid * 3, BitConverter.ToUInt32(read[guid], 0));
            }

            // GobexHandler reads in chunks of 32, and the worker sends at most 31 ids a request: 31 + 1 + 8.
            Assert.AreEqual(3, _sim.Device.RequestCount);
        }

        [Test]
        public void ReadDeviceFile()
        {
            // 700 bytes of varying values, so lost or reordered bytes would show in the compare.
            var content = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();
            _sim.Device.AddFile("/cfg/seat.bin", content);

            var result = Run(completed => _sim.Accessory.StartReadFile("/cfg/seat.bin", null, completed, CancellationToken.None, false));

            Assert.IsFalse(result.Cancelled);
            // The worker's Result is a MemoryStream holding the whole file.
            CollectionAssert.AreEqual(content, ((MemoryStream)result.Result).ToArray());
        }

        [Test]
        public void MissingFileIsReportedAsCancelled()
        {
            // A missing file is reported through the Cancelled flag of the completion arguments.
            var result = Run(completed => _sim.Accessory.StartReadFile("/cfg/none.bin", null, completed, CancellationToken.None, false));

            Assert.IsTrue(result.Cancelled);
        }

        [Test]
        public void NoAnswerEndsAfterReplyTimeout()
        {
            // A silent device never answers, so the read can end only through its reply timeout.
            _sim.Device.Silent = true;
            var started = DateTime.UtcNow;

            var read = _sim.Accessory.DoReadGobexBinary(0x80CD0001, null);

            // The failed read returns an empty result, and at least 2500 ms pass before it does.
            Assert.IsEmpty(read);
            Assert.GreaterOrEqual((DateTime.UtcNow - started).TotalMilliseconds, 2500);
        }

        [Test]
        public void TwoOverlappingWritesEachReportToTheirCaller()
        {
            _sim.Device.SetValue(0x80CD0010, 1);
            _sim.Device.SetValue(0x80CD0011, 2);
            var first = new TaskCompletionSource<bool>();
            var second = new TaskCompletionSource<bool>();

            // Both writes start at once, each with its own callback, and each callback must fire
            // with true within 15 seconds, so neither result is lost or given to the other caller.
            GobexHandler.GetInstance().DoWriteGobexValue(new Int32Parameter { Guid = 0x80CD0010, DataType = ParameterDataType.Int32, PendingWriteValue = 11 }, (_, ok) => first.TrySetResult(ok));
            GobexHandler.GetInstance().DoWriteGobexValue(new Int32Parameter { Guid = 0x80CD0011, DataType = ParameterDataType.Int32, PendingWriteValue = 22 }, (_, ok) => second.TrySetResult(ok));

            Assert.IsTrue(first.Task.Wait(15000), "the first caller was not told");
            Assert.IsTrue(second.Task.Wait(15000), "the second caller was not told");
            Assert.IsTrue(first.Task.Result && second.Task.Result);
        }

        [Test]
        public void EmptyFileIsWrittenWithProgress()
        {
            // An empty MemoryStream and a progress callback that does nothing.
            var result = Run(completed => _sim.Accessory.StartWriteFile(new MemoryStream(), "/cfg/empty.bin", (_, __) => { }, completed, CancellationToken.None));

            Assert.IsNull(result.Error);
            Assert.IsFalse(result.Cancelled);
            // The device then holds an empty file at that path.
            CollectionAssert.IsEmpty(_sim.Device.GetFile("/cfg/empty.bin"));
        }

        [Test]
        public void DirectoryCheckWithoutConnectionReturnsFalse()
        {
            // GetUninitializedObject skips the constructor, so every field keeps its default value
            // and there is no connection.
            var accessory = (BluetoothAccessory)RuntimeHelpers.GetUninitializedObject(typeof(BluetoothAccessory));

            // Run as a task with a five-second limit, so a hang fails the test instead of blocking
            // it.
            var check = Task.Run(() => accessory.DoDirectoryExist("/cfg"));

            Assert.IsTrue(check.Wait(5000), "DoDirectoryExist did not return");
            Assert.IsFalse(check.Result);
        }

        [Test]
        public void BinaryWriteWhoseSendFailsReportsFailure()
        {
            var accessory = (BluetoothAccessory)RuntimeHelpers.GetUninitializedObject(typeof(BluetoothAccessory));
            // BthStream is not public, so reflection sets it to an EconStreamWin over a LostLink.
            typeof(BluetoothAccessory).GetProperty("BthStream", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(accessory, new EconStreamWin(new LostLink()));

            Assert.IsFalse(accessory.DoWriteGobexBinary(0x80CD0046, new byte[] { 1, 2, 3 }, null));
        }

        /// <summary>
        /// A link whose writes fail and whose reads bring nothing.
        /// </summary>
        private sealed class LostLink : MemoryStream
        {
            /// <summary>
            /// Every write throws IOException.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count) => throw new IOException("The link is lost.");

            /// <summary>
            /// The returned task is never completed, so a read gets no data.
            /// </summary>
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => new TaskCompletionSource<int>().Task;
        }
    }
}
