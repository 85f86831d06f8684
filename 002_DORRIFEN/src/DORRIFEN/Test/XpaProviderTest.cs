/*
 * Tests how XpaProvider packs files into an xpa archive and extracts them. Before each test, Init
 * records the files already in the TestResult folder beside this source file. One test packs those
 * files under a filled header, writes the archive and extracts it back. Another writes an archive
 * with only a header. A third checks that extracting from a missing archive creates no files in a
 * new, empty folder.
 */
using System.Collections.Generic;
using System.IO;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using NUnit.Framework;

namespace DORRIFEN.Test
{
    [TestFixture]
    public class XpaProviderTest
    {
        [SetUp]
        public void Init()
        {
            _fileList = new List<string>();
            if (!Directory.Exists(GetTestResultPath()))
            {
                Directory.CreateDirectory(GetTestResultPath());
            }
            // Directory.GetFiles returns full paths; AddFilesAsDataBlocks receives these, and the
            // existence check later reuses them.
            foreach (string file in Directory.GetFiles(GetTestResultPath()))
            {
                _fileList.Add(file);
            }
        }

        [Test]
        public void CreateXpaHeaderDataTest()
        {
            XpaProvider testProvider = new XpaProvider();
            XpaHeaderDataBlock headerDataBlock = new XpaHeaderDataBlock();

            testProvider.HeaderDataBlock = headerDataBlock;
            string outputPath = Path.Combine(GetTestResultPath(), "test.xpa");
            testProvider.XpaFileCreate(outputPath);
            Assert.IsTrue(File.Exists(outputPath));
        }

        [Test]
        public void XpaFileCreateTest()
        {
            XpaProvider testProvider = new XpaProvider();
            XpaHeaderDataBlock headerDataBlock = new XpaHeaderDataBlock();
            headerDataBlock.Major = 3;
            headerDataBlock.Minor = 2;
            headerDataBlock.Release = 100;
            headerDataBlock.Programmertype = ProgrammerType.SeatModule_EthernetBus;
            headerDataBlock.AccessLevel = 13;

            testProvider.HeaderDataBlock = headerDataBlock;


            testProvider.AddFilesAsDataBlocks(_fileList);
            string outputPath = Path.Combine(GetTestResultPath(), "test.xpa");
            testProvider.XpaFileCreate(outputPath);

            Assert.IsTrue(File.Exists(outputPath));

            // Path.Combine returns its second argument unchanged when that argument is rooted, so
            // with an absolute outputPath the result is outputPath itself.
            string sourcePath = Path.Combine(GetTestResultPath(), outputPath);
            testProvider.ExtractFiles(sourcePath, GetTestResultPath());

            foreach (string fileName in _fileList)
            {
                Assert.IsTrue(File.Exists(Path.Combine(GetTestResultPath(), fileName)));
            }
        }

        [Test]
        public void ExtractingAFileThatCannotBeReadWritesNothing()
        {
            string source = Path.Combine(Path.GetTempPath(), "extract_source.txt");
            File.WriteAllText(source, "earlier");
            string packed = Path.Combine(Path.GetTempPath(), "extract_earlier.xpa");
            var provider = new XpaProvider();
            provider.AddFilesAsDataBlocks(new List<string> { source });
            Assert.IsTrue(provider.XpaFileCreate(packed));
            Assert.IsTrue(provider.LoadDataFromFile(packed));
            // A folder named by a new GUID is new on every run, so any file found there afterwards
            // could only come from the extraction.
            string destination = Path.Combine(Path.GetTempPath(), "extract_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(destination);

            // The source path points to an archive that was never written, while the provider
            // holds the data it loaded from the packed file.
            provider.ExtractFiles(Path.Combine(destination, "missing.xpa"), destination);

            CollectionAssert.IsEmpty(Directory.GetFiles(destination));
        }

        /// <summary>
        /// Depends on debug symbols to get the source file name. This class does not derive from
        /// TestBase and builds its own TestResult path.
        /// </summary>
        static string GetTestResultPath()
        {
            return
                Path.Combine(Path.GetDirectoryName(new System.Diagnostics.StackFrame(true).GetFileName()), "TestResult");
        }


        private List<string> _fileList = new List<string>();
    }
}
