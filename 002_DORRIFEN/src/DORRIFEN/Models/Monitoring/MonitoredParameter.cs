/*
 * Holds one monitored value and converts each raw string assigned to Value into display text
 * before raising the change notification. When HourMeterValue is true the raw value is read as a
 * count of seconds and shown as hh:mm:ss. Otherwise, if an enum list was supplied, the raw value
 * is used as an index into that list.
 */
using Jalvetia.Econ.Core.DataModel;
using Prism.Mvvm;
using System;

namespace DORRIFEN.Models.Monitoring
{
    public class MonitoredParameter: BindableBase
    {
        public string Name { get; set; }
        public bool Availability { get; set; }
        public Float32Kind Scale { get; set; }
        public uint Guid { get; set; }
        public uint DeviceID { get; set; }
        public string[] EnumList { set { _EnumList = value; } }
        public bool HourMeterValue { get; set; }

        private string[] _EnumList;
        private string _value = "";

        public string Value 
        {
            get { return _value; }
            // DisplayValue runs before SetProperty, so _value stores the converted text. Assigning
            // the value read back from Value converts that text a second time.
            set { SetProperty(ref _value, DisplayValue(value)); } 
        }
  
        private string DisplayValue(string value)
        {
            string txt = value;

            if (HourMeterValue == true)
            {
                int secs = 0;

                try
                {
                    // Text that does not parse as an int leaves secs at 0, so it shows as
                    // "00:00:00".
                    secs = Convert.ToInt32(value);
                }
                catch
                {

                }

                // Example: 3725 gives hours 1 and leaves 125, then minutes 2 and seconds 5, shown
                // as "01:02:05".
                decimal hours = System.Math.Truncate((decimal)(secs / 3600));
                secs -= (int)hours * 3600;

                decimal minutes = System.Math.Truncate((decimal)(secs / 60));
                int seconds = secs - (int)minutes * 60;

                txt = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
            }
            else
                if (_EnumList != null && _EnumList.Length > 0)
                {
                int index = GetIndex(value);

                // An index outside the list keeps the raw text. Unparsable text becomes index 0
                // and so shows the first entry.
                if (index >= 0 && index < _EnumList.Length)
                {
                    txt = _EnumList[index];
                }
            }
            return txt;
        }

        private int GetIndex(string aText)
        {
            try
            {
                // Negative numbers, values above 65535 and non-numeric text all throw here and
                // fall back to 0.
                return Convert.ToUInt16(aText);
            }
            catch
            {
                return 0;
            }

        }
    }
}
