using System.Windows.Controls;

namespace DORRIFEN.Views.DisclaimerDialog
{
    /// <summary>
    /// Shows the disclaimer; when it must be confirmed, with Accept and Decline, else with OK.
    /// </summary>
    public partial class DisclaimerDialogView : UserControl
    {
        public DisclaimerDialogView()
        {
            InitializeComponent();
        }
    }
}
