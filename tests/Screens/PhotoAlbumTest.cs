using System.Collections.Generic;
using System.Linq;
using belviVel;
using DORRIFEN.Models.PhotoAlbum;
using DORRIFEN.Tests.Comm;
using Jalvetia.Econ.Core.Logic;
using NUnit.Framework;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The photo album on the chair as PhotoAlbumManagerModel keeps it: PhotoDownloadHandler through the
    /// program's PhotoAlbumDeviceAccess and GobexHandler on the simulated CAN bus.
    /// </summary>
    [TestFixture]
    public class PhotoAlbumTest 
    {
        private SimCanGobex _device;

        [SetUp]
        public void SetUp()
        {
            _device = new SimCanGobex();
        }

        [TearDown]
        public void TearDown()
        {
            _device.Dispose();
        }

        private PhotoDownloadHandler NewHandler()
        {
            return new PhotoDownloadHandler { DeviceAccess = new PhotoAlbumDeviceAccess(), SetPhotoAlbumPath = "\\PHOTOS\\" };
        }

        private List<ImageData> ReadBack()
        {
            List<ImageData> read = null;
            var handler = NewHandler();
            handler.OnReadImageFiles += list => read = list;
            handler.ReadFileList().Wait();
            return read;
        }

        [Test]
        public void TwoImagesWrittenToTheDeviceAreReadBack()
        {
            var handler = NewHandler();
            bool? initialized = null;
            handler.OnInitialized += ok => initialized = ok;
            handler.Init().Wait();
            Assert.AreEqual(true, initialized);
            Assert.IsTrue(_device.Node.Files.DirectoryExists("PHOTOS"));

            var first = new ImageData { ImageName = "Garden", RawData = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray() };
            var second = new ImageData { ImageName = "Kitchen", RawData = Enumerable.Range(0, 500).Select(i => (byte)(i * 3)).ToArray() };
            Assert.IsTrue(handler.AddPictures(new List<ImageData> { first, second }).Result);
            Assert.AreEqual("1.jpg", first.InternalFileName);
            Assert.AreEqual("2.jpg", second.InternalFileName);

            var read = ReadBack();
            CollectionAssert.AreEqual(new[] { "Garden", "Kitchen" }, read.Select(i => i.ImageName));
            CollectionAssert.AreEqual(first.RawData, read[0].RawData);
            CollectionAssert.AreEqual(second.RawData, read[1].RawData);
        }

        [Test]
        public void DeletedImageLeavesDeviceAndListAndItsNameIsReused()
        {
            var handler = NewHandler();
            handler.Init().Wait();
            handler.AddPictures(new List<ImageData>
            {
                new ImageData { ImageName = "A", RawData = new byte[20] },
                new ImageData { ImageName = "B", RawData = new byte[30] }
            }).Wait();

            Assert.IsTrue(handler.DeleteFileWithRefresh("1.jpg").Result);
            Assert.IsNull(_device.Node.Files.GetFile("PHOTOS/1.jpg"));
            CollectionAssert.AreEqual(new[] { "B" }, ReadBack().Select(i => i.ImageName));

            var again = new ImageData { ImageName = "C", RawData = new byte[40] };
            handler.AddPictures(new List<ImageData> { again }).Wait();
            Assert.AreEqual("1.jpg", again.InternalFileName);

            Assert.IsTrue(handler.DeleteAll().Result);
            Assert.AreEqual(0, ReadBack().Count);
            Assert.IsNull(_device.Node.Files.GetFile("PHOTOS/2.jpg"));
        }

        [Test]
        public void AlbumListWithWrongChecksumCountsAsEmpty()
        {
            var data = PhotoDownloadHandler.DoSerializePhotoalbumInfoData(new List<Photo> { new Photo { fileName = "1.jpg", displayText = "A" } });
            data[0] ^= 0xFF;
            _device.Node.Files.AddFile("PHOTOS/" + PhotoDownloadHandler.PhotoAlbumInfoFileName, data);
            _device.Node.Files.AddFile("PHOTOS/1.jpg", new byte[50]);

            Assert.AreEqual(0, ReadBack().Count);
        }
    }
}
