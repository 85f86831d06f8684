using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.Views
{
    /// <summary>
    /// The photo album manager screen; PhotoAlbumManagerViewModel is its view model.
    /// </summary>
    public partial class PhotoAlbumManagerView : UserControl
    {
        public PhotoAlbumManagerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the view model's loaded command (bound to Tag), which starts reading the chair.
        /// </summary>
        private void ViewLoaded(object sender, RoutedEventArgs e)
        {
            (Tag as ICommand)?.Execute(null);
        }
    }
}
