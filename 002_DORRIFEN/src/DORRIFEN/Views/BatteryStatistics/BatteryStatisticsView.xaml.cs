using System.Windows.Controls;

namespace DORRIFEN.Views
{
    /// <summary>
    /// The battery statistics screen; BatteryStatisticsViewModel is its view model.
    /// </summary>
    public partial class BatteryStatisticsView : UserControl
    {
        public BatteryStatisticsView()
        {
            InitializeComponent();
        }
    }
}
