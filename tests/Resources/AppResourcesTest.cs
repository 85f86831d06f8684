using Jalvetia.Econ.Resource.Localization;
using NUnit.Framework;

namespace DORRIFEN.Tests.Resources
{
    [TestFixture]
    public class AppResourcesTest
    {
        [Test]
        public void EmbeddedTextsResolveAtRunTime()
        {
            // ShowProgrammerVersionError formats this text with the required and the running version.
            string message = string.Format(AppResources.Invalid_ProgrammerVersion, "2.1", "1.9");
            StringAssert.Contains("2.1", message);
            StringAssert.Contains("1.9", message);
            Assert.AreEqual("OK", AppResources.ResourceManager.GetString("Btn_OK"));
        }
    }
}
