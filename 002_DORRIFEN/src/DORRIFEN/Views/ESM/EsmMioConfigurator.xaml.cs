using System.Windows;
using System.Windows.Controls;
using DORRIFEN.ViewModels.ESM;

namespace DORRIFEN.Views.ESM
{
    /// <summary>
    /// The ESM and MIO mapping screen: the side menu chooses the ESM pages or the MIO table; the
    /// container hands in the view model.
    /// </summary>
    public partial class EsmMioConfigurator : UserControl
    {
        public EsmMioConfigurator(EsmMioViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private EsmMioViewModel ViewModel => (EsmMioViewModel)DataContext;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.UiModel.GuiLoaded?.Execute(sender);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.UiModel.GuiUnloaded?.Execute(sender);
        }
    }
}
