/*
 * Round-trips Test.JPG through ImageConverter: loads it into an image source, writes its raw bytes
 * back out and checks that the output file exists.
 */
namespace DORRIFEN.Test
{
    using System.Diagnostics;
    using System.IO;
    using DORRIFEN.Logic;
    using NUnit.Framework;

    /// <summary>
    /// Test for ImageConverter class
    /// </summary>
    [TestFixture]
    public class ImageConverterTest
    {
        private static string GetTestEnvironmentPath()
        {
            // StackFrame(true) reads the source file path from debug symbols, so test images are
            // looked up beside this source file.
            return Path.GetDirectoryName(new StackFrame(true).GetFileName());
        }

        /// <summary>
        /// Test JPG to BitmapSource image converter
        /// </summary>
        [Test]
        public void GetImageSourceTest()
        {
            var jpgOutPath = Path.Combine(GetTestEnvironmentPath(), "Test_Result.JPG");

            ImageConverter.WriteToFile(ImageConverter.GetImageSource(Path.Combine(GetTestEnvironmentPath(), "Test.JPG")).RawData, jpgOutPath);
            Assert.IsTrue(File.Exists(jpgOutPath));
        }
    }
}
