using System.Windows.Controls;

namespace DORRIFEN.ViewModels.DeviceList
{
    /// <summary>
    /// The devices of the system (network topology): one card per device with its versions and,
    /// for the developer level, its node state.
    /// </summary>
    public partial class DeviceListLayout : UserControl
    {
        public DeviceListLayout(DeviceListViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
