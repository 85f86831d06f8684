using System.Windows.Controls;

namespace DORRIFEN.ViewModels.PhotoAlbum
{
    /// <summary>
    /// One picture of the photo album manager: the picture, its caption, rotate and delete. Its view
    /// model is made with it.
    /// </summary>
    public partial class PhotoAlbumItemView : UserControl
    {
        public PhotoAlbumItemView()
        {
            InitializeComponent();
            DataContext = new PhotoAlbumItemViewModel();
        }
    }
}
