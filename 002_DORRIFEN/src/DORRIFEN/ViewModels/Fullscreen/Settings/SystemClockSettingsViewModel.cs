/*
 * Lets the user read and set the device's clock. A one-second timer reads a day count and a time
 * in milliseconds through the Gobex handler and shows them as ChairTime; it runs from construction
 * until the Unloaded command disposes it. The user can write either the PC's current time or a
 * manually entered hour, minute and date. Both go through WriteSystemDateTime, which sends the day
 * count first and the time second. After any write, every later tick sets Modified again.
 */
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Timers;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Controls;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.Logic;
using DORRIFEN.Utilities;

namespace DORRIFEN.ViewModels.Fullscreen.Settings
{
    public class SystemClockSettingsViewModel : ChildFullscreenViewModel
    {
        /// <summary>
        /// Earliest date a manual write may use; earlier picks are raised to this date.
        /// </summary>
        private readonly DateTime _defaultDateSetting;

        private System.Timers.Timer _systemClockTimer;
        private DateTime _chairTime;
        private DateTime _dateSetting;
        private bool _hasBeenModified;
        private string _hourSetting;
        private bool _is24HFormat;
        private string _minuteSetting;
        private ValueModifiedState _modified;
        private int _timePeriodIndex;
        private ObservableCollection<string> _timePeriodItems;
        private DelegateCommand<object> _unloadedDelegateCommand;


        public SystemClockSettingsViewModel(ICompositeParent parent) : base(parent)
        {
            _defaultDateSetting = new DateTime(1984, 1, 1);

            string shortPattarn = WindowsLocaleHelper.GetWindowsUserShortTimePattern();
            // A capital H in the Windows short time pattern means a 24-hour clock: "HH:mm" gives
            // 24-hour mode, while "h:mm tt" gives 12-hour mode with an AM/PM selector.
            Is24HFormat = shortPattarn.Contains("H");

            DateSetting = DateTime.Now;
            MinuteSetting = DateTime.Now.ToString("mm");

            UnloadedDelegateCommand = new DelegateCommand<object>(StopAutomationTimer);
            // Order matters: index 0 is AM and index 1 is PM, matching TimePeriodIndex.
            TimePeriodItems = new ObservableCollection<string>{AppResources.Txt_AM, AppResources.Txt_PM};

            if (Is24HFormat)
            {
                HourSetting = DateTime.Now.ToString("HH");
            }
            else
            {
                HourSetting = DateTime.Now.ToString("hh");
                // In 12-hour mode, hours 0 to 11 select AM and hours 12 to 23 select PM.
                if (DateSetting.Hour < 12)
                {
                    TimePeriodIndex = 0;
                }
                else
                {
                    TimePeriodIndex = 1;
                }
            }

            TextContext = new ClockSettingTextContext
            {
                Txt_PCTime = AppResources.Txt_PCTime,
                Txt_SetActualTime = AppResources.Txt_SetActualTime,
                Txt_Time = AppResources.Txt_Time,
                Txt_Date = AppResources.Txt_Date,
                Txt_SetCurrentPCTime = AppResources.Txt_SetCurrentPCTime,
                Txt_ManTimSet = AppResources.Txt_ManTimSet,
                Txt_GetActualSystemTime = AppResources.Txt_GetActualSystemTime,
            };

            WriteDateTimeAutoCommand = new DelegateCommand(WriteDateTimeAuto, CanWriteDateTimeAuto);
            WriteDateTimeManualCommand = new DelegateCommand(WriteDateTimeManual, CanWriteDateTimeManual);

            // Elapsed is raised on a thread-pool thread, so reads and ChairTime updates run off
            // the UI thread. The first read comes one second after construction.
            _systemClockTimer = new Timer(1000);
            _systemClockTimer.Elapsed += OnSystemClockTimerEvent;
            _systemClockTimer.AutoReset = true;
            _systemClockTimer.Enabled = true;
        }

        /// <summary>
        /// Clearing the field after disposing makes a second call do nothing.
        /// </summary>
        public void StopAutomationTimer(object obj)
        {
            if (_systemClockTimer != null)
            {
                _systemClockTimer.Dispose();
                _systemClockTimer = null;
            }
        }

        public DelegateCommand WriteDateTimeAutoCommand { get; }

        public DelegateCommand WriteDateTimeManualCommand { get; }

        public ClockSettingTextContext TextContext { get; set; }

        public DelegateCommand<object> UnloadedDelegateCommand
        {
            get => _unloadedDelegateCommand;
            set => SetProperty(ref _unloadedDelegateCommand, value);
        }

        public bool Is24HFormat
        {
            get => _is24HFormat;
            set => SetProperty(ref _is24HFormat, value);
        }

        public ObservableCollection<string> TimePeriodItems
        {
            get => _timePeriodItems;
            set => SetProperty(ref _timePeriodItems, value);
        }

        public string HourSetting
        {
            get => _hourSetting;
            set => SetProperty(ref _hourSetting, value);
        }

        public string MinuteSetting
        {
            get => _minuteSetting;
            set => SetProperty(ref _minuteSetting, value);
        }

        public DateTime DateSetting
        {
            get => _dateSetting;
            set => SetProperty(ref _dateSetting, value);
        }

        public int TimePeriodIndex
        {
            get => _timePeriodIndex;
            set => SetProperty(ref _timePeriodIndex, value);
        }

        public DateTime ChairTime
        {
            get => _chairTime;
            set => SetProperty(ref _chairTime, value);
        }

        public ValueModifiedState Modified
        {
            get => _modified;
            // Unlike the other properties, this setter raises the change notification even when
            // the value is unchanged, so each tick after a write notifies again.
            set
            {
                _modified = value;
                OnPropertyChanged("Modified");
            }
        }

        private void OnSystemClockTimerEvent(object source, EventArgs e)
        {
            ReadSystemDateTime();
            // _hasBeenModified is set only by a write and is never cleared in this class.
            if (_hasBeenModified)
            {
                Modified = ValueModifiedState.Modified;
            }
        }

        private bool CanWriteDateTimeManual()
        {
            return true;
        }

        private bool CanWriteDateTimeAuto()
        {
            return true;
        }

        private void WriteDateTimeManual()
        {
            // Text that cannot be parsed gives hour 0 through TimeToIntConverter.
            int hour = TimeToIntConverter(HourSetting);

            if (!Is24HFormat)
            {
                // Converts 12-hour input to 24-hour: "07" with PM gives 19, "12" with PM stays 12,
                // and "12" with AM gives 0.
                if (TimePeriodIndex == 1 && hour != 12)
                {
                    hour = hour + 12;
                }

                if (TimePeriodIndex == 0 && hour == 12)
                {
                    hour = 0;
                }
            }

            int minute = TimeToIntConverter(MinuteSetting);
            var timeSpan = new TimeSpan(hour, minute, 0);

            // The clamp also updates the bound DateSetting, so the view shows the date that is
            // written.
            if (DateSetting < _defaultDateSetting)
            {
                DateSetting = _defaultDateSetting;
            }

            // The time of day goes as total milliseconds and the date as a day count, the two
            // values WriteSystemDateTime sends.
            ClockSettingData newClockSettingData = new ClockSettingData(
                DayTimeInfoProvider.GetTimeTotalMilliSeconds(timeSpan),
                DayTimeInfoProvider.NoOfDays(DateSetting));

            WriteSystemDateTime(newClockSettingData);
            _hasBeenModified = true;
        }

        private void WriteDateTimeAuto()
        {
            ClockSettingData newDateTimeSettingData = new ClockSettingData(
                DayTimeInfoProvider.GetTimeTotalMilliSeconds(DateTime.Now.TimeOfDay),
                DayTimeInfoProvider.NoOfDays(DateTime.Now));

            WriteSystemDateTime(newDateTimeSettingData);
            _hasBeenModified = true;
        }

        private void WriteSystemDateTime(ClockSettingData clockSettingData)
        {
            //First need to write the number of days. Second the actual time
            Int32Parameter parameterOne = new Int32Parameter
            {
                PendingWriteValue = clockSettingData.NoOfDays,
                ActualValue = clockSettingData.NoOfDays,
                DataType = ParameterDataType.Integer,
                Guid = 2178940929,
                Int32ParamTypeRef = new Int32ParameterType()
            };

            //DoWriteGobexValue is a blocking method, started as new thread.
            //So we need to wait until the first value has been send before
            //we can send the new value.
            GobexHandler.GetInstance()?.DoWriteGobexValue(parameterOne, (sender, b) =>
            {
                // If GetInstance returns null, the null-conditional skips the first write, so
                // neither value is sent and no error is logged.
                Int32Parameter parameterTwo = new Int32Parameter
                {
                    PendingWriteValue = clockSettingData.TimeInMillisecond,
                    ActualValue = clockSettingData.TimeInMillisecond,
                    DataType = ParameterDataType.Integer,
                    Guid = 2178940930,
                    Int32ParamTypeRef = new Int32ParameterType()
                };

                // No callback is passed for the second write, so its outcome is not observed here.
                GobexHandler.GetInstance()?.DoWriteGobexValue(parameterTwo, null);
            });
        }

        public void ReadSystemDateTime()
        {
            Int32Parameter parameterOne = new Int32Parameter
            {
                ActualValue = 255,
                DataType = ParameterDataType.Integer,
                Guid = 2178940929
            };

            Int32Parameter parameterTwo = new Int32Parameter
            {
                ActualValue = 255,
                DataType = ParameterDataType.Integer,
                Guid = 2178940930
            };

            // Reads happen only while the handler reports it is alive; otherwise ChairTime keeps
            // its last value and nothing is logged.
            if (GobexHandler.GetInstance()?.IsAlive() ?? false)
            {
                BaseParameter numberOfDays = GobexHandler.GetInstance()?.DoReadGobexValue(parameterOne, 350);
                BaseParameter milliSeconds = GobexHandler.GetInstance()?.DoReadGobexValue(parameterTwo, 350);
                // Both reads must return a value; if either is null, ChairTime is not updated and
                // an error is logged.
                if (!ReferenceEquals(milliSeconds, null) &&
                    !ReferenceEquals(numberOfDays, null))
                {
                    ChairTime = GetCurrentTime((int)numberOfDays.ActualValue, (int)milliSeconds.ActualValue);
                }
                else
                {
                    EconLogger.Log.Error("Date and Time read from system not valid");
                }
            }
        }

        private DateTime GetCurrentTime(int nrOfDays, int nrOfMilliseconds)
        {
            // The day count becomes a date through DayTimeInfoProvider, and the milliseconds then
            // add the time of day: 45,000,000 ms adds 12 h 30 min.
            DateTime solution = DayTimeInfoProvider.NoOfDaysToDayTime(nrOfDays);
            solution = solution.AddMilliseconds(nrOfMilliseconds);
            return solution;
        }

        private int TimeToIntConverter(string time)
        {
            int solution = 0;
            try
            {
                // Convert.ToByte accepts "0" to "255", and null gives 0. Text that is not a
                // number, or that exceeds 255, throws; the error is logged and 0 is returned.
                solution = Convert.ToByte(time);
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
            }

            return solution;
        }
    }
}
