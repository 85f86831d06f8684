using System.Windows.Controls;

namespace DORRIFEN.Views.ErrorLog
{
    /// <summary>
    /// The error history screen: the stored history and the active errors; ErrorHistoryViewModel
    /// is its view model.
    /// </summary>
    public partial class ErrorHistoryView : UserControl
    {
        public ErrorHistoryView()
        {
            InitializeComponent();
        }
    }
}
