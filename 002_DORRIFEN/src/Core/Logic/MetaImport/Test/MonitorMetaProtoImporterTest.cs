/*
 * Checks that the monitor.xmd file in the TestData folder beside this source file can be
 * deserialized into an X1MetaStore. The setup creates that folder if it is missing. The test makes
 * no assertions, so it fails only if reading or deserializing throws.
 */
using System.Diagnostics;
using System.IO;
using jalvetia;
using NUnit.Framework;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;

namespace Core.Logic.MetaImport.Test
{
    [TestFixture]
    public class MonitorMetaProtoImporterTest
    {
        [SetUp]
        public void Init()
        {
            if (!Directory.Exists(GetTestResultPath()))
            {
                Directory.CreateDirectory(GetTestResultPath());
            }
        }

        private static string GetTestResultPath()
        {
            // The frame with file info is this method's own frame, so the folder is the one
            // holding this source file; without debug symbols GetFileName returns null and
            // Path.Combine then throws.
            var stackFrame = new StackFrame(true);
            string folderPath = Path.GetDirectoryName(stackFrame.GetFileName());
            folderPath = Path.Combine(folderPath, @"TestData");
            return folderPath;
        }

        [Test]
        public void DoDeserializeMetaFileToDataModelTest()
        {
            byte[] rawByteArray = File.ReadAllBytes(Path.Combine(GetTestResultPath(), "monitor.xmd"));
            using (var memoryStream = new MemoryStream(rawByteArray))
            {
                X1MetaStore x1MetaStoreData = new X1MetaStore();

                // The out parameter replaces whatever x1MetaStoreData held before the call.
                MonitorMetaProtoImporter.DoDeserializeMetaFileToDataModel(memoryStream, out x1MetaStoreData);
            }
        }
    }

    
}
