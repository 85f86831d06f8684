using System.Windows.Controls;
using DORRIFEN.DataTypes.Interfaces.Composite;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// The update screen, shown full screen by the WebUpdate command and the start's update check.
    /// </summary>
    public partial class WebUpdateView : UserControl, ICompositeView
    {
        public WebUpdateView()
        {
            InitializeComponent();
        }
    }
}
