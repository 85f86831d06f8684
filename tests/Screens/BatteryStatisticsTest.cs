/*
 * Stores a serialized BatteryStatisticData under one GUID on the simulated CAN node and reads it
 * through the proxy's BatteryStatisticsRead callback. The decoded data goes to the statistics
 * presenter, whose shown values are checked. The presenter's reset command then writes the data
 * back, and the test polls the node for that write. A programmer state machine handler is created
 * before the presenter and disposed in finally. A second test resets through GobexHandler on a
 * node with no value under that GUID and expects FAILURE and nothing written.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Logic.ProgrammerAccess;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic;
using DORRIFEN.Tests.Comm;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.Logic.MetaExport;
using jalvetia_ex1_bbc_battery_statistic;
using NUnit.Framework;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// Battery statistics on the simulated X1 on CAN: read as the CAN connector reads them when it
    /// connects (its Dispatcher keeps it out of this test), shown and reset through the statistics
    /// presenter, which writes them back through GobexHandler. BatteryStatisticsViewModel does the
    /// same, but its constructor loads AppFunctionParams, whose fields are WPF types.
    /// </summary>
    [TestFixture]
    public class BatteryStatisticsTest
    {
        private const uint BatteryStatisticsGuid = 2160918599u;

        [Test]
        [SetCulture("en-US")]
        public void StatisticsReadFromTheDeviceAreShownAndResetOnIt()
        {
            using var sim = new SimCanGobex();
            var stored = new BatteryStatisticData
            {
                maxLimitBatteryVoltage = 25.5f, minLimitBatteryVoltage = 21.25f, undervoltageErrorCount = 3,
                lastDeletionDateYear = 2024, lastDeletionDateMonth = 5, lastDeletionDateDay = 17, dataNotReset = true
            };
            // 65 values, 1 to 65, fill statData; the later comparison keeps only non-empty items,
            // so any empty slots the view model adds are ignored.
            stored.statData.AddRange(Enumerable.Range(1, 65).Select(i => (uint)i));
            BatteryStatisticDataExporter.SerializeBatteryStatisticData(stored, out var stream);
            sim.Node.Gobex.SetValue(BatteryStatisticsGuid, stream.ToArray());

            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs read = null;
            // The read completes through a callback; it stores its args and releases the wait
            // handle, and the test fails if that does not happen within 5 seconds.
            sim.Proxy.Interface.BatteryStatisticsRead((_, args) =>
            {
                read = args;
                done.Set();
            }, null);
            Assert.IsTrue(done.WaitOne(5000));
            var handler = ProgrammerStateMachineHandler.CreateHandler(sim.Proxy);
            try
            {
                var model = new BatteryStastisticsControlPresenter(handler,
                    ProtoBuf.Serializer.Deserialize<BatteryStatisticData>(new MemoryStream((byte[])read.Result)), true).GetDataContext;

                // Voltages are shown as text with two decimals, so 25.5 becomes 25.50.
                Assert.AreEqual("25.50", model.MaximumBatteryVoltage);
                Assert.AreEqual("21.25", model.MinimumBatteryVoltage);
                Assert.AreEqual(3u, model.UnderVoltageErrorCount);
                // The en-US culture from SetCulture gives month, day and a two-digit year, so 17
                // May 2024 shows as 05/17/24.
                Assert.AreEqual("05/17/24", model.LastDetection);
                Assert.AreEqual(stored.statData, model.BatteryStatisticItems.Where(item => !item.Empty).Select(item => item.ItemValue).ToList());

                model.BatteryStatisticsCommandParameter.BatteryCommand.Execute(BatteryCommandType.SetReset);

                BatteryStatisticData written = null;
                // The write-back is asynchronous: the node is polled every 100 ms, up to 100 times
                // (about 10 s), until it holds a value whose dataNotReset is false.
                for (var i = 0; i < 100 && (written == null || written.dataNotReset); i++)
                {
                    Thread.Sleep(100);
                    written = ProtoBuf.Serializer.Deserialize<BatteryStatisticData>(new MemoryStream(sim.Node.Gobex.GetValue(BatteryStatisticsGuid)));
                }

                Assert.IsFalse(written.dataNotReset);
                // The reset stamps today as the last deletion date and leaves statData as it was.
                Assert.AreEqual(DateTime.Today, new DateTime((int)written.lastDeletionDateYear, (int)written.lastDeletionDateMonth, (int)written.lastDeletionDateDay));
                Assert.AreEqual(stored.statData, written.statData);
                Assert.AreEqual(State.WaitForPowerCycle, handler.GetActualProgrammerState());
            }
            finally
            {
                handler.Dispose();
            }
        }

        [Test]
        public void AResetTheDeviceRefusesIsReportedAsFailure()
        {
            using var sim = new SimCanGobex();

            // Calls GobexHandler.GetInstance() directly, without a presenter; .Result waits for
            // the reply.
            var result = GobexHandler.GetInstance().DoResetBatteryStatisticConfigAsync(new BatteryStatisticData()).Result;

            Assert.AreEqual(SystemWritingResponse.FAILURE, result);
            // GetValue gives null for the GUID, so the refused reset left nothing on the node.
            Assert.IsNull(sim.Node.Gobex.GetValue(BatteryStatisticsGuid));
        }
    }
}
