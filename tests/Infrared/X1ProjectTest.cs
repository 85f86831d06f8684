/*
 * Exercises the infrared project code: export and import of project files, conversion to and from
 * protobuf code sets, reading menu files and folder trees into a Project, and the type given to a
 * code. Most tests build an entry tree with MakeProject, write it under the temp folder, read it
 * back into a fresh collection and compare the two. Each file test deletes its file or folder in a
 * finally block, so a failed assertion leaves nothing behind.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// Builds one folder holding one grid whose parent is that folder. The grid gets the given
        /// number of functions, labelled F0, F1 and so on, each with a single RC5 code; zero gives
        /// a grid with no functions.
        /// </summary>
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
                // The imported tree must equal the exported one, and the grid's Parent must be the
                // imported folder instance itself, so import rebuilds the back links.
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
                // The grid is retyped as a keypad with no functions and an Info entry is added
                // beside it. After the round trip the test expects one child of type Grid with six
                // functions, so an empty grid is filled up to a whole page and the Info entry does
                // not come back.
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
        public void AMissingCodeInOneGridKeepsTheButtonsOfTheNextGrid()
        {
            var tv = new Entry("TV", EntryType.Grid);
            var power = new Function { Label = "Power" };
            power.Codes.Add(new Code(2, 3600, 30000, new List<Frame> { new Frame(1, new List<uint> { 889, 889, 1778 }) }) { Type = CodeType.RC5 });
            tv.Functions.Add(power);
            var radio = new Entry("Radio", EntryType.Grid);
            radio.Functions.Add(new Function { Label = "On" });
            radio.Functions.Add(new Function { Label = "Off" });
            var configuration = new IRConfiguration();
            var codes = new List<IRCodeSet>();
            // ConvertPB fills configuration and codes from the two grids. Clearing the first code
            // set makes the power button's code missing, so UnconvertPB reports failure, yet the
            // radio grid read after it must still keep both its buttons in order.
            Assert.IsTrue(X1Project.ConvertPB(new ObservableCollection<Entry> { tv, radio }, configuration, codes));
            codes[0].irCode.Clear();

            var read = new ObservableCollection<Entry>();
            Assert.IsFalse(X1Project.UnconvertPB(read, configuration, codes));

            CollectionAssert.AreEqual(new[] { "On", "Off" }, read[1].Functions.Select(f => f.Label).ToArray());
        }

        [Test]
        public void AFailedImportLeavesTheEntriesAsTheyWere()
        {
            var entries = MakeProject(1);

            // The random path names a file that does not exist, so Import fails, and the entries
            // passed in must keep their one folder rather than being cleared first.
            Assert.IsFalse(X1Project.Import(entries, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xrp")));

            Assert.AreEqual(1, entries.Count);
        }

        [Test]
        public void AnIrmMenuNestsASubMenuUnderItsOwnParent()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".irm");
            try
            {
                // A minimal menu file: a Project block with its header keys, then one Menu block
                // per name with its Level. Home is at level 0, TV and Radio at 1, and Tuner at 2
                // directly after Radio.
                var lines = new List<string> { "Project:", "{", "Type=IR Menu Project", "Name=x", "FileVersion=1", "IRCodeFormatVersion=1", "Date=1", "Scrambled=off", "}" };
                foreach (var (name, level) in new[] { ("Home", 0), ("TV", 1), ("Radio", 1), ("Tuner", 2) })
                {
                    lines.AddRange(new[] { "Menu:", "{", "Name=" + name, "Level=" + level, "}" });
                }
                File.WriteAllLines(path, lines);

                var project = new Project(path, true);

                var home = project.Entries.Single();
                // Tuner must hang under Radio, the last level-1 menu before it, not under TV.
                Assert.AreEqual(new[] { "TV", "Radio" }, home.Entries.Select(e => e.Name).ToArray());
                Assert.AreEqual("Tuner", home.Entries[1].Entries.Single().Name);
                Assert.IsEmpty(home.Entries[0].Entries);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Test]
        public void AFolderTreeKeepsItsDepth()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // Three nested folders with an empty .IRC file in the deepest one are expected to
                // become Home > TV > Sony, one entry per level.
                Directory.CreateDirectory(Path.Combine(root, "Home", "TV", "Sony"));
                File.WriteAllText(Path.Combine(root, "Home", "TV", "Sony", "Power.IRC"), string.Empty);

                var project = new Project(root, true);

                var home = project.Entries.Single();
                Assert.AreEqual("TV", home.Entries.Single().Name);
                Assert.AreEqual("Sony", home.Entries.Single().Entries.Single().Name);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Test]
        public void ACodeWithoutFramesIsOfUnknownType()
        {
            Assert.AreEqual(CodeType.Unknown, new Code(2, 3600, 30000, new List<Frame>()).Type);
        }
    }
}
