using System.Windows.Input;

namespace DORRIFEN.ViewModels.Main
{
    /// <summary>
    /// The search box of the main window: its text, whether it may be used, and the command that
    /// starts the search.
    /// </summary>
    public class SearchPanelViewModel : BaseViewModel
    {
        private string _searchText = string.Empty;
        private bool _isEnabled;
        private ICommand _mainWindowCommand;

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public ICommand MainWindowCommand
        {
            get => _mainWindowCommand;
            set => SetProperty(ref _mainWindowCommand, value);
        }
    }
}
