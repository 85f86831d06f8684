using DORRIFEN.ViewModels.AboutDlg;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// The about box: program name, version and copyright.
    /// </summary>
    public partial class AboutDialog : BaseDialogWindow
    {
        public AboutDialog()
        {
            InitializeComponent();
            DataContext = new AboutViewModel();
        }
    }
}
