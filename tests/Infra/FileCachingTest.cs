/*
 * Saves an 8-byte stream as a cached file under a unique name, then tries to load it with two
 * other streams. One matches the file's first four bytes and gets the full cached content; the
 * other differs only in its fourth byte and gets null.
 */
using System;
using System.IO;
using Jalvetia.Econ.Core.Utilities;
using NUnit.Framework;

namespace DORRIFEN.Tests.Infra
{
    [TestFixture]
    public class FileCachingTest
    {
        [Test]
        public void CachedFileIsServedOnlyWhileItsHeaderIsUnchanged()
        {
            string fileName = "/test/" + Guid.NewGuid().ToString("N") + ".bin";
            byte[] content = { 1, 2, 3, 4, 5, 6, 7, 8 };
            new MemoryStream(content).SaveMetaFileToFs(fileName);

            MemoryStream hit = new MemoryStream(new byte[] { 1, 2, 3, 4 }).TryLoadFsMetaFile(fileName);
            MemoryStream miss = new MemoryStream(new byte[] { 1, 2, 3, 9 }).TryLoadFsMetaFile(fileName);

            Assert.AreEqual(content, hit.ToArray());
            Assert.IsNull(miss);
        }
    }
}
