/*
 * Each test adds a simulated X1 node with id 2, starts the CANopen stack and job dispatcher on the
 * simulated connection, and opens an SDO session to node 2. It then hands that session to a
 * CanProxy through its logical master device. Tests call _proxy.Interface and check the outcome
 * against the node's own stores: Gobex values, files, flash blocks and SDO entries. SetUp keeps a
 * fixed order (driver, stack start, stack run, dispatcher, session, proxy), and each step that
 * returns a status must pass before the next runs. TearDown disposes the proxy, stops the stack
 * and clears the bus, so each test begins with its own node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using CanOpenSim;
using Core.Logic.ProgrammerAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Logic;
using GalviTix.CanOpen;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;
using X1FlashWriterSimple;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// Device access over CAN on the simulated bus (CanDriverApi.CONN_SIM), through CanProxy and the flash writer.
    /// </summary>
    [TestFixture]
    public class CanAccessTest
    {
        /// <summary>
        /// The node the proxy talks to over the bus; tests seed and read its state directly,
        /// without going over CAN.
        /// </summary>
        private SimNode _node;
        private CanProxy _proxy;

        [SetUp]
        public void SetUp()
        {
            // Node id 2 has to match the id the SDO session is opened to below.
            _node = SimBus.AddX1Node(2);
            var handle = new ManualResetEvent(false);
            PortStack.ConfigureNode(49, false, CanDriverApi.CONN_SIM, 0);
            // Each stack call returns 0 on success; a non-zero code fails SetUp before any later
            // step runs.
            Assert.AreEqual(0, PortStack.OpenCanDriver(1000));
            Assert.AreEqual(0, PortStack.StartCanOpenStack());
            Assert.AreEqual(0, PortStack.RunCanOpenStack(handle));
            // The dispatcher is started with the same wait handle that RunCanOpenStack was given.
            Assert.IsTrue(CanJobDispatcher.Start(handle));
            Assert.AreEqual(0, PortStack.OpenSdoSession(2, out var session));
            // The session is registered with the dispatcher before the proxy is made and used.
            CanJobDispatcher.AddSession(session);
            _proxy = new CanProxy();
            // The session reaches the proxy only through this device object, which the file test
            // later reads back and passes as the target device.
            _proxy.Interface.LogicalMasterDev = new X1NetTopoDevice { Session = session };
        }

        [TearDown]
        public void TearDown()
        {
            _proxy.Dispose();
            PortStack.StopCanOpenStack();
            SimBus.Clear();
        }

        [Test]
        public void WriteValueAndReadItBackByGuid()
        {
            // The guid is seeded with 7 first, so reading back 1234 shows the write replaced an
            // existing value.
            _node.Gobex.SetValue(0x80CD0010, BitConverter.GetBytes(7u));
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            // The write completes through the callback; the test waits up to 5 s, and success is a
            // null Error with Result true.
            _proxy.Interface.WriteGobexValues(new Dictionary<uint, uint> { { 0x80CD0010, 1234 } }, null, (_, args) =>
            {
                result = args;
                done.Set();
            });

            Assert.IsTrue(done.WaitOne(5000));
            Assert.IsNull(result.Error);
            Assert.AreEqual(true, result.Result);
            var values = _proxy.Interface.GetGobexValues(new List<uint> { 0x80CD0010 }, null);
            Assert.AreEqual(1234u, BitConverter.ToUInt32(values[0x80CD0010], 0));
        }

        [Test]
        public void BulkReadOverSeveralRequests()
        {
            // 40 consecutive guids 0x80CD1000 to 0x80CD1027 each hold guid * 3, so every value
            // differs and a reply matched to the wrong guid would fail.
            var guids = Enumerable.Range(0, 40).Select(i => 0x80CD1000u + (uint)i).ToList();
            foreach (var guid in guids)
            {
                _node.Gobex.SetValue(guid, BitConverter.GetBytes(guid * 3));
            }

            // 0x80CD2000 is never seeded; the count of 40 shows that a guid the node does not hold
            // is left out of the result.
            var values = _proxy.Interface.GetGobexValues(guids.Concat(new[] { 0x80CD2000u }).ToList(), null);

            Assert.AreEqual(40, values.Count);
            foreach (var guid in guids)
            {
                Assert.AreEqual(guid * 3, BitConverter.ToUInt32(values[guid], 0));
            }
        }

        [Test]
        public void ProgrammerStateMachineEntersConfigurableAndNormal()
        {
            // CreateHandler also registers the handler as the one GetInstance returns, which the
            // first assertion checks.
            var handler = ProgrammerStateMachineHandler.CreateHandler(_proxy);
            var states = new List<State>();
            var configurableEntered = 0;
            handler.OnStateChanged += info => states.Add(info.TriggeredState);
            handler.ConfigurableEntryAction += (_, __) => configurableEntered++;
            try
            {
                Assert.AreSame(handler, ProgrammerStateMachineHandler.GetInstance());
                // The async state change is awaited by blocking on Result.
                Assert.IsTrue(handler.DoChangeProgrammerStateAsync(EAccessMode.EE_ACCESS_MODE_CONFIGURABLE).Result);
                Assert.AreEqual(State.Configurable, handler.GetActualProgrammerState());
                handler.CallTriggerNormalModeBlocking();
                Assert.AreEqual(State.Normal, handler.GetActualProgrammerState());
                // OnStateChanged recorded exactly two transitions, in order, and
                // ConfigurableEntryAction fired once.
                CollectionAssert.AreEqual(new[] { State.Configurable, State.Normal }, states);
                Assert.AreEqual(1, configurableEntered);
            }
            finally
            {
                // Dispose runs in finally, so the instance is released even when an assertion
                // fails; the checks after it show that Dispose clears both the singleton and the
                // state machine.
                handler.Dispose();
            }

            Assert.IsNull(ProgrammerStateMachineHandler.GetInstance());
            Assert.IsNull(handler.ProgrammersStateMachine);
        }

        [Test]
        public void WriteFileIntoNewDirectory()
        {
            var device = _proxy.Interface.LogicalMasterDev;
            // 2500 bytes of i * 7 truncated to a byte, for example i = 37 gives 259, which becomes
            // 3.
            var content = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();

            // The directory is absent at first, so DoMakeDirectory must create it before the write
            // can succeed.
            Assert.IsFalse(_proxy.Interface.DoDirectoryExist("presets", device));
            Assert.IsTrue(_proxy.Interface.DoMakeDirectory("presets", device));
            Assert.IsTrue(_proxy.Interface.DoWriteFile("presets/SEATPRES.XSP", content, device));

            Assert.IsTrue(_proxy.Interface.DoDirectoryExist("presets", device));
            Assert.IsTrue(_proxy.Interface.DoFileExist("presets/SEATPRES.XSP", device));
            // A directory path is not reported as a file.
            Assert.IsFalse(_proxy.Interface.DoFileExist("presets", device));
            CollectionAssert.AreEqual(content, _node.Files.GetFile("presets/SEATPRES.XSP"));
            // Writing into a directory that was never made returns false.
            Assert.IsFalse(_proxy.Interface.DoWriteFile("none/a.xsp", content, device));
        }

        [Test]
        public void FlashFirmwarePackageChangesVersion()
        {
            var package = new MemoryStream();
            // The descriptor payload is the data block's tag followed by the expected version
            // 0x00030201.
            var descriptor = BitConverter.GetBytes((ushort)0xE860).Concat(BitConverter.GetBytes(0x00030201u)).ToArray();
            WriteBlock(package, 0xE857, descriptor);
            WriteBlock(package, 0xE860, Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, package.ToArray());
            // DoUpdate takes the connection type and channel itself, so the proxy connection is
            // cleaned up and the stack stopped before the update runs.
            _proxy.Interface.ConnectionCleanup();
            PortStack.StopCanOpenStack();
            try
            {
                Assert.IsTrue(SimpleFlashWriter.DoUpdate(CanDriverApi.CONN_SIM, 0, file, new List<string> { "X1" }));
            }
            finally
            {
                // The temp package is deleted even when DoUpdate throws.
                File.Delete(file);
            }

            // The version the node reports at subindex 2 of its version SDO must equal the one in
            // the descriptor.
            Assert.AreEqual(0x00030201u, BitConverter.ToUInt32(_node.Get(SimNode.VersionInfoSdoIndex, 2), 0));
            Assert.AreEqual(5000, _node.FlashWriter.GetBlock(0xE860).Length);
        }

        /// <summary>
        /// Each block is a 2-byte tag, a 4-byte length, then the data, in BitConverter's machine
        /// byte order; the 5000-byte block gets the length 0x1388.
        /// </summary>
        private static void WriteBlock(Stream package, ushort tag, byte[] data)
        {
            package.Write(BitConverter.GetBytes(tag), 0, 2);
            package.Write(BitConverter.GetBytes((uint)data.Length), 0, 4);
            package.Write(data, 0, data.Length);
        }
    }
}
