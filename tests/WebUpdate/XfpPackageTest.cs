/*
 * Builds XFP packages byte by byte and checks how XfpFile splits them into XFW images and reads
 * each image's version, name and hardware. A package is a seven-word header ending with the body's
 * CRC-32, made by Package, followed by the images. Each image is a sequence of tagged blocks made
 * by Block. Words and Block are internal so that SystemUpdateWriteTest can reuse them through its
 * static using. Malformed image bodies make XfpFile throw InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using galvitix.econ.Core.Utilities;
using NUnit.Framework;
using X1FlashWriterLib.Core;

namespace DORRIFEN.Tests.WebUpdate
{
    /// <summary>
    /// The firmware images of a package as the write to the device picks them: their versions,
    /// names and the hardware they run on.
    /// </summary>
    [TestFixture]
    public class XfpPackageTest
    {
        [Test]
        public void ImagesOfThePackageGiveVersionNameAndHardware()
        {
            // The descriptor holds a 16-bit tag, then a word with 2, 5 and 7 in its three low
            // bytes, 0xAB12, build 41, two zeros and 1234. ASCII fields follow, which the test
            // reads back as user tech and build time 12:00:00.
            var descriptor = BitConverter.GetBytes((ushort)DataBlockTypes.MainApplication)
                .Concat(Words((2u << 16) | (5u << 8) | 7u, 0xAB12, 41, 0, 0, 1234))
                .Concat(Encoding.ASCII.GetBytes("tech\0\0\0\0Dec 14 2026\012:00:00")).ToArray();
            // The header words 0x10, 1, 2 give the type 0x10 and version 2 that the compatibility
            // checks below match.
            var image = Block(DataBlockTypes.XfwHeader, Words(0x10, 1, 2))
                .Concat(Block(DataBlockTypes.SoftwareDescriptorV2, descriptor))
                .Concat(Block(DataBlockTypes.MainApplication, new byte[] { 1, 2, 3 })).ToArray();
            var binary = Block(DataBlockTypes.XfwHeader, Words(0x10, 1, 9))
                .Concat(Block(DataBlockTypes.GenericSwBinaryDescriptor, Words(0xC0DE, (1u << 16) | 2u)))
                .Concat(Block(DataBlockTypes.GenericSwBinary, new byte[] { 9 })).ToArray();

            // Both images share one body, and the test expects the reader to split them back into
            // two using their block lengths.
            var package = new XfpFile("FW_Package.bin", new MemoryStream(Package(image.Concat(binary).ToArray())));

            Assert.AreEqual(2, package.XfwFiles.Count);
            var main = package.XfwFiles[0];
            CollectionAssert.AreEqual(image, main.RawData);
            Assert.IsFalse(main.HasStartMgrSw());
            Assert.AreEqual(new uint[] { 2, 5, 7, 41 }, new[] { main.GetMainSwVersion().Major(), main.GetMainSwVersion().Minor(), main.GetMainSwVersion().Release(), main.GetMainSwVersion().Build() });
            Assert.AreEqual("tech", main.GetMainSwVersion().UserId(true));
            Assert.AreEqual("12:00:00", main.GetMainSwVersion().BuildTime(true));
            // The name is the 0xAB12 word in upper-case hex plus .xfw.
            Assert.AreEqual("AB12.xfw", main.CreateFileName());
            Assert.AreEqual(0xC0DEu, package.XfwFiles[1].GetGenericSoftwareBinaryVersion().SwGuid);
            // The same type and id with version 2 match, while version 3 or type 0x11 don't. The
            // generic image matches on GUID 0xC0DE with version 9 from its header.
            Assert.IsTrue(package.IsSwCompatibleHwVersion(0x10, 0xAB12, 2));
            Assert.IsFalse(package.IsSwCompatibleHwVersion(0x10, 0xAB12, 3));
            Assert.IsFalse(package.IsSwCompatibleHwVersion(0x11, 0xAB12, 2));
            Assert.IsTrue(package.IsSwCompatibleHwVersion(0x10, 0xC0DE, 9));
        }

        [Test]
        public void APackageWhoseImagesDoNotReadSoIsRejected()
        {
            // A valid header block followed by four bytes, fewer than the six a block's tag and
            // length take.
            var cut = Block(DataBlockTypes.XfwHeader, Words(0x10, 1, 2)).Concat(new byte[] { 0x60, 0xE8, 9, 0 }).ToArray();

            Assert.Throws<InvalidDataException>(() => _ = new XfpFile("a", new MemoryStream(Package(cut))).XfwFiles);
            // A body that starts with an application block instead of an XfwHeader is rejected as
            // well.
            Assert.Throws<InvalidDataException>(() => _ = new XfpFile("b", new MemoryStream(Package(Block(DataBlockTypes.MainApplication, new byte[2])))).XfwFiles);
        }

        internal static byte[] Words(params uint[] words)
        {
            return words.SelectMany(BitConverter.GetBytes).ToArray();
        }

        /// <summary>
        /// 16-bit tag, 32-bit data length, then the data, all in BitConverter's byte order.
        /// </summary>
        internal static byte[] Block(DataBlockTypes tag, byte[] data)
        {
            return BitConverter.GetBytes((ushort)tag).Concat(BitConverter.GetBytes((uint)data.Length)).Concat(data).ToArray();
        }

        private static byte[] Package(byte[] body)
        {
            // Same header layout as WebUpdateTest's MakeXfp, with version 1.0.0.
            return Words((uint)DataBlockTypes.XfpHeader, XfpFile.HeaderLength, 1, 0, 0, 0, Crc32.Compute(body)).Concat(body).ToArray();
        }
    }
}
