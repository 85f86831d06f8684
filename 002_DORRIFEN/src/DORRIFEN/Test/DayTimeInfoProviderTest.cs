/*
 * Checks the date helpers of DayTimeInfoProvider against hand-computed values: a day count
 * measured from 1 January 1984 and a leap-year test.
 */
namespace DORRIFEN.Test
{
    using System;
    using DORRIFEN.Logic;
    using NUnit.Framework;

    /// <summary>
    /// Test class of Day Time Info provider
    /// </summary>
    [TestFixture]
    public class DayTimeInfoProviderTest
    {
        /// <summary>
        /// Test for numbering days
        /// </summary>
        [Test]
        public void NoOfDaysTest()
        {
            // The count starts at 1 January 1984, so that date itself is day 0.
            int days = DayTimeInfoProvider.NoOfDays(new DateTime(1984, 1, 1));

            Assert.AreEqual(0, days);

            days = DayTimeInfoProvider.NoOfDays(new DateTime(1985, 1, 1));

            // 1984 is a leap year, so one full year later is day 366.
            Assert.AreEqual(366, days);

            days = DayTimeInfoProvider.NoOfDays(new DateTime(1988, 3, 1));

            // 366 + 3×365 = 1461 days to 1 January 1988, plus 31 for January and 29 for leap
            // February, gives 1521.
            Assert.AreEqual(1521, days);

            days = DayTimeInfoProvider.NoOfDays(new DateTime(2016, 2, 11));

            // 32 years containing 8 leap years give 11688 days, plus 41 days into 2016, gives
            // 11729.
            Assert.AreEqual(11729, days);
        }

        /// <summary>
        /// Test leap year calculation
        /// </summary>
        [Test]
        public void IsLeapYearTest()
        {
            Assert.IsTrue(DayTimeInfoProvider.LeapYear(1988));
            Assert.IsFalse(DayTimeInfoProvider.LeapYear(2013));
            Assert.IsFalse(DayTimeInfoProvider.LeapYear(2014));
            Assert.IsTrue(DayTimeInfoProvider.LeapYear(2016));
        }

        /// <summary>
        /// Test GetTimeTotalMilliSeconds
        /// </summary>
        [Test]
        public void GetTimeTotalMilliSecondsTest()
        {
            DayTimeInfoProvider.GetTimeTotalMilliSeconds(new TimeSpan(23, 0, 0));
        }
    }
}
