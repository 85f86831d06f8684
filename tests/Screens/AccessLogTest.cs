/*
 * Writes ChangeLog and AccessLog messages with ProtoBuf.Serializer and checks how the access-log
 * code decodes them. A session's change log is read back from its cached .CLD file, an access-log
 * timestamp is turned into a DateTime, and a string parameter's value is shown as text.
 */
using System;
using System.IO;
using System.Linq;
using DORRIFEN.Models.AccessLog;
using DORRIFEN.ViewModels.AccessLog;
using jalvetia.ex1.logicalMaster.accessAndChangeLog;
using NUnit.Framework;
using ProtoBuf;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The access and change log as the chair stores it, decoded the way the access-log screen
    /// shows it.
    /// </summary>
    [TestFixture]
    public class AccessLogTest
    {
        /// <summary>
        /// Builds a Timestamp from separate parts; the year is stored as given, for example 24
        /// rather than 2024.
        /// </summary>
        private static Timestamp At(uint year, uint month, uint day, uint hours, uint minutes, uint seconds)
        {
            return new Timestamp
            {
                date = new Date { year = year, month = month, day = day },
                time = new Time { hours = hours, minutes = minutes, seconds = seconds }
            };
        }

        [Test]
        public void ChangeLogOfASessionIsDecodedFromItsCachedFile()
        {
            var handler = new AccessAndChangeLogHandler();
            Directory.CreateDirectory(handler.ChangeLogCachePath);
            var file = Path.Combine(handler.ChangeLogCachePath, AccessAndChangeLogHandler.CreateChangeLogFilename(0x2AF));
            // Session 0x2AF becomes its hexadecimal digits in upper case with the .CLD extension.
            Assert.AreEqual("2AF.CLD", Path.GetFileName(file));
            var log = new ChangeLog();
            log.logEntry.Add(new ChangeLogEntry { guid = 0x80CD0010, previousValue = 3, appliedValue = 9 });
            log.logEntry.Add(new ChangeLogEntry { guid = 0x80CD0020, previousValue = 1, appliedValue = 0 });
            using (var stream = File.Create(file))
            {
                Serializer.Serialize(stream, log);
            }

            try
            {
                // The file is written into ChangeLogCachePath before this call so the handler can
                // read it from there; .Result waits for the task to end.
                var entries = handler.GetChangeLogForSession(0x2AF).Result;

                CollectionAssert.AreEqual(new[] { 0x80CD0010u, 0x80CD0020u }, entries.Select(e => e.guid));
                CollectionAssert.AreEqual(new[] { 9u, 0u }, entries.Select(e => e.appliedValue));
                Assert.AreEqual(1u, entries[1].previousValue);
            }
            finally
            {
                // The file is removed even when an assertion fails, so no stale log is left for
                // later runs.
                File.Delete(file);
            }
        }

        [Test]
        public void AccessLogEntryTimestampCountsYearsFrom2000()
        {
            var log = new AccessLog();
            // 29 February 23:59:58 needs a leap year, and 24 + 2000 = 2024 is one, so the expected
            // DateTime holds only if the converter adds 2000.
            log.logEntry.Add(new AccessLogEntry { sessionId = 5, userId = 42, timestamp = At(24, 2, 29, 23, 59, 58) });
            var stream = new MemoryStream();
            Serializer.Serialize(stream, log);

            // The round trip through a MemoryStream checks the timestamp after serialization, not
            // just the object built in memory.
            var entry = Serializer.Deserialize<AccessLog>(new MemoryStream(stream.ToArray())).logEntry.Single();

            Assert.AreEqual(new DateTime(2024, 2, 29, 23, 59, 58), AccessLogData.TimestampConverter(entry.timestamp));
        }

        [Test]
        public void AStringParameterShowsItsTextValue()
        {
            // Only DataType is set; the text passed next is what the view model should show for a
            // String parameter.
            var param = new Jalvetia.Econ.Core.DataModel.StringParameter { DataType = Jalvetia.Econ.Core.DataModel.ParameterDataType.String };

            Assert.AreEqual("abc", AccessAndChangeLogViewModel.GetParameterValue(param, "abc"));
        }
    }
}
