using System.Windows.Controls;

namespace DORRIFEN.Views.BaseDialog
{
    /// <summary>
    /// The dialog that shows the view named by its view model (DisplayingView) with the dialog's buttons.
    /// </summary>
    public partial class BaseDialogView : UserControl
    {
        public BaseDialogView()
        {
            InitializeComponent();
        }
    }
}
