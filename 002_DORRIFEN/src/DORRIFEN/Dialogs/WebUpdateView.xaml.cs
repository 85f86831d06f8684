using System.Windows.Controls;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// The update screen, shown full screen by the WebUpdate command and the start's update check.
    /// </summary>
    public partial class WebUpdateView : UserControl
    {
        public WebUpdateView()
        {
            InitializeComponent();
        }
    }
}
