using System.Windows;

namespace DORRIFEN.ViewModels.RemoteDisplay
{
    /// <summary>
    /// Interaction logic for DisplaySimulatorWindow.xaml
    /// </summary>
    public partial class DisplaySimulatorWindow : Window
    {
        /// <summary>
        /// Built once per remote display view model and closed with it.
        /// </summary>
        public DisplaySimulatorWindow()
        {
            InitializeComponent();
        }
    }
}
