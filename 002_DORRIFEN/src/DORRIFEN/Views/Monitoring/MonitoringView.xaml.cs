using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.Views.Monitoring
{
    /// <summary>
    /// The monitoring screen; MonitoringViewModel is its view model.
    /// </summary>
    public partial class MonitoringView : UserControl
    {
        public MonitoringView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the new size of the monitored list to the view model's command held in the
        /// border's Tag, so the floating window opens as large as the docked list.
        /// </summary>
        private void MonitoredParameterSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ((sender as FrameworkElement)?.Tag as ICommand)?.Execute(e);
        }
    }
}
