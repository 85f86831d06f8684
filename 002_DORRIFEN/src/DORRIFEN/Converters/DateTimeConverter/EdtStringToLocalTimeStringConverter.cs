/*
 * Turns a date string that may carry a UTC, EST or EDT marker into a local-time string for
 * display. The marker selects the source time zone. The marker, weekday names and dots are then
 * removed, and the rest is parsed as en-US. The parsed time is converted from that zone to the
 * machine's local zone and formatted as en-US. Input that is not a string gives a default DateTime
 * formatted the same way, and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Converters.DateTimeConverter
{
    public class EdtStringToLocalTimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string dateString)
            {
                DateTime parsedResult;

                //extracting time zone
                var timeZoneSourceString = "UTC";
                // The checks run in order and fall back to UTC, so a string with no marker is
                // treated as UTC. EST and EDT both map to the same Windows zone id, so the date
                // itself decides which offset applies.
                if (dateString.Contains("UTC"))
                {
                    timeZoneSourceString = "UTC";
                }
                else if (dateString.Contains("EST"))
                {
                    timeZoneSourceString = "Eastern Standard Time";
                }
                else if (dateString.Contains("EDT"))
                {
                    timeZoneSourceString = "Eastern Standard Time";
                }

                // normalizing date, based on following formats:
                // 1. {1}ld.{1}Shotaverage_{1}d.{1}_{1}NA44400000.{1}m_{1}t.{1}_{1}Mon Apr 25 17:21:39 UTC 2022
                // 2. {1}ld.{1}Shotaverage_{1}d.{1}_{1}NA40100000.{1}m_{1}t.{1}_{1}Sun Apr 10 20:18:48 2022
                dateString = dateString
                    .Replace(" UTC", "")
                    .Replace("Mon ", "")
                    .Replace("Tue ", "")
                    .Replace("Wed ", "")
                    .Replace("Thu ", "")
                    .Replace("Fri ", "")
                    .Replace("Sun ", "")
                    .Replace("Sat ", "")
                    .Replace("EST ", "")
                    .Replace("EDT ", "")
                    .Replace(".","");

                // After stripping, "Mon Apr 25 17:21:39 UTC 2022" becomes "Apr 25 17:21:39 2022";
                // every dot in the string is removed as well.
                try {
                    parsedResult = CloudClientTools.TextToDateTime(dateString, new CultureInfo("en-US"));
                }
                catch (Exception e)
                {
                    EconLogger.Log.Error(e);
                    // When the library parse throws, the error is logged and DateTime.Parse is
                    // tried with the current culture; if that fails too, the exception leaves the
                    // converter.
                    parsedResult = DateTime.Parse(dateString);
                }

                // The parsed value is read as clock time in the source zone; for example, 17:21:39
                // from a UTC string becomes 19:21:39 on a machine at UTC+2.
                var convertedTime = TimeZoneInfo.ConvertTime(parsedResult, // the source
                    TimeZoneInfo.FindSystemTimeZoneById(timeZoneSourceString), // source timezone
                    TimeZoneInfo.Local); // destination timezone

                return convertedTime.ToString(new CultureInfo("en-US"));
            }

            return new DateTime().ToString(new CultureInfo("en-US"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
