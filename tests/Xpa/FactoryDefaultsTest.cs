using System.IO;
using System.Text;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using DORRIFEN.Logic;
using DORRIFEN.Tests.Comm;
using NUnit.Framework;

namespace DORRIFEN.Tests.Xpa
{
    /// <summary>
    /// Return to factory defaults: the chair names its defaults file in its preload infos, the
    /// program reads that file and opens it as the "FactoryDefaults.XPA" tab. Both are read through
    /// GobexHandler from the simulated chair over CAN, as the connector's MetaInfosFromSystem and the
    /// main window's ReadFileAsync read them.
    /// </summary>
    [TestFixture]
    public class FactoryDefaultsTest
    {
        [Test]
        public void FactoryDefaultsAreReadFromTheFileTheChairNames()
        {
            // Master.xpa is written by the program's XPA writer before the tests run (MetaTestData).
            byte[] file = File.ReadAllBytes(Path.Combine(MetaTestData.TestDataFolder("DORRIFEN/Test"), "..", "Master.xpa"));
            using (var chair = new SimCanGobex())
            {
                chair.Node.Files.AddFile("/DEFAULTS/FactoryDefaults.XPA", file);
                chair.Node.Gobex.SetValue(0x81E20010, Encoding.UTF8.GetBytes("/DEFAULTS/FactoryDefaults.XPA\0"));

                var gobex = GobexHandler.GetInstance();
                // As DeviceConnectorBase.MetaInfosFromSystem reads PreloadInfoGuid.DefaultParams.
                string path = gobex.ReadGobexString(0x81E20010)?.TrimEnd('\0');
                byte[] rawData = gobex.ReadFileAsync(path, null, false).Result;

                var handler = new ParameterHandler(string.Empty);
                Assert.IsTrue(handler.LoadXpaFromRawData(rawData));
                XpaContainerItem defaults = XpaDataContainer.CreateDataContainerItem(handler, "1.0.0");
                Assert.AreEqual(25.5f, defaults.ParameterValueData.DataBlockFloatContainer[0].ActualValue);
                Assert.AreEqual(7, defaults.ParameterValueData.DataBlockInt32Container[0].ActualValue);
                Assert.AreEqual(42u, defaults.DeviceList[0].HwVersion.SerialNumber);
            }
        }
    }
}
