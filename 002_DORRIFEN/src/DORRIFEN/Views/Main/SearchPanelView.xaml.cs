using System.Windows.Controls;

namespace DORRIFEN.Views.Main
{
    /// <summary>
    /// The search box of the main window; Enter starts the search.
    /// </summary>
    public partial class SearchPanelView : UserControl
    {
        public SearchPanelView()
        {
            InitializeComponent();
        }
    }
}
