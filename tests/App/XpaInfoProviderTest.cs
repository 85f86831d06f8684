/*
 * Checks the recent-file list kept by XpaInfoProvider. SetUp points the static RecentFileListPath
 * at a file in a new random temp folder. TearDown deletes that folder and restores the saved path,
 * so the real list is never read or changed.
 */
using System.IO;
using System.Linq;
using DORRIFEN.Logic;
using NUnit.Framework;

namespace DORRIFEN.Tests.App
{
    [TestFixture]
    public class XpaInfoProviderTest
    {
        private string _savedPath;

        [SetUp]
        public void SetUp()
        {
            _savedPath = XpaInfoProvider.RecentFileListPath;
            XpaInfoProvider.RecentFileListPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "RecentFiles.txt");
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(Path.GetDirectoryName(XpaInfoProvider.RecentFileListPath), true);
            XpaInfoProvider.RecentFileListPath = _savedPath;
        }

        [Test]
        public void RecentFilesAreKeptNewestFirstUpToTenAcrossStarts()
        {
            var provider = new XpaInfoProvider();
            for (int i = 0; i < 12; i++)
            {
                // After twelve writes only the ten newest remain, seat11 down to seat2; seat0 and
                // seat1 fall off the end.
                provider.WriteToRecentFileList("seat" + i + ".xpa");
            }

            // Writing seat5 again moves it to the front with no duplicate, and removing seat11
            // leaves nine entries.
            provider.WriteToRecentFileList("seat5.xpa");
            provider.RemoveRecentFile("seat11.xpa");

            // A new provider reads the list back from the file, so the order checked is the stored
            // one.
            var read = new XpaInfoProvider().ReadRecentFileList();
            CollectionAssert.AreEqual(new[] { "seat5.xpa", "seat10.xpa", "seat9.xpa", "seat8.xpa", "seat7.xpa", "seat6.xpa", "seat4.xpa", "seat3.xpa", "seat2.xpa" }, read);
        }
    }
}
