using System.IO;
using System.Linq;
using belviVel;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using DORRIFEN.Logic;
using jalvetia.x1metav00;
using Jalvetia.Drarodex.Output;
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
        private const uint TextGuid = 0x131;

        // Master.xpa is written by the program's XPA writer before the tests run (MetaTestData):
        // parameter meta and values only, no texts, monitor or seat presets.
        private static readonly string MasterFile = Path.Combine(MetaTestData.TestDataFolder("DORRIFEN/Test"), "..", "Master.xpa");

        /// <summary>
        /// The provider's language collections are shared: no language is left for later tests.
        /// </summary>
        [TearDown]
        public void DropLanguages()
        {
            FilePreloadContentProvider.AdditionalLanguages.Clear();
            FilePreloadContentProvider.AdditionalTextStreams.Clear();
            FilePreloadContentProvider.AdditionalHelpStreams.Clear();
        }

        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), name);

        private static XpaContainerItem Open(string path)
        {
            var handler = new ParameterHandler("test");
            Assert.IsTrue(handler.LoadXpaFile(path, out bool crcOk) && crcOk);
            return XpaDataContainer.CreateDataContainerItem(handler, "1.0.0");
        }

        private static byte[] TextFile(string language, string text)
        {
            var store = new X1DraftGuidToTextStore { major_version = 0, minor_version = 4112, language = language };
            store.g2t.Add(new X1DraftGuidToText { guid = TextGuid, text = text });
            return MetaTestData.NewGenFile((uint)Magic.TextMagic.TextMagicV1, Magic.ProtoTextsMagic, 1, MetaTestData.Proto(store));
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
        /// A file without texts, help, monitor meta, monitor tree and seat presets, opened after one
        /// that has texts, help and a monitor meta, is saved without those and opens again.
        /// </summary>
        [Test]
        public void BlocksAFileLacksStayMissingWhenItIsSaved()
        {
            Open(WriteFile("with_monitor.xpa", () =>
            {
                FilePreloadContentProvider.GetMonitorData(MetaTestData.NewGenFile(Magic.MonitorMetaMagic,
                    Magic.MonitorProtoMetaMagic, 1, MetaTestData.Proto(MetaTestData.MonitorMeta())), out _);
                FilePreloadContentProvider.GetGuidTextData(TextFile("ENU", "Gain"), true);
                FilePreloadContentProvider.GetHelptextData(TextFile("ENU", "Gain (help)"), true);
            }));
            XpaContainerItem item = Open(MasterFile);

            Assert.IsTrue(XpaDataContainer.getInstance().Save(item, TempFile("plain_saved.xpa"), false));
            var handler = new ParameterHandler("test");

            Assert.IsTrue(handler.LoadXpaFile(TempFile("plain_saved.xpa"), out _));
            Assert.IsNull(handler.GetMonitorData);
            Assert.IsNull(handler.GetMonitorTree);
            Assert.IsNull(handler.SeatPresetStore);
            Assert.IsNull(handler.GetDefaultTextData);
            CollectionAssert.IsEmpty(handler.GetDefaultHelpData);
            Assert.AreEqual(25.5f, handler.GetParameterValueData.DataBlockFloatContainer[0].ActualValue);
        }

        /// <summary>
        /// A second language taken into the open item is saved with the file and opens with texts
        /// and help apart, also when the file has no default help. (LoadLanguageFromSystem, which
        /// reads it from the chair, needs the registry and WPF: only the save and load are checked.)
        /// </summary>
        [Test]
        public void ASecondLanguageKeepsItsTextsAndHelpApart()
        {
            const ELanguage german = ELanguage.EE_LANGUAGE_DEUTSCH;
            XpaContainerItem item = Open(WriteFile("texts.xpa", () =>
            {
                FilePreloadContentProvider.GetGuidTextData(TextFile("ENU", "Gain"), true);
                // No default help, which the program saves as an empty block.
                FilePreloadContentProvider.DefaultHelpStream = new MemoryStream();
            }));
            item.FilePreloadContentContainer.AdditionalLanguages = FilePreloadContentProvider.AdditionalLanguages;
            item.FilePreloadContentContainer.AdditionalTextStreams = FilePreloadContentProvider.AdditionalTextStreams;
            item.FilePreloadContentContainer.AdditionalHelpStreams = FilePreloadContentProvider.AdditionalHelpStreams;
            item.AdditionalText[german] = FilePreloadContentProvider.GetGuidTextData(TextFile("GER", "Gain (text GER)"), german);
            item.AdditionalHelp[german] = FilePreloadContentProvider.GetHelptextData(TextFile("GER", "Gain (help GER)"), german);

            Assert.IsTrue(XpaDataContainer.getInstance().Save(item, TempFile("languages.xpa"), false));
            var handler = new ParameterHandler("test");

            Assert.IsTrue(handler.LoadXpaFile(TempFile("languages.xpa"), out _));
            Assert.AreEqual("Gain (text GER)", handler.GetAdditionalTextData[german][TextGuid]);
            Assert.AreEqual("Gain (help GER)", handler.GetAdditionalHelpData[german][TextGuid]);
            Assert.AreEqual("Gain", handler.GetDefaultTextData[TextGuid]);
            CollectionAssert.IsEmpty(handler.GetDefaultHelpData);
        }

        /// <summary>
        /// A handler that opens a file with texts and help in the current language and then one
        /// whose only extra language is another takes the second file's default texts and help.
        /// </summary>
        [Test]
        public void ActiveTextsAreThoseOfTheFileOpenedLast()
        {
            const ELanguage german = ELanguage.EE_LANGUAGE_DEUTSCH;
            const ELanguage french = ELanguage.EE_LANGUAGE_FRANCAIS;
            // Saved as the program saves with English as its language.
            string withGerman = SaveWithLanguage("with_german.xpa", "Gain", german, "GER", "Verstaerkung");
            string withFrench = SaveWithLanguage("with_french.xpa", "Gain 2", french, "FRA", "Gain (FRA)");
            ELanguage current = ProtoApplicationContext.CurrentLanguage;
            ProtoApplicationContext.CurrentLanguage = german;
            try
            {
                var handler = new ParameterHandler("test");

                Assert.IsTrue(handler.LoadXpaFile(withGerman, out _));
                Assert.AreEqual("Verstaerkung", handler.GetActiveTextData[TextGuid]);
                Assert.IsTrue(handler.LoadXpaFile(withFrench, out _));

                Assert.AreEqual("Gain 2", handler.GetActiveTextData[TextGuid]);
                Assert.AreEqual("Gain 2 (help)", handler.GetActiveHelpData[TextGuid]);
            }
            finally
            {
                ProtoApplicationContext.CurrentLanguage = current;
            }
        }

        private string SaveWithLanguage(string name, string text, ELanguage language, string code, string translated)
        {
            DropLanguages();
            XpaContainerItem item = Open(WriteFile("defaults_" + name, () =>
            {
                FilePreloadContentProvider.GetGuidTextData(TextFile("ENU", text), true);
                FilePreloadContentProvider.GetHelptextData(TextFile("ENU", text + " (help)"), true);
            }));
            item.FilePreloadContentContainer.AdditionalLanguages = FilePreloadContentProvider.AdditionalLanguages;
            item.FilePreloadContentContainer.AdditionalTextStreams = FilePreloadContentProvider.AdditionalTextStreams;
            item.FilePreloadContentContainer.AdditionalHelpStreams = FilePreloadContentProvider.AdditionalHelpStreams;
            item.AdditionalText[language] = FilePreloadContentProvider.GetGuidTextData(TextFile(code, translated), language);
            item.AdditionalHelp[language] = FilePreloadContentProvider.GetHelptextData(TextFile(code, translated + " (help)"), language);
            Assert.IsTrue(XpaDataContainer.getInstance().Save(item, TempFile(name), false));
            return TempFile(name);
        }
    }
}
