/*
 * Writes a firmware package and a seat presets file through SystemSystemFileAccessService to a
 * simulated X1 node and checks the files on the node's card. The paths the service writes under
 * come from Gobex values set on the node first. The service is created with
 * RuntimeHelpers.GetUninitializedObject, which skips its constructor, so every field starts at its
 * default. Its non-public X1Access property is then set to the GobexHandler singleton by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Tests.Comm;
using DORRIFEN.ViewModels.WebUpdate;
using galvitix.econ.Core.Utilities;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Infrastructure.Controls.Popup;
using jalvetia.x1menutree.v00;
using NUnit.Framework;
using X1FlashWriterLib.Core;
using static DORRIFEN.Tests.WebUpdate.XfpPackageTest;

namespace DORRIFEN.Tests.WebUpdate
{
    /// <summary>
    /// What the update screen writes to the connected system: a downloaded firmware package and the seat
    /// presets, through SystemSystemFileAccessService on the program's GobexHandler, to the simulated X1
    /// node's card. The service's constructor subscribes to the App's disconnect event, so it is made without it
    /// and given the handler it takes.
    /// </summary>
    [TestFixture]
    public class SystemUpdateWriteTest
    {
        private const string FileName = "update.xpa";
        /// <summary>
        /// Key under which the test stores the presets path; UploadFile with target 0 writes to the
        /// path stored here.
        /// </summary>
        private const uint SeatPresetsPathId = 0x81E2000C;

        [Test]
        public void FirmwarePackageAndSeatPresetsAreWrittenToTheSystem()
        {
            using var sim = new SimCanGobex();
            // Paths are stored as UTF-8 with a trailing NUL. The image later appears at the
            // devices folder plus C0DE.xfw, its descriptor's software GUID in hex.
            sim.Node.Gobex.SetValue(FileOperation.GUID_PROG_FILE_XFW_LIST_PATH, Encoding.UTF8.GetBytes("\\UPDATE\\xfwlist.xpb\0"));
            sim.Node.Gobex.SetValue(FileOperation.GUID_PROG_FILE_XFW_PATH, Encoding.UTF8.GetBytes("\\UPDATE\\DEVICES\\\0"));
            sim.Node.Gobex.SetValue(SeatPresetsPathId, Encoding.UTF8.GetBytes("\\UPDATE\\seatpres.bin\0"));
            // The second device's type 0x10 and major version 9 are the values in the image's
            // XfwHeader block below.
            var devices = new List<X1TopoDevice> { new X1TopoDevice(), new X1TopoDevice { HwVersion = new X1HwVersionInfo { DeviceTypeGuid = 0x10, MajorVer = 9 } } };
            XpaDataContainer.getInstance().Add(new XpaContainerItem { Identifier = FileName, DeviceList = devices });
            XpaDataContainerBase.ActiveContainerName = FileName;
            var service = (SystemSystemFileAccessService)RuntimeHelpers.GetUninitializedObject(typeof(SystemSystemFileAccessService));
            typeof(SystemSystemFileAccessService).GetProperty("X1Access", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, GobexHandler.GetInstance());
            // One image: an XfwHeader block, then a generic binary descriptor holding GUID 0xC0DE
            // and a word with 1 in its upper 16 bits and 2 in its lower, then three payload bytes.
            var binary = Block(DataBlockTypes.XfwHeader, Words(0x10, 1, 9))
                .Concat(Block(DataBlockTypes.GenericSwBinaryDescriptor, Words(0xC0DE, (1u << 16) | 2u)))
                .Concat(Block(DataBlockTypes.GenericSwBinary, new byte[] { 9, 8, 7 })).ToArray();
            // Seven little-endian words head the package: tag, header length, version 2.3.4, a
            // zero word and the CRC-32 of the body. GetInstalledFirmwareVersion later reports that
            // 2.3.4.
            var package = Words((uint)DataBlockTypes.XfpHeader, XfpFile.HeaderLength, 2, 3, 4, 0, Crc32.Compute(binary)).Concat(binary).ToArray();

            try
            {
                Assert.IsTrue(service.WriteXfp(new XfpFile("FW_Package.bin", new MemoryStream(package)), false).Result);
                Assert.IsTrue(service.UploadFile(0, new byte[] { 1, 2, 3 }).Result);

                // The whole image, header blocks included, lands in the file, not just its
                // payload.
                CollectionAssert.AreEqual(binary, sim.Node.Files.GetFile("\\UPDATE\\DEVICES\\C0DE.xfw"));
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, sim.Node.Files.GetFile("\\UPDATE\\seatpres.bin"));
                var installed = service.GetInstalledFirmwareVersion().Result;
                Assert.AreEqual(new uint[] { 2, 3, 4 }, new[] { installed.major, installed.minor, installed.release });
            }
            finally
            {
                // Runs even when an assertion fails, so the container doesn't stay in the
                // singleton for later tests.
                XpaDataContainer.getInstance().Remove(FileName);
                XpaDataContainerBase.ActiveContainerName = string.Empty;
            }
        }
    }
}
