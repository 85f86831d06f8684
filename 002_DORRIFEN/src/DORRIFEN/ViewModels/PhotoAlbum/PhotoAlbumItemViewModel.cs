/*
 * Presents one photo album image to the view and forwards edits to the image data object it wraps.
 * Name and picture edits are written straight into that object and mark it as changed; selection
 * is written through without that mark. Rotation turns the picture by 90 degrees through the same
 * path as a picture edit. Deletion is only signalled through OnDeleteItem, and the subscriber
 * removes the item.
 */
using System.Windows.Media;
using Prism.Commands;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Logic;
using System.Windows.Media.Imaging;

namespace DORRIFEN.ViewModels.PhotoAlbum
{
    public class PhotoAlbumItemViewModel : BaseViewModel
    {
        private EconImageData _imageData;
        private bool _isImageRotatable;

        DelegateCommand<object> _rotateImageCommand;
        DelegateCommand<object> _deleteItemCommand;

        public PhotoAlbumItemViewModel()
        {
            _rotateImageCommand = new DelegateCommand<object>(RotateImage);
            _deleteItemCommand = new DelegateCommand<object>(DeleteItem);
        }

        /// <summary>
        /// Setting a different image data object raises change notifications for the name, picture
        /// and selection, because all three read through this object.
        /// </summary>
        public EconImageData ImageData
        {
            get => _imageData;
            set
            {
                if (_imageData != value)
                {
                    _imageData = value;
                    OnPropertyChanged(nameof(ImageName));
                    OnPropertyChanged(nameof(ImageItem));
                    OnPropertyChanged(nameof(ImageSelected));
                }
            }
        }
        
        /// <summary>
        /// Changing the name also sets HasChanged on the wrapped image data, so the change is
        /// marked on that data object.
        /// </summary>
        public string ImageName
        {
            get => _imageData?.ImageName;
            set
            {
                if (_imageData?.ImageName != value)
                {
                    _imageData.ImageName = value;
                    _imageData.HasChanged = true;

                    OnPropertyChanged(nameof(ImageName));
                }
            }
        }

        public ImageSource ImageItem
        {
            get => _imageData?.ImageItem;
            set
            {
                if (_imageData?.ImageItem != value)
                {
                    _imageData.ImageItem = value;
                    _imageData.HasChanged = true;

                    OnPropertyChanged(nameof(ImageItem));
                }
            }
        }

        /// <summary>
        /// Reads false while no image data is assigned.
        /// </summary>
        public bool ImageSelected
        {
            get => _imageData != null && _imageData.IsSelected;
            set
            {
                // Unlike name and picture, a selection change does not set HasChanged.
                if (_imageData?.IsSelected != value)
                {
                    _imageData.IsSelected = value;
                    OnPropertyChanged(nameof(ImageSelected));
                }
            }
        }

        public bool IsImageRotatable
        {
            get => _isImageRotatable;
            set
            {
                SetProperty(ref _isImageRotatable, value);
            }
        }

        public DelegateCommand<object> RotateImageCommand
        {
            get { return _rotateImageCommand; }
            set
            {
                SetProperty(ref _rotateImageCommand, value);
            }
        }

        /// <summary>
        /// Rotates the current picture by 90 degrees and assigns it through ImageItem, so
        /// HasChanged is set and the view is notified. Any exception is swallowed and the picture
        /// stays as it was.
        /// </summary>
        private void RotateImage(object sender)
        {
            try
            {
                BitmapImage rotatedBitmapImage = ImageConverter.Rotate(System.Windows.Media.Imaging.Rotation.Rotate90, _imageData?.ImageItem);
                ImageItem = rotatedBitmapImage;
            }
            catch
            {
            }
        }

        public event DeleteItemEvent OnDeleteItem;

        public DelegateCommand<object> DeleteItemCommand
        {
            get { return _deleteItemCommand; }
            set
            {
                SetProperty(ref _deleteItemCommand, value);
            }
        }

        /// <summary>
        /// Passes the command parameter on unchanged; the manager view model acts only when that
        /// parameter is the item's PhotoAlbumItemView.
        /// </summary>
        private void DeleteItem(object sender)
        {
            OnDeleteItem?.Invoke(sender);
        }
    }
}
