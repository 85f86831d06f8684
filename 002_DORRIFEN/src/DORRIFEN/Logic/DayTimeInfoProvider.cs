using System;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Converts between DateTime and the controller's clock format: days since 1.1.1984 and
    /// milliseconds since midnight.
    /// </summary>
    public static class DayTimeInfoProvider
    {
        private static readonly DateTime ClockEpoch = new DateTime(1984, 1, 1);

        public static int NoOfDays(DateTime date)
        {
            return (int)(date.Date - ClockEpoch).TotalDays;
        }

        public static DateTime NoOfDaysToDayTime(int noOfDays)
        {
            return ClockEpoch.AddDays(noOfDays);
        }

        public static bool LeapYear(int year)
        {
            return DateTime.IsLeapYear(year);
        }

        public static int GetTimeTotalMilliSeconds(TimeSpan timeOfDay)
        {
            return (int)timeOfDay.TotalMilliseconds;
        }
    }
}
