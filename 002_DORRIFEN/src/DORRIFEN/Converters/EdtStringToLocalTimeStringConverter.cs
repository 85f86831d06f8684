/*
 * Converts a timestamp string that carries a weekday and a zone abbreviation into local time,
 * formatted with en-US rules. The zone is picked from the abbreviation, and the weekday, zone
 * tokens and periods are stripped. The rest is parsed first with an exact en-US pattern and then
 * with a general parse. The result is then shifted from the picked zone to the machine's local
 * zone.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORRIFEN.Converters
{
    public class EdtStringToLocalTimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;

            if (stringValue != null)
            {
                // A string that names none of the checked abbreviations is treated as UTC.
                var sysTimeZone = "UTC";

                // handling timezone
                if (stringValue.Contains("UTC"))
                {
                    sysTimeZone = "UTC";
                }
                else if (stringValue.Contains("EST"))
                {
                    // EST and EDT both use the Windows Eastern zone, whose rules apply daylight
                    // saving by date.
                    sysTimeZone = "Eastern Standard Time";
                }
                else if (stringValue.Contains("EDT"))
                {
                    sysTimeZone = "Eastern Standard Time";
                }

                // remove time zone text sections so that DateTime.Parse() can handle the stuff
                stringValue = stringValue.Replace(" UTC", "")
                    .Replace("Mon ", "")
                    .Replace("Tue ", "")
                    .Replace("Wed ", "")
                    .Replace("Thu ", "")
                    .Replace("Fri ", "")
                    .Replace("Sun ", "")
                    .Replace("Sat ", "")
                    .Replace("EST ", "")
                    .Replace("EDT ", "")
                    .Replace(".", "");

                DateTime sysDateTime;

                try
                {
                    sysDateTime = DateTime.ParseExact(stringValue, "MMM dd HH:mm:ss yyyy",
                        new CultureInfo("en-US"));
                }
                catch (Exception)
                {
                    // The fallback parses with the current culture; if it also fails, its
                    // exception propagates out of Convert.
                    sysDateTime = DateTime.Parse(stringValue);
                }

                // The parsed value is read as a wall-clock time in the picked zone and shifted to
                // the machine's local zone.
                var dateTime = TimeZoneInfo.ConvertTime(sysDateTime, TimeZoneInfo.FindSystemTimeZoneById(sysTimeZone),
                    TimeZoneInfo.Local);

                return dateTime.ToString(new CultureInfo("en-US"));
            }

            // A null or non-string value shows the default DateTime, formatted the same way.
            return new DateTime().ToString(new CultureInfo("en-US"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
