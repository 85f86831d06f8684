/*
 * Holds the values of a clock-setting dialog: hour and minute as text, a date, the selected
 * position in a time-period list, and a PC time string. Each of these raises PropertyChanged on
 * every assignment, even one with an unchanged value. TextContext, Is24hFormat and
 * ClockSettingCommandParameter are plain properties that notify no one, so bindings do not see
 * later changes to them.
 */
using System;
using System.Collections.Generic;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.Dialogs.Input;

namespace DORRIFEN.Data
{
    public class ClockSettingDataContext : BaseViewModel
    {
        private List<string> _TimePeriodItems;
        private string _HourSetting;
        private string _MinuteSetting;
        private int _TimePeriodIndex;
        private DateTime _DateSetting;
        private string _PCTime;

        public ClockSettingTextContext TextContext { get; set; }

        public List<string> TimePeriodItems
        {
            get { return _TimePeriodItems; }
            set
            {
                _TimePeriodItems = value;
                OnPropertyChanged("TimePeriodItems");
            }
        }

        public string PCTime
        {
            get { return _PCTime; }
            set
            {
                _PCTime = value;
                OnPropertyChanged("PCTime");
            }
        }

        public string HourSetting
        {
            get { return _HourSetting; }
            set
            {
                // The hour is kept as text rather than a number, so any parsing or range check
                // happens outside this class; MinuteSetting works the same way.
                _HourSetting = value;
                OnPropertyChanged("HourSetting");
            }
        }

        public string MinuteSetting
        {
            get { return _MinuteSetting; }
            set
            {
                _MinuteSetting = value;
                OnPropertyChanged("MinuteSetting");
            }
        }

        public DateTime DateSetting
        {
            get { return _DateSetting; }
            set
            {
                _DateSetting = value;
                OnPropertyChanged("DateSetting");
            }
        }

        public int TimePeriodIndex
        {
            get { return _TimePeriodIndex; }
            set
            {
                // The index is stored as given, with no bounds check against TimePeriodItems.
                _TimePeriodIndex = value;
                OnPropertyChanged("TimePeriodIndex");
            }
        }

        public bool Is24hFormat { get; set; }

        public ClockSettingCommandParam ClockSettingCommandParameter { get; set; }
    }
}
