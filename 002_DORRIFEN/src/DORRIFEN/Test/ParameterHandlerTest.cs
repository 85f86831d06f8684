/*
 * Round-trips an XPA parameter file through ParameterHandler. The test fills an XpaContents with a
 * header, one topology device carrying hardware and two software version records, and one error
 * entry. It saves them with SaveXpaFile, reads the file back with LoadXpaFile, and compares the
 * header and device fields returned by GetXpaHeaderData and GetDeviceList. The save must run
 * before the load, because the load reads the file the save has just written.
 */
namespace DORRIFEN.Test
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using jalvetia.ex1.logicalMaster.errorHandling;
    using Jalvetia.Econ.Core.DataModel;
    using global::Core.Logic.XPAHandler.Data;
    using global::Core.Logic.XPAHandler.Logic;
    using NUnit.Framework;

    /// <summary>
    /// Test class of XPA parameter provider
    /// </summary>
    [TestFixture]
    public class ParameterHandlerTest : TestBase
    {
        /// <summary>
        /// The file sits in the test environment folder supplied by TestBase and is rewritten on
        /// each run of SaveTest.
        /// </summary>
        private string TestXPAFileName()
        {
            return Path.Combine(GetTestEnvironmentPath(), "textConfig.xpa");
        }

        /// <summary>
        /// Test for Save method
        /// </summary>
        [Test]
        public void SaveTest()
        {
            var parameterHandler = new ParameterHandler("test user");

            // Each header field gets its own value, so a field read back into the wrong slot fails
            // an assertion.
            var headerData = new XpaHeaderDataBlock
            {
                Major = 3,
                Minor = 2,
                Release = 100,
                Programmertype = ProgrammerType.Picture_Frame,
                AccessLevel = 13
            };

            var topoDevice = new X1TopoDevice();

            // Distinct values 0 to 6 let the comparisons below tell the numeric fields apart; the
            // date is kept as a 12-character string.
            var hwVer = new X1HwVersionInfo
            {
                DeviceTypeGuid = 0,
                MajorVer = 1,
                MinorVer = 2,
                SerialNumber = 3,
                EcnNumber = 4,
                HwModifier = 5,
                DeviceNameTextGuid = 6,
                ManufacturingDate = "000000000000"
            };

            topoDevice.HwVersion = hwVer;
            // The two software version records use different numbers, user ids and date strings,
            // so swapping them during save or load would be caught.
            var mainAppVer = new X1SwVersionInfo
            {
                Major = 16,
                Minor = 17,
                Release = 18,
                Build = 19,
                UserId = new[]
                    {
                        'A'
                    },
                BuildDate = "123400000000",
                BuildTime = "000056780000"
            };
            topoDevice.MainApplicationSwVersion = mainAppVer;
            var mainSMVer = new X1SwVersionInfo
            {
                Major = 32,
                Minor = 33,
                Release = 34,
                Build = 35,
                UserId = new[]
                    {
                        'B'
                    },
                BuildDate = "676767676767",
                BuildTime = "889988997000"
            };

            topoDevice.MainStMgrSwVersion = mainSMVer;
            var topoDeviceList = new List<X1TopoDevice>();
            topoDeviceList.Add(topoDevice);

            // Parameter values and byte arrays are left null; the error entry and Version are
            // written but not checked after reloading.
            XpaContents contents = new XpaContents
            {
                XpaHeaderDataBlock = headerData,
                NetTopoDevs = topoDeviceList.ToArray(),
                ParameterValueDataContainer = null,
                ByteArrays = null,
                Exceptions = new List<jalvetia.ex1.logicalMaster.errorHandling.Exception> { new jalvetia.ex1.logicalMaster.errorHandling.Exception() { id = 4095, deviceType = 255, magicNumber = 123456, deviceSerialNumber = 0 } },
                Version = EconEnvironment.GetVersionsInfo
            };

            parameterHandler.SaveXpaFile(contents, TestXPAFileName());

            bool updateApp;
            // The header and device list are read back only after LoadXpaFile; its updateApp
            // result is not asserted.
            parameterHandler.LoadXpaFile(TestXPAFileName(), out updateApp);
            XpaHeaderDataBlock xpaHeaderData = parameterHandler.GetXpaHeaderData;

            Assert.AreEqual(xpaHeaderData.Major, headerData.Major);
            Assert.AreEqual(xpaHeaderData.Minor, headerData.Minor);
            Assert.AreEqual(xpaHeaderData.Release, headerData.Release);
            Assert.AreEqual(xpaHeaderData.Programmertype, headerData.Programmertype);
            Assert.AreEqual(xpaHeaderData.AccessLevel, headerData.AccessLevel);

            // Only the first device is compared, field by field, including just the first
            // character of each UserId.
            List<X1TopoDevice> devs = parameterHandler.GetDeviceList;

            if (devs.Count > 0)
            {
                Assert.AreEqual(devs[0].HwVersion.DeviceTypeGuid, topoDeviceList[0].HwVersion.DeviceTypeGuid);
                Assert.AreEqual(devs[0].HwVersion.MajorVer, topoDeviceList[0].HwVersion.MajorVer);
                Assert.AreEqual(devs[0].HwVersion.MinorVer, topoDeviceList[0].HwVersion.MinorVer);
                Assert.AreEqual(devs[0].HwVersion.SerialNumber, topoDeviceList[0].HwVersion.SerialNumber);
                Assert.AreEqual(devs[0].HwVersion.EcnNumber, topoDeviceList[0].HwVersion.EcnNumber);
                Assert.AreEqual(devs[0].HwVersion.HwModifier, topoDeviceList[0].HwVersion.HwModifier);
                Assert.AreEqual(devs[0].HwVersion.DeviceNameTextGuid, topoDeviceList[0].HwVersion.DeviceNameTextGuid);
                Assert.AreEqual(devs[0].HwVersion.ManufacturingDate, topoDeviceList[0].HwVersion.ManufacturingDate);

                Assert.AreEqual(devs[0].MainApplicationSwVersion.Major, topoDeviceList[0].MainApplicationSwVersion.Major);
                Assert.AreEqual(devs[0].MainApplicationSwVersion.Minor, topoDeviceList[0].MainApplicationSwVersion.Minor);
                Assert.AreEqual(devs[0].MainApplicationSwVersion.Release, topoDeviceList[0].MainApplicationSwVersion.Release);
                Assert.AreEqual(devs[0].MainApplicationSwVersion.Build, topoDeviceList[0].MainApplicationSwVersion.Build);
                Assert.AreEqual(devs[0].MainApplicationSwVersion.UserId[0], topoDeviceList[0].MainApplicationSwVersion.UserId[0]);
                Assert.AreEqual(devs[0].MainApplicationSwVersion.BuildDate, topoDeviceList[0].MainApplicationSwVersion.BuildDate);
                Assert.AreEqual(devs[0].MainApplicationSwVersion.BuildTime, topoDeviceList[0].MainApplicationSwVersion.BuildTime);

                Assert.AreEqual(devs[0].MainStMgrSwVersion.Major, topoDeviceList[0].MainStMgrSwVersion.Major);
                Assert.AreEqual(devs[0].MainStMgrSwVersion.Minor, topoDeviceList[0].MainStMgrSwVersion.Minor);
                Assert.AreEqual(devs[0].MainStMgrSwVersion.Release, topoDeviceList[0].MainStMgrSwVersion.Release);
                Assert.AreEqual(devs[0].MainStMgrSwVersion.Build, topoDeviceList[0].MainStMgrSwVersion.Build);
                Assert.AreEqual(devs[0].MainStMgrSwVersion.UserId[0], topoDeviceList[0].MainStMgrSwVersion.UserId[0]);
                Assert.AreEqual(devs[0].MainStMgrSwVersion.BuildDate, topoDeviceList[0].MainStMgrSwVersion.BuildDate);
                Assert.AreEqual(devs[0].MainStMgrSwVersion.BuildTime, topoDeviceList[0].MainStMgrSwVersion.BuildTime);
            }
            else
            {
                // An empty device list means the device was lost in the round trip, so the test is
                // failed outright.
                Assert.IsTrue(false);
            }
        }
    }
}
