/*
 * Checks only that the seat preset importer deserializes TestData/SEATPRES.XSP without throwing;
 * neither the result nor the out value is asserted.
 */
using System.IO;
using NUnit.Framework;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;

namespace DORRIFEN.Core.Logic.MetaImport.Pb0v00.Test
{
  [TestFixture]
  public class SeatProtoImporterTest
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
      // StackFrame(true) takes the path from debug symbols; without them GetFileName returns null
      // and Path.Combine throws.
      return Path.Combine(Path.GetDirectoryName(new System.Diagnostics.StackFrame(true).GetFileName()), "TestData");
    }

    [Test]
    public void DoDeserializeMetaFileToDataModelTest()
    {
      using (MemoryStream aMemoryStream = new MemoryStream(File.ReadAllBytes(Path.Combine(GetTestResultPath(), "SEATPRES.XSP"))))
      {
        uint aAppGuid;
        MetaProtoImporter.DoDeserializeSeatPresetFileTodataModel(aMemoryStream, out aAppGuid);
      }
    }
  }
}
