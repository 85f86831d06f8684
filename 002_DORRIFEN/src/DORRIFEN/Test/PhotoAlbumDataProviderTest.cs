/*
 * Exercises writing and reading XPH photo-album files. One test creates a file from an empty
 * header through XpaProvider. Another builds XphContents whose header data is the bytes of
 * PICTURES.XPB and whose album holds 1.jpg and 2.jpg, then saves it with PhotoAlbumDataProvider.
 * The third saves that file, loads it and writes every stored photo back out as a separate file.
 * All three use test.xph in the result folder from TestBase.
 */
namespace DORRIFEN.Test
{
    using System.Collections.Generic;
    using System.IO;
    using global::Core.Logic.XPAHandler.Data;
    using global::Core.Logic.XPAHandler.Logic;
    using global::Core.Logic.XpaHandler;
    using DORRIFEN.Logic;
    using NUnit.Framework;

    /// <summary>
    /// Test for PhotoAlbumData
    /// </summary>
    [TestFixture]
    public class PhotoAlbumDataProviderTest : TestBase
    {
        /// <summary>
        /// XPH header data create test
        /// </summary>
        [Test]
        public void CreateXpaHeaderDataTest()
        {
            var xpaProvider = new XpaProvider();
            var xpaHeaderBlock = new XphHeaderDataBlock();
            xpaProvider.XphHeaderDataBlock = xpaHeaderBlock;
            
            var testXphFilePath = Path.Combine(GetTestResultPath(), "test.xph");
            // The header block is left at its defaults; only the file's existence is checked.
            xpaProvider.XphFileCreate(testXphFilePath);

            Assert.IsTrue(File.Exists(testXphFilePath));
        }

        /// <summary>
        /// Save XPH File Test
        /// </summary>
        [Test]
        public void SaveXphFileTest()
        {
            var xphFilePath = Path.Combine(GetTestResultPath(), "test.xph");
            // This first block only supplies the name used to read PICTURES.XPB; it is never added
            // to the album list.
            SpecificDataBlock dataBlock = new SpecificDataBlock
            {
                SpecificName = "PICTURES.XPB"
            };
            
            var provider = new PhotoAlbumDataProvider();
            var xphHeaderBlock = new XphHeaderDataBlock();

            xphHeaderBlock.Data = File.ReadAllBytes(Path.Combine(GetTestPath(), dataBlock.SpecificName));
            XphContents contents = new XphContents
            {
                XphHeaderDataBlock = xphHeaderBlock,
                PhotoAlbumData = new List<SpecificDataBlock>()
            };

            dataBlock = new SpecificDataBlock
            {
                SpecificName = "1.jpg",
            };
            dataBlock.Data = File.ReadAllBytes(Path.Combine(GetTestPath(), dataBlock.SpecificName));

            contents.PhotoAlbumData.Add(dataBlock);

            dataBlock = new SpecificDataBlock
            {
                SpecificName = "2.jpg",
            };
            dataBlock.Data = File.ReadAllBytes(Path.Combine(GetTestPath(), dataBlock.SpecificName));

            contents.PhotoAlbumData.Add(dataBlock);

            provider.SaveXphFile(contents, xphFilePath);

            // When GetTestResultPath returns a rooted path, Path.Combine returns xphFilePath
            // unchanged, so this checks the file just saved.
            Assert.IsTrue(File.Exists(Path.Combine(GetTestResultPath(), xphFilePath)));
        }

        /// <summary>
        /// Read XPH File Test
        /// </summary>
        [Test]
        public void ReadXphFileTest()
        {
            // Needs test.xph written by SaveXphFileTest; it is written here first so there is a
            // photo entry to read whatever order the tests run in.
            SaveXphFileTest();
            var xphFilePath = Path.Combine(GetTestResultPath(), "test.xph");
            PhotoAlbumDataProvider provider = new PhotoAlbumDataProvider();
            provider.LoadXphFile(xphFilePath);
            var photoDatas = provider.GetPhotoInfoData;

            // The album entry was saved as "1.jpg", so this requires the loaded name to come back
            // upper-cased.
            Assert.AreEqual("1.JPG", photoDatas[0].fileName);
            var photoFileDatas = provider.GetFileDatas;

            foreach (var photoFileData in photoFileDatas)
            {
                // Each photo's raw bytes are written to the result folder under the file name
                // stored in the album.
                ImageConverter.WriteToFile(photoFileData.RawData, Path.Combine(GetTestResultPath(), photoFileData.Filename));
            }
        }
    }
}
