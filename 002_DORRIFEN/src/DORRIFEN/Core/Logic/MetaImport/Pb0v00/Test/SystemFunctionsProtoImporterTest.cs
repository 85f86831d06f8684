/*
 * Checks only that the system functions importer deserializes TestData/sysfunc.xmd without
 * throwing; whatever it returns is discarded.
 */
using System.IO;
using NUnit.Framework;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;

namespace DORRIFEN.Core.Logic.MetaImport.Pb0v00.Test
{
  [TestFixture]
  public class SystemFunctionsProtoImporterTest
  {    
    [SetUp]
    public void Init()
    {
      // Init creates TestData when it is absent, so setup succeeds, but File.ReadAllBytes then
      // throws FileNotFoundException if sysfunc.xmd is missing.
      if (!Directory.Exists(GetTestResultPath()))
      {
        Directory.CreateDirectory(GetTestResultPath());
      }
    }

    private static string GetTestResultPath()
    {
      return Path.Combine(Path.GetDirectoryName(new System.Diagnostics.StackFrame(true).GetFileName()), "TestData");
    }

    [Test]
    public void DoDeserializeSystemFunctionProtoFileToDataModelTest()
    {
      using (MemoryStream aMemoryStream = new MemoryStream(File.ReadAllBytes(Path.Combine(GetTestResultPath(), "sysfunc.xmd"))))
      {
        SystemFunctionsProtoImporter.DoDeserializeSystemFunctionProtoFile(aMemoryStream);
      }
    }
  }
}
