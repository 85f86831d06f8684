using System.Windows.Controls;

namespace DORRIFEN.Views.ParameterSettings
{
    /// <summary>
    /// The parameter settings screen: the side menu of the parameter tree and the overview of the
    /// chosen entry; ParameterSettingsViewModel is its view model.
    /// </summary>
    public partial class ParameterSettingsView : UserControl
    {
        public ParameterSettingsView()
        {
            InitializeComponent();
        }
    }
}
