using System.Windows;
using DORRIFEN.ViewModels.Monitoring;

namespace DORRIFEN.Views.Monitoring
{
    /// <summary>
    /// The floating window with the monitored values; the monitoring view model hands it its
    /// model through ViewModel.
    /// </summary>
    public partial class MonitoredParameterListWindowView : Window
    {
        public MonitoredParameterListWindowView()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }

        public MonitoredParameterListWindowViewModel ViewModel { get; } = new MonitoredParameterListWindowViewModel();
    }
}
