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
    }
}
