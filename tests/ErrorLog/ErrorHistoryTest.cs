/*
 * Serializes records with protobuf, concatenates them into error files and either writes them to a
 * temp folder or parses the bytes directly. ErrorHistoryHandler lists the ten slot names and sorts
 * the files that were loaded. X1ErrorMessageHandler parses records and raises OnReadError when a
 * header does not match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.ExceptionHandler;
using NUnit.Framework;
using ProtoBuf;
using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;

namespace DORRIFEN.Tests.ErrorLog
{
    /// <summary>
    /// The error history as the device keeps it: up to ten files SYSEXC01.XL..SYSEXC10.XL used as
    /// a ring, each a run of records (4-byte header 0xEC, version, size, then a protobuf Exception).
    /// </summary>
    [TestFixture]
    public class ErrorHistoryTest
    {
        /// <summary>
        /// Magic stored inside each serialized Exception, separate from the header byte 0xEC.
        /// </summary>
        private const uint RecordMagic = 0x74657673;

        private static byte[] Record(uint id, uint line, byte fileMagic = 0xEC)
        {
            var payload = new MemoryStream();
            Serializer.Serialize(payload, new Exception { magicNumber = RecordMagic, id = id, lineNumber = line, additionalInfo = "info " + id });
            byte[] body = payload.ToArray();
            // Header: file magic, version 1, then the body size low byte first; a 300-byte body
            // gives 0x2C, 0x01.
            var header = new byte[] { fileMagic, 1, (byte)body.Length, (byte)(body.Length >> 8) };
            return header.Concat(body).ToArray();
        }

        /// <summary>
        /// Records are joined with no separator, so the reader has to use each header's size to
        /// find the next one.
        /// </summary>
        private static byte[] File(params byte[][] records) => records.SelectMany(r => r).ToArray();

        [Test]
        public void ErrorFilesOfTheDeviceAreReadNewestFirst()
        {
            // Slots 10, 01 and 02 are written (in that order, the ring wrapped after 10).
            string folder = Path.Combine(Path.GetTempPath(), "ehist" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = folder + "/";
            System.IO.File.WriteAllBytes(path + "SYSEXC10.XL", File(Record(100, 1), Record(101, 2)));
            System.IO.File.WriteAllBytes(path + "SYSEXC01.XL", File(Record(1, 3)));
            System.IO.File.WriteAllBytes(path + "SYSEXC02.XL", File(Record(2, 4), Record(3, 5)));

            var handler = new ErrorHistoryHandler();
            // The preload list names all ten slots; only the three that exist on disk are read.
            var loaded = handler.GenerateErrorHandlerPreloadList(path + "SYSEXC*.XL")
                .Where(entry => System.IO.File.Exists(entry.Filename))
                .Select(entry => new FilePreloadContent { Id = entry.Id, Filename = entry.Filename, Content = System.IO.File.ReadAllBytes(entry.Filename) })
                .ToList();
            // Expected order 3, 2, 1, 101, 100: slot 02 before 01 before 10 (newest first around
            // the wrapped ring), and within each file the last record first.
            var sorted = handler.Sort(loaded, path);
            var errors = new X1ErrorMessageHandler().ReadExceptionsFromFilePreloadContent(sorted);

            Assert.AreEqual(new uint[] { 3, 2, 1, 101, 100 }, errors.Select(e => e.ID).ToArray());
            Assert.AreEqual("info 3", errors[0].AdditionalInfo);
            Assert.AreEqual(5u, errors[0].LineNumber);
            Directory.Delete(folder, true);
        }

        [Test]
        public void ACorruptRecordStopsTheFileAndIsReported()
        {
            var reported = new List<int>();
            var reader = new X1ErrorMessageHandler();
            reader.OnReadError += (code, name) => reported.Add(code);

            // The second record's header byte is 0 instead of 0xEC; reading stops there, so the
            // valid record 9 after it is also dropped.
            var errors = reader.GetExceptionData(File(Record(7, 1), Record(8, 2, fileMagic: 0x00), Record(9, 3)), "SYSEXC01.XL");

            Assert.AreEqual(new uint[] { 7 }, errors.Select(e => e.ID).ToArray());
            Assert.AreEqual(new[] { X1ErrorMessageHandler.ERROR_FILEMAGIC }, reported.ToArray());
        }

        [Test]
        public void TheWildcardIsRemovedWhateverItsCase()
        {
            // The pattern is given in mixed case; the expected names are upper case with two-digit
            // slots 01 to 10.
            var names = new ErrorHistoryHandler().GenerateErrorHandlerPreloadList("/mnt/User/SysExc*.xl")
                .Select(entry => entry.Filename);

            CollectionAssert.AreEquivalent(Enumerable.Range(1, 10).Select(i => $"/mnt/User/SYSEXC{i:00}.XL"), names);
        }
    }
}
