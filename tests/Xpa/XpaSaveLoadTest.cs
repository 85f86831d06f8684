using System.IO;
using System.Linq;
using belviVel;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using NUnit.Framework;
using prineNia;

namespace DORRIFEN.Tests.Xpa
{
    /// <summary>
    /// Files saved as the program saves an open item (XpaDataContainer.Save) and opened as it opens
    /// one (ParameterHandler.LoadXpaFile, then XpaDataContainer.CreateDataContainerItem). The view
    /// model's steps around them (LoadXpaFile, XpaDataBinding, SaveToXpa, LoadLanguageFromSystem)
    /// need WPF and the registry, so the tests start one step lower and take the steps they hand on.
    /// </summary>
    [TestFixture]
    public class XpaSaveLoadTest
    {
        // Master.xpa is written by the program's XPA writer before the tests run (MetaTestData):
        // parameter meta and values only, no texts, monitor or seat presets.
        private static readonly string MasterFile = Path.Combine(MetaTestData.TestDataFolder("DORRIFEN/Test"), "..", "Master.xpa");

        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), name);

        private static XpaContainerItem Open(string path)
        {
            var handler = new ParameterHandler("test");
            Assert.IsTrue(handler.LoadXpaFile(path, out bool crcOk) && crcOk);
            return XpaDataContainer.CreateDataContainerItem(handler, "1.0.0");
        }

        /// <summary>
        /// Writes a file with the parameter meta of Master.xpa and the blocks whose shared streams
        /// the given readers set, by the program's writer.
        /// </summary>
        private static string WriteFile(string name, System.Action readBlocks)
        {
            ModelRoot model = FilePreloadContentProvider.GetMetaData(MetaTestData.NewGenFile((uint)Magic.MetaMagic.MetaMagicV1,
                (uint)Magic.ProtoMetaMagic.ProtoMetaMagicV1, 1, MetaTestData.Proto(MetaTestData.ParameterMeta())), out _);
            ParameterValueHandler.DuplicateRootModelToContainer(model, out ParameterValueDataContainer values);
            readBlocks();
            var contents = new XpaContents
            {
                NetTopoDevs = new[] { new X1TopoDevice { NodeId = 1, HwVersion = new X1HwVersionInfo { SerialNumber = 42 } } },
                ParameterValueDataContainer = values,
                Version = "1.0.0"
            };
            Assert.IsTrue(new ParameterHandler("test").SaveXpaFile(contents, TempFile(name)));
            return TempFile(name);
        }

        [Test]
        public void ASeatConfigurationAndAnMioMappingSavedWithTheFileOpenWithIt()
        {
            XpaContainerItem item = Open(MasterFile);
            var seat = new SeatConfig { PresetIdReference = 4 };
            seat.actuators.Add(new Actuator { logicalActuatorId = 1, cutoutCurrent = 12 });
            seat.actuators.Add(new Actuator { logicalActuatorId = 2 });
            var mio = new MappedIoConfig();
            mio.mappedIo.Add(new MappedIo { inputId = 7, outputID = 12 });
            mio.mappedIo.Add(new MappedIo { inputId = 2161311843, outputID = 14 });
            // As the seat and MIO screens leave them in the open item before it is saved.
            item.SeatConfiguration = seat;
            item.MioConfig = mio;

            Assert.IsTrue(XpaDataContainer.getInstance().Save(item, TempFile("seat_mio.xpa"), false));
            XpaContainerItem opened = Open(TempFile("seat_mio.xpa"));

            Assert.IsTrue(seat.Compare(opened.SeatConfiguration));
            Assert.IsTrue(seat.Compare(opened.SeatConfigurationOriginal));
            CollectionAssert.AreEqual(new[] { "7>12", "2161311843>14" }, opened.MioConfig.mappedIo.Select(io => io.inputId + ">" + io.outputID));
            // The seat step of the view model's data binding (XpaDataBinding), for this item and
            // for one opened from a file that has no seat configuration.
            opened.SeatConfiguration.InitializeDataModel(opened.MetaStore, opened.TextContainer);
            XpaContainerItem plain = Open(MasterFile);
            plain.SeatConfiguration.InitializeDataModel(plain.MetaStore, plain.TextContainer);
            Assert.IsNull(plain.MioConfig);
        }

        /// <summary>
        /// A file without monitor meta, monitor tree and seat presets, opened after one that has a
        /// monitor meta, is saved without those blocks and opens again.
        /// </summary>
        [Test]
        public void BlocksAFileLacksStayMissingWhenItIsSaved()
        {
            Open(WriteFile("with_monitor.xpa", () => FilePreloadContentProvider.GetMonitorData(MetaTestData.NewGenFile(Magic.MonitorMetaMagic,
                Magic.MonitorProtoMetaMagic, 1, MetaTestData.Proto(MetaTestData.MonitorMeta())), out _)));
            XpaContainerItem item = Open(MasterFile);

            Assert.IsTrue(XpaDataContainer.getInstance().Save(item, TempFile("plain_saved.xpa"), false));
            var handler = new ParameterHandler("test");

            Assert.IsTrue(handler.LoadXpaFile(TempFile("plain_saved.xpa"), out _));
            Assert.IsNull(handler.GetMonitorData);
            Assert.IsNull(handler.GetMonitorTree);
            Assert.IsNull(handler.SeatPresetStore);
            Assert.AreEqual(25.5f, handler.GetParameterValueData.DataBlockFloatContainer[0].ActualValue);
        }
    }
}
