/*
 * Each test makes a SimCanGobex, which sets up the simulated node and installs a GobexHandler
 * wired to its CAN access. The test then drives GobexHandler.GetInstance() and waits on the
 * completion callback. The using declaration disposes the simulation at the end of the test, which
 * uninstalls the handler and stops the bus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// The CAN connector's load step (CanConnector.StartLoadGobexAsync): GobexHandler.DoLoadAllGobexValues
    /// fills a ModelRoot from the simulated X1 node, blocks and block arrays alike.
    /// </summary>
    [TestFixture]
    public class CanGobexLoadTest
    {
        [Test]
        public void ConnectAndLoadAllValuesOfModel()
        {
            using var sim = new SimCanGobex();
            var block = new FunctionalBlock { Guid = 0x10, ParamsByGuid = new Dictionary<uint, BaseParameter>() };
            var inArray = new FunctionalBlock { Guid = 0x11, ParamsByGuid = new Dictionary<uint, BaseParameter>() };
            // Guids 0x80CD0000 to 0x80CD0027 each hold 1000 + i on the node; i < 35 puts the first
            // 35 in the plain block and the last five in the block inside the array.
            for (uint i = 0; i < 40; i++)
            {
                var guid = 0x80CD0000u + i;
                (i < 35 ? block : inArray).ParamsByGuid.Add(guid, new Int32Parameter { Guid = guid });
                sim.Node.Gobex.SetValue(guid, BitConverter.GetBytes(1000 + (int)i));
            }

            var array = new FunctionalBlockArray { Guid = 0x20, FnBlocksByGuid = new Dictionary<uint, FunctionalBlock> { { inArray.Guid, inArray } } };
            // CountOfParams matches the 40 parameters spread over both blocks.
            var model = new ModelRoot
            {
                CountOfParams = 40,
                FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { block.Guid, block }, { array.Guid, array } }
            };
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;

            GobexHandler.GetInstance().DoLoadAllGobexValues(model, null, (_, args) =>
            {
                result = args;
                done.Set();
            });

            // The load reports through the callback; 10 s is allowed for all 40 values.
            Assert.IsTrue(done.WaitOne(10000), "load did not complete");
            Assert.IsNull(result.Error);
            Assert.IsFalse(result.Cancelled);
            Assert.AreEqual(1000, ((Int32Parameter)block.ParamsByGuid[0x80CD0000]).ActualValue);
            // 0x80CD0022 is i = 34, the last parameter of the plain block, so 1034 is expected;
            // 0x80CD0027 is i = 39 inside the array, so 1039 shows that array members are loaded
            // too.
            Assert.AreEqual(1034, ((Int32Parameter)block.ParamsByGuid[0x80CD0022]).ActualValue);
            Assert.AreEqual(1039, ((Int32Parameter)inArray.ParamsByGuid[0x80CD0027]).ActualValue);
        }

        [Test]
        public void RefusedWriteIsReportedAsFailure()
        {
            using var sim = new SimCanGobex();
            // The node holds no value for this guid, so it refuses the write.
            var parameter = new Int32Parameter { Guid = 0x80CD0099, DataType = ParameterDataType.Int32, PendingWriteValue = 5 };
            // TrySetResult keeps a second callback from throwing; only the first result counts.
            var written = new System.Threading.Tasks.TaskCompletionSource<bool>();

            GobexHandler.GetInstance().DoWriteGobexValue(parameter, (_, ok) => written.TrySetResult(ok));

            Assert.IsTrue(written.Task.Wait(10000), "write did not complete");
            // The refused write is reported as false through the callback.
            Assert.IsFalse(written.Task.Result);
        }
    }
}
