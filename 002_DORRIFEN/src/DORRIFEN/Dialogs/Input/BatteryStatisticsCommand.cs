using System;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Hands the battery command given as parameter to BatteryStatisticsFunction, as
    /// ClockSettingControlCommand does for the clock.
    /// </summary>
    public class BatteryStatisticsCommand : BaseCommand
    {
        public Func<BatteryCommandType, bool> BatteryStatisticsFunction { get; set; }

        public override bool CanExecute(object aParameter)
        {
            return aParameter is BatteryCommandType;
        }

        public override void Execute(object aParameter)
        {
            if (BatteryStatisticsFunction != null && aParameter is BatteryCommandType)
            {
                BatteryStatisticsFunction((BatteryCommandType)aParameter);
            }
        }
    }
}
