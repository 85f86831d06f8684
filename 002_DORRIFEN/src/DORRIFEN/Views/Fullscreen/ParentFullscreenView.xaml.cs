using System.Windows.Controls;
using DORRIFEN.ViewModels.Fullscreen;

namespace DORRIFEN.Views.Fullscreen
{
    /// <summary>
    /// The full-screen frame: a close button and the region ChildViewRegion that shows the child view.
    /// </summary>
    public partial class ParentFullscreenView : UserControl
    {
        public ParentFullscreenView(ParentFullscreenViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
