using DORRIFEN.ViewModels.BatteryStatistics;

namespace DORRIFEN.Data
{
    /// <summary>
    /// The battery statistics shown by the older BatteryStastisticsControl: the BatteryModel values
    /// and whether a controller is connected.
    /// </summary>
    public class BatteryStastisticsDataContext : BatteryModel
    {
        public bool IsConnected { get; set; }
    }
}
