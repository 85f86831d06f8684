/*
 * Hosts the battery statistics view. The constructor builds a presenter from the state machine
 * handler, the statistic data and the online flag, then binds the control to the data context that
 * presenter exposes.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DORRIFEN.Logic;
using System.Windows.Threading;
using jalvetia_ex1_bbc_battery_statistic;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// Interaction logic for BatteryStastisticsControl.xaml
    /// </summary>
    public partial class BatteryStastisticsControl : UserControl
    {
        BatteryStastisticsControlPresenter _BatteryStastisticsControlPresenter;

        public BatteryStastisticsControl(ProgrammerStateMachineHandler aProgrammerStateMachineHandler, BatteryStatisticData aBatteryStatisticData, bool aIsOnlineSystem)
        {
            InitializeComponent();
            _BatteryStastisticsControlPresenter = new BatteryStastisticsControlPresenter(aProgrammerStateMachineHandler, aBatteryStatisticData, aIsOnlineSystem);
            // GetDataContext is read only once, so the view stays bound to whatever object the
            // presenter returned during construction.
            DataContext = _BatteryStastisticsControlPresenter.GetDataContext;
        }
    }
}
