namespace DORRIFEN.Logic
{
    /// <summary>
    /// Date and time written to the controller's clock: the time of day in milliseconds and the day
    /// number of DayTimeInfoProvider.NoOfDays.
    /// </summary>
    public class ClockSettingData
    {
        public ClockSettingData(int timeInMillisecond, int noOfDays)
        {
            TimeInMillisecond = timeInMillisecond;
            NoOfDays = noOfDays;
        }

        public int TimeInMillisecond { get; private set; }

        public int NoOfDays { get; private set; }
    }
}
