/*
 * A control that shows one labelled monitor value and formats its text when Value is set.
 * Hour-meter values are seconds shown as hh:mm:ss. Once EnumList is set, a value is a numeric
 * index into that list. Any other value is shown as given. Guid also sets automation IDs on the
 * label and the value text.
 */
using System;
using System.Globalization;
using System.Windows;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls
{
    public partial class MonitorValueControl
    {
        public MonitorValueControl()
        {
            InitializeComponent();
        }

        private string[] _EnumList;
        public string[] EnumList { set { _EnumList = value; } }

        public Float32Kind Scale { get; set; }

        public string DeviceItem { get; set; }

        public string Description
        {
            get { return tbDefinition.Text; }
            set { tbDefinition.Text = value; }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set { _value = value; DisplayValue(value); }
        }

        private uint _guid;
        public uint Guid
        {
            get { return _guid; }
            set
            {
                _guid = value;
                // The IDs become "<guid>_Name" and "<guid>_Value", so both elements of one control
                // can be found under the same number.
                tbDefinition.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, _guid.ToString(CultureInfo.InvariantCulture) + "_Name");
                valuePanel.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, _guid.ToString(CultureInfo.InvariantCulture) + "_Value");
            }
        }

        public bool IsHourMeterValue { get; set; }

        public uint DeviceID { get; set; }

        private void DisplayValue(string value)
        {
            if (IsHourMeterValue)
            {
                int val = 0;
                // Text that cannot be converted is treated as 0 and shows as "00:00:00".
                try
                {
                    val = Convert.ToInt32(value);
                }
                catch
                {}
                // Example: 3725 gives hours 1, leaving 125, then minutes 2 and secs 5, shown as
                // "01:02:05". From 100 hours on, the hours field grows past two digits.
                decimal hours = Math.Truncate(val/3600M);
                val = (int)(val - hours*3600);
                decimal minutes = Math.Truncate(val/60M);
                int secs = (int) (val - minutes*60);
                valuePanel.Text = $"{hours:00}:{minutes:00}:{secs:00}";
                return;
            }

            // Once EnumList is set, the value is treated as an index into it. Without an
            // EnumList the value is shown as is.
            if (_EnumList != null && _EnumList.Length != 0)
            {
                int index = GetIndex(value);
                // An index beyond the list leaves the previous text in place rather than showing
                // the raw value.
                if ((index >= 0) && (index < _EnumList.Length))
                {
                    valuePanel.Text = _EnumList[index];  
                }
                return;
            }

            valuePanel.Text = value;
        }

        /// <summary>
        /// Parses with the invariant culture and falls back to 0 on failure. With TwoDigit,
        /// "3.14159" gives "3.14". Scale values not listed return the input text unchanged.
        /// </summary>
        private string DoScale(string aValue)
        {
            double result = 0;
            try
            {
                result = Convert.ToDouble(aValue, CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            switch (Scale)
            {
                case Float32Kind.SingleDigit:
                    return $"{result:0.0}";

                case Float32Kind.TwoDigit:
                    return $"{result:0.00}";

                case Float32Kind.ThreeDigit:
                    return $"{result:0.000}";

                case Float32Kind.FourDigit:
                    return $"{result:0.0000}";
            }
            return aValue;
        }

        private int GetIndex(string aText)
        {
            try
            {
                // Text that is negative, above 65535 or not a number throws and maps to 0, so it
                // shows the first enum entry.
                return Convert.ToUInt16(aText);
            }
            catch
            {
                return 0;
            }
        }
    }
}
