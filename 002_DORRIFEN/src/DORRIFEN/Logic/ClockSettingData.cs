namespace DORRIFEN.Logic
{
    /// <summary>
    /// A date and time as the controller clock takes it: days since its start date and
    /// milliseconds since midnight.
    /// </summary>
    public class ClockSettingData
    {
        public ClockSettingData(int timeInMillisecond, int noOfDays)
        {
            TimeInMillisecond = timeInMillisecond;
            NoOfDays = noOfDays;
        }

        public int TimeInMillisecond { get; }

        public int NoOfDays { get; }
    }
}
