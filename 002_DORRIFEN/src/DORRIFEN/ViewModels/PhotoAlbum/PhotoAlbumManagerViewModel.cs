/*
 * Manages a photo album made of image data held by PhotoAlbumManagerModel and shown as one
 * PhotoAlbumItemView per image. The model raises OnUpdateDisplayAndStatus to rebuild the views and
 * the status flags, and OnResizeImage to have an image captured from its displayed view. Commands
 * cover loading the view, adding files, reading from and writing to the device, deleting, and
 * export and import of album files. Each rebuild creates new item views and subscribes to their
 * delete event, and a deleted item is removed from both the view list and the model. Local file
 * actions rebuild the views directly once the model has changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Prism.Commands;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Dialogs;
using DORRIFEN.Models.PhotoAlbum;
using Core.Logic.XPAHandler.Logic;

namespace DORRIFEN.ViewModels.PhotoAlbum
{
    public class PhotoAlbumManagerViewModel : BaseViewModel
    {
        public PhotoAlbumManagerModel Model { get; private set; }

        private readonly ObservableCollection<PhotoAlbumItemView> _photoAlbumItemViews;
        public ObservableCollection<PhotoAlbumItemView> PhotoAlbumItemViews { get => _photoAlbumItemViews; }

        /// <summary>
        /// With a null main window view model the constructor returns at once, leaving Model, the
        /// view list and every command null.
        /// </summary>
        public PhotoAlbumManagerViewModel(Main.MainWindowViewModel mainWindowViewModel, INotificationDialogService dialogService)
        {
            if (mainWindowViewModel == null) return;

            Model = new PhotoAlbumManagerModel(mainWindowViewModel, dialogService);
            Model.OnUpdateDisplayAndStatus += UpdateDisplayAndStatus;
            Model.OnResizeImage += ResizeImageEvent;

            _photoAlbumItemViews = new ObservableCollection<PhotoAlbumItemView>();

            _viewLoadedTriggerCommand = new DelegateCommand<object>(PhotoAlbumManagerViewLoaded);
            _addNewImageCommand = new DelegateCommand<object>(AddNewImage);
            _readPhotoAlbumFromDeviceCommand = new DelegateCommand<object>(ReadPhotoAlbumFromDevice);
            _writePhotoAlbumToDeviceCommand = new DelegateCommand<object>(WritePhotoAlbumToDevice);
            _deleteAllPhotoAlbumItemsCommand = new DelegateCommand<object>(DeleteAllPhotoAlbumItems);
            _exportPhotoAlbumCommand = new DelegateCommand<object>(ExportPhotoAlbum);
            _importPhotoAlbumCommand = new DelegateCommand<object>(ImportPhotoAlbum);
        }

        /// <summary>
        /// Removes the item view from the list first and then removes its image data from the
        /// model, so the view and the model stay in step.
        /// </summary>
        private void DeletePhotoAlbumItemEvent(object control)
        {
            if (control is PhotoAlbumItemView itemView)
            {
                PhotoAlbumItemView view = _photoAlbumItemViews.First(x => x == itemView);

                if (view != null)
                {
                    _photoAlbumItemViews.Remove(view);
                    Model.RemoveImage((view.DataContext as PhotoAlbumItemViewModel).ImageData);
                }
            }
        }

        /// <summary>
        /// Rebuilds every item view from the model's image list and then recomputes the status
        /// flags. Example: three images on a device that is not initialized give ImagesLoaded false
        /// but ExportAvailable true.
        /// </summary>
        private void UpdateDisplayAndStatus()
        {
            _photoAlbumItemViews.Clear();
            foreach (var imageData in Model.Data.ImageDataList)
            {
                var photoAlbumItemView = new PhotoAlbumItemView();
                if (photoAlbumItemView.DataContext is PhotoAlbumItemViewModel itemViewModel)
                {
                    itemViewModel.ImageData = imageData;
                    // Only images without an internal file name can be rotated.
                    itemViewModel.IsImageRotatable = string.IsNullOrEmpty(imageData.InternalFileName);
                    itemViewModel.OnDeleteItem += DeletePhotoAlbumItemEvent;
                }
                _photoAlbumItemViews.Add(photoAlbumItemView);
            }
            Model.Data.ImagesLoaded = _photoAlbumItemViews.Count > 0 && Model.IsDeviceInitialized == true;
            Model.Data.ImagesAvailable = Model.AreImagesAvailableOnDevice;
            Model.Data.ExportAvailable = _photoAlbumItemViews.Count > 0;
            Model.Data.FunctionsActivated = true;
        }

        /// <summary>
        /// Finds the view whose item holds this exact ImageData instance and stores a screenshot of
        /// its picture border as the image's raw data. Only the first match is used; with no match
        /// the data is left as it was.
        /// </summary>
        private void ResizeImageEvent(ImageData imageData)
        {
            foreach (var photoAlbumItemView in _photoAlbumItemViews)
            {
                if (photoAlbumItemView.DataContext is PhotoAlbumItemViewModel itemViewModel && itemViewModel.ImageData == imageData)
                {
                    imageData.RawData = Logic.ImageConverter.Screenshot(photoAlbumItemView.PhotoAlbumPictureBorder);
                    return;
                }
            }
        }

        DelegateCommand<object> _viewLoadedTriggerCommand;
        public DelegateCommand<object> ViewLoadedTriggerCommand
        {
            get { return _viewLoadedTriggerCommand; }
            set
            {
                SetProperty(ref _viewLoadedTriggerCommand, value);
            }
        }
        /// <summary>
        /// Device initialization is started when the view has loaded, not when the view model is
        /// built.
        /// </summary>
        private void PhotoAlbumManagerViewLoaded(object sender)
        {
            Model.InitializeDevice();
        }

        DelegateCommand<object> _addNewImageCommand;
        public DelegateCommand<object> AddNewImageCommand
        {
            get { return _addNewImageCommand; }
            set
            {
                SetProperty(ref _addNewImageCommand, value);
            }
        }

        /// <summary>
        /// Several files can be chosen at once. The model adds them all, then the views are rebuilt
        /// so the new images appear.
        /// </summary>
        private void AddNewImage(object sender)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog()
            {
                Title = AppResources.Btn_AddPhoto,
                Filter = AppResources.Txt_Image_FileFilter,
                CheckFileExists = true,
                Multiselect = true
            };

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Model.AddImages(dlg.FileNames);
                UpdateDisplayAndStatus();
            }
        }

        DelegateCommand<object> _readPhotoAlbumFromDeviceCommand;
        public DelegateCommand<object> ReadPhotoAlbumFromDeviceCommand
        {
            get { return _readPhotoAlbumFromDeviceCommand; }
            set
            {
                SetProperty(ref _readPhotoAlbumFromDeviceCommand, value);
            }
        }
        private void ReadPhotoAlbumFromDevice(object sender)
        {
            Model.ReadPhotoAlbumFromDevice();
        }

        DelegateCommand<object> _writePhotoAlbumToDeviceCommand;
        public DelegateCommand<object> WritePhotoAlbumToDeviceCommand
        {
            get { return _writePhotoAlbumToDeviceCommand; }
            set
            {
                SetProperty(ref _writePhotoAlbumToDeviceCommand, value);
            }
        }
        /// <summary>
        /// After the write, rotatability is checked again for every item, because an item's
        /// ImageData may now carry an internal file name that blocks rotation.
        /// </summary>
        private async void WritePhotoAlbumToDevice(object sender)
        {
            await Model.WritePhotoAlbumToDevice();

            foreach (var photoAlbumItemView in _photoAlbumItemViews)
            {
                if (photoAlbumItemView.DataContext is PhotoAlbumItemViewModel itemViewModel)
                {
                    itemViewModel.IsImageRotatable = string.IsNullOrEmpty(itemViewModel.ImageData.InternalFileName);
                }
            }
        }

        DelegateCommand<object> _deleteAllPhotoAlbumItemsCommand;
        public DelegateCommand<object> DeleteAllPhotoAlbumItemsCommand
        {
            get { return _deleteAllPhotoAlbumItemsCommand; }
            set
            {
                SetProperty(ref _deleteAllPhotoAlbumItemsCommand, value);
            }
        }
        private void DeleteAllPhotoAlbumItems(object sender)
        {
            Model.DeleteAllPhotoAlbumItems();
            
        }

        DelegateCommand<object> _exportPhotoAlbumCommand;
        public DelegateCommand<object> ExportPhotoAlbumCommand
        {
            get { return _exportPhotoAlbumCommand; }
            set
            {
                SetProperty(ref _exportPhotoAlbumCommand, value);
            }
        }
        /// <summary>
        /// Proposes the XpaProvider default name with the .xph extension; nothing is saved if the
        /// dialog is cancelled.
        /// </summary>
        private void ExportPhotoAlbum(object sender)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog()
            {
                Title = AppResources.Xph_Export,
                FileName = XpaProvider.GetDefaultFileXPHFileName,
                DefaultExt = ".xph",
                Filter = AppResources.Xph_FileFilter
            };

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Model.SavePhotoAlbumToFile(dlg.FileName);
            }
        }

        DelegateCommand<object> _importPhotoAlbumCommand;
        public DelegateCommand<object> ImportPhotoAlbumCommand
        {
            get { return _importPhotoAlbumCommand; }
            set
            {
                SetProperty(ref _importPhotoAlbumCommand, value);
            }
        }
        /// <summary>
        /// Imports one album file. The views are rebuilt only if the model reports a successful
        /// load; otherwise an information message is shown and the current views stay in place.
        /// </summary>
        private void ImportPhotoAlbum(object sender)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog()
            {
                Title = AppResources.Xph_Import,
                Filter = AppResources.Xph_FileFilter,
                CheckFileExists = true,
                Multiselect = false
            };

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (Model.LoadPhotoAlbumFromFile(dlg.FileName))
                {
                    UpdateDisplayAndStatus();
                }
                else
                {
                    EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_ImportError);
                }
            }
        }
    }
}
