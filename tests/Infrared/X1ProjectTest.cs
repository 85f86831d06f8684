using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using belviVel;
using Jalvetia.Econ.Core.Logic.MetaExport;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.RemoteControl;
using NUnit.Framework;
using ProtoBuf;

namespace DORRIFEN.Tests.Infrared
{
    [TestFixture]
    public class X1ProjectTest
    {
        private static ObservableCollection<Entry> MakeProject(int functions)
        {
            var folder = new Entry("Living room", EntryType.Folder);
            var grid = new Entry("TV", EntryType.Grid, "Television", folder);
            folder.Entries.Add(grid);
            for (int i = 0; i < functions; i++)
            {
                var function = new Function { Label = "F" + i };
                var code = new Code(2, 3600, 30000, new List<Frame> { new Frame(1, new List<uint> { 889, 889, 1778 }) });
                code.Type = CodeType.RC5;
                function.Codes.Add(code);
                grid.Functions.Add(function);
            }
            return new ObservableCollection<Entry> { folder };
        }

        [Test]
        public void ProjectSavedAndImportedKeepsMenuAndCodes()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xrp");
            try
            {
                var entries = MakeProject(6);
                Assert.IsTrue(X1Project.Export(entries, path));

                var imported = new ObservableCollection<Entry>();
                Assert.IsTrue(X1Project.Import(imported, path));
                Assert.IsTrue(X1Project.Equals(entries, imported));
                Assert.AreSame(imported[0], imported[0].Entries[0].Parent);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Test]
        public void ImportPadsGridToWholePages()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xrp");
            try
            {
                var project = new X1Project(MakeProject(0));
                project.Entries[0].Entries[0].Type = EntryType.Keypad;
                project.Entries[0].Entries.Add(new Entry("Info", EntryType.Info));
                Assert.IsTrue(project.Save(path));

                var imported = new ObservableCollection<Entry>();
                Assert.IsTrue(X1Project.Import(imported, path));
                Assert.AreEqual(1, imported[0].Entries.Count);
                Assert.AreEqual(EntryType.Grid, imported[0].Entries[0].Type);
                Assert.AreEqual(6, imported[0].Entries[0].Functions.Count);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Test]
        public void ConfigurationForTheChairComesBackAsTheSameProject()
        {
            var entries = MakeProject(7);
            var configuration = new IRConfiguration();
            var codeSets = new List<IRCodeSet>();
            Assert.IsTrue(X1Project.ConvertPB(entries, configuration, codeSets));
            Assert.AreEqual(1, codeSets.Count);
            Assert.AreEqual(7, codeSets[0].irCode.Count);
            Assert.AreEqual(2, configuration.irScreens[0].screen6Button.pages.Count);

            // as InfraredDeviceAccess writes and reads it: the menu, each screen and each code apart
            MemoryStream stream;
            InfraredExporter.SerializeIrMenuConfig(configuration, out stream);
            var read = Serializer.Deserialize<IRConfiguration>(new MemoryStream(stream.ToArray()));
            InfraredExporter.SerializeIrScreen(configuration.irScreens[0], out stream);
            read.irScreens.Add(Serializer.Deserialize<IRScreen>(new MemoryStream(stream.ToArray())));
            var readSet = new IRCodeSet { id = codeSets[0].id };
            foreach (var code in codeSets[0].irCode)
            {
                InfraredExporter.SerializeIrCodeConfig(code, out stream);
                readSet.irCode.Add(Serializer.Deserialize<IRCode>(new MemoryStream(stream.ToArray())));
            }

            var unconverted = new ObservableCollection<Entry>();
            Assert.IsTrue(X1Project.UnconvertPB(unconverted, read, new List<IRCodeSet> { readSet }));
            var grid = unconverted[0].Entries[0];
            Assert.AreEqual(EntryType.Grid, grid.Type);
            Assert.AreEqual("Television", grid.Title);
            Assert.AreEqual(7, grid.Functions.Count);
            Assert.AreEqual("F6", grid.Functions[6].Label);
            var back = grid.Functions[6].Codes[0];
            Assert.AreEqual(CodeType.RC5, back.Type);
            Assert.AreEqual(3600, back.Frequency);
            Assert.AreEqual(new[] { 889, 889, 1778 }, back.Frames[0].Times.ToArray());
        }
    }
}
