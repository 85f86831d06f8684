/*
 * Turns a date text with an optional weekday and time-zone abbreviation into a local DateTime. A
 * zone abbreviation in the text picks a Windows time zone. The weekday and zone words are then
 * stripped, and the rest is parsed in the form MMM dd HH:mm:ss yyyy before being converted to
 * local time.
 */
using System;
using System.Globalization;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace Jalvetia.Econ.Core.Utilities
{
    public static class CloudClientTools
    {
        public static DateTime TextToDateTime(string dateText, CultureInfo parseCultureInfo)
        {
            // Empty or null text yields the current local time instead of an error.
            if (string.IsNullOrEmpty(dateText))
            {
                return DateTime.Now;
            }

            // An empty zone id means no conversion. GMT and UTC both use the UTC zone, and EST and
            // EDT both use the Windows Eastern zone, which applies daylight saving according to
            // the date.
            string timeZoneId = string.Empty;
            if (dateText.Contains("UTC"))
            {
                timeZoneId = "UTC";
            }
            else if (dateText.Contains("EST"))
            {
                timeZoneId = "Eastern Standard Time";
            }
            else if (dateText.Contains("EDT"))
            {
                timeZoneId = "Eastern Standard Time";
            }
            else if (dateText.Contains("GMT"))
            {
                timeZoneId = "UTC";
            }

            string cleanedText = dateText.Replace(" UTC", "")
                .Replace("Mon ", "").Replace("Tue ", "").Replace("Wed ", "").Replace("Thu ", "")
                .Replace("Fri ", "").Replace("Sun ", "").Replace("Sat ", "")
                .Replace("EST ", "").Replace("EDT ", "").Replace("IST ", "").Replace("GMT ", "").Replace("BST ", "");

            try
            {
                DateTime result;
                // The exact format with the given culture is tried first, then a free parse with
                // the current culture. The final ParseExact runs only when both fail, and it
                // throws the FormatException that is logged and rethrown below.
                if (!DateTime.TryParseExact(cleanedText, "MMM dd HH:mm:ss yyyy", parseCultureInfo, DateTimeStyles.None, out result)
                    && !DateTime.TryParse(cleanedText, out result))
                {
                    result = DateTime.ParseExact(cleanedText, "MMM dd HH:mm:ss yyyy", parseCultureInfo);
                }

                if (!string.IsNullOrEmpty(timeZoneId))
                {
                    // The parsed value is read as a time in the found zone and moved into the
                    // local zone.
                    result = TimeZoneInfo.ConvertTime(result, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId), TimeZoneInfo.Local);
                }

                return result;
            }
            catch (FormatException ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
        }
    }
}
