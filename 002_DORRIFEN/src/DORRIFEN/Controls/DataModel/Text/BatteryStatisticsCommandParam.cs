using DORRIFEN.Dialogs.Input;

namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// Command the battery statistics view binds its reset button to.
    /// </summary>
    public class BatteryStatisticsCommandParam
    {
        public BatteryStatisticsCommand BatteryCommand { get; set; }
    }
}
