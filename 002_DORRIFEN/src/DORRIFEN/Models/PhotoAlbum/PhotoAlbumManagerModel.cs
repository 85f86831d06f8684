/*
 * Keeps an editable copy of a device photo album in Data.ImageDataList and moves it between the
 * device, the UI and album files. Through PhotoDownloadHandler it reads the device file list and
 * images, uploads new or changed images, deletes removed ones and rewrites captions. Handler
 * callbacks for initialization, the image list and progress update Data and raise the events the
 * view listens to. IsEnabled marks images not yet on the device and IsSelected marks images to
 * keep. Images removed locally are queued by device name and deleted on the next write or
 * synchronize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DORRIFEN.Logic;
using Jalvetia.Econ.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Logic;
using Core.Logic.XPAHandler;
using Core.Logic.XpaHandler;
using Core.Logic.XPAHandler.Data;
using belviVel;
using Prism.Services.Dialogs;
using DORRIFEN.Models;
using DORRIFEN.Dialogs;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.ViewModels.Main;

namespace DORRIFEN.Models.PhotoAlbum
{
    public class PhotoAlbumManagerModel : BaseModel
    {
        public PhotoAlbumManagerDataContext Data { get; private set; }

        PhotoDownloadHandler _downloadHandler;
        INotificationDialogService _notificationDialogService;

        bool _initialized;
        bool _isSynchronizing;
        bool _hasSynchronized;

        /// <summary>
        /// GetInstance may return null, and _connectedToDevice records whether it did.
        /// </summary>
        readonly ProgrammerStateMachineHandler _programmerStateMachineHandler;
        readonly bool _connectedToDevice;

        public event ProgressEvent OnTransferProgress;
        public event ProgressInfoEvent OnProgressInfo;

        public event EventHandler OnStartImageTransfer;
        public event EventHandler OnStopImageTransfer;
        public event Action OnUpdateDisplayAndStatus;
        public event ResizeImageEvent OnResizeImage;

        public delegate void ResizeImageEvent(ImageData imageData);

        public bool IsDeviceInitialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// Device names of locally removed images. The list is cleared only after every deletion
        /// succeeds.
        /// </summary>
        readonly List<string> _removeList = new List<string>();

        public bool AreImagesAvailableOnDevice
        {
            // False when the handler has no file list yet as well as when the list is empty.
            get => _downloadHandler?.FileInfoData?.Count > 0;
        }

        public PhotoAlbumManagerModel(MainWindowViewModel mainWindowViewModel, INotificationDialogService dialogService)
        {
            Data = new PhotoAlbumManagerDataContext
            {
                FunctionsActivated = true,
                ImagesLoaded = false
            };

            _programmerStateMachineHandler = ProgrammerStateMachineHandler.GetInstance();
            _connectedToDevice = _programmerStateMachineHandler != null;

            _notificationDialogService = dialogService;

            _downloadHandler = new PhotoDownloadHandler
            {
                DeviceAccess = new PhotoAlbumDeviceAccess(),
                SetPhotoAlbumPath = mainWindowViewModel.PhotoAlbumPath
            };

            // The three handler callbacks are the only path by which device results reach Data.
            _downloadHandler.OnInitialized += DownloadHandlerInitializationEvent;
            _downloadHandler.OnReadImageFiles += DownloadHandlerReadImageFilesEvent;
            _downloadHandler.TransferProgress += DisplayProgress;
        }


        /// <summary>
        /// Functions stay disabled until DownloadHandlerInitializationEvent re-enables them.
        /// Without a device connection they stay disabled.
        /// </summary>
        public void InitializeDevice()
        {
            Data.FunctionsActivated = false;

            if (_connectedToDevice)
            {
                _downloadHandler.Init();
            }
        }

        /// <summary>
        /// Files the converter cannot read are skipped silently. New images are marked enabled so
        /// the next write uploads them.
        /// </summary>
        public void AddImages(string[] fileNames)
        {
            foreach (var fileName in fileNames)
            {
                var imageData = ImageConverter.GetImageSource(fileName);

                if (imageData != null)
                {
                    imageData.IsSelected = true;
                    imageData.IsEnabled = true;

                    Data.ImageDataList.Add(imageData);
                }
            }
        }

        /// <summary>
        /// Only images that carry a device or file name are queued for deletion on the device.
        /// Others are just dropped from the list.
        /// </summary>
        public void RemoveImage(EconImageData imageData)
        {
            if (imageData.InternalFileName != null)
            {
                _removeList.Add(imageData.InternalFileName);
            }

            Data.ImageDataList.Remove(imageData);
        }

        // Download complete photo album from device and display it in UI.
        public async Task ReadPhotoAlbumFromDevice()
        {
            // Download Photoalbum
            OnStartImageTransfer?.Invoke(true, null);

            // While true, SynchronizeDataOnDevice returns at once. _hasSynchronized then records
            // that the device list has been read.
            _isSynchronizing = true;

            Data.ImagesAvailable = false;
            Data.ImagesLoaded = false;

            Data.FunctionsActivated = false;

            // DownloadHandlerReadImageFilesEvent, wired to OnReadImageFiles, is what fills the
            // list.
            await _downloadHandler.ReadFileList();

            _isSynchronizing = false;
            _hasSynchronized = true;

            DisplayProgress(null, 0);

            OnStopImageTransfer?.Invoke(true, null);
        }

        void DisplayProgress(object sender, int e)
        {
            OnTransferProgress?.Invoke(e);
            Data.LoadProgress = e;
        }

        /// <summary>
        /// A null list leaves the current images in place and raises no events. Device images are
        /// marked not enabled, so a later write re-uploads them only if they changed.
        /// </summary>
        void DownloadHandlerReadImageFilesEvent(List<ImageData> imageDataList)
        {
            Data.LoadProgress = 0;

            List<string> failedPictures = new List<string>();

            if (imageDataList != null)
            {
                Data.ImageDataList.Clear();

                foreach (var imageData in imageDataList)
                {
                    imageData.IsSelected = true;
                    imageData.IsEnabled = false;

                    // Failed to read some pictures, no data was retrieved
                    if (imageData.RawData.Length > 10)
                    {
                        var image = ImageConverter.CreateImageSource(imageData.RawData);

                        AddImage(image, imageData);
                    }
                    else
                    {
                        failedPictures.Add(imageData.InternalFileName ?? "");
                    }    
                }

                OnUpdateDisplayAndStatus?.Invoke();
                OnStopImageTransfer?.Invoke(true, null);

                // Show missing photo album pictures
                if (failedPictures.Count != 0)
                {
                    EconEnvironment.EconMessage(
                        NotificationType.Warning,
                        "Missing photo album pictures: \n" + string.Join(" , ", failedPictures.ToArray())
                    );
                }
            }
        }

        /// <summary>
        /// Copies the device entry into a new EconImageData that also carries the converted image
        /// source.
        /// </summary>
        void AddImage(ImageSource image, ImageData imageData)
        {
            Data.ImageDataList.Add(new EconImageData()
            {
                ImageItem = image,
                ImageName = imageData.ImageName,
                RawData = imageData.RawData,
                InternalFileName = imageData.InternalFileName,
                IsSelected = imageData.IsSelected,
                IsEnabled = imageData.IsEnabled
            });
        }

        /// <summary>
        /// A failed initialization only shows the no-SD-card message. A missing file list leaves
        /// functions disabled.
        /// </summary>
        void DownloadHandlerInitializationEvent(bool initialized)
        {
            _initialized = initialized;

            if (_initialized)
            {
                if (_downloadHandler.FileInfoData == null)
                {
                    return;
                }

                if (_downloadHandler.FileInfoData.Count == 0)
                {
                    Data.FunctionsActivated = _initialized;
                }

                // Functions are enabled whenever a file list exists, even an empty one, while
                // ImagesAvailable needs at least one file.
                Data.FunctionsActivated = true;
                Data.ImagesAvailable = _downloadHandler.FileInfoData.Count > 0;

                DisplayProgress(this, 0);
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_NoSDCard);
            }
        }

        public async Task WritePhotoAlbumToDevice()
        {
            OnStartImageTransfer?.Invoke(true, null);

            bool success = false;

            if (Data.ImageDataList != null)
            {
                Data.FunctionsActivated = false;

                Data.ImagesLoaded = false;
                Data.ImagesAvailable = false;

                // The device is marked as needing a power cycle before any transfer starts.
                _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);

                if (Data.ImageDataList.Count > 0)
                {
                    success = await DownloadImages();
                }

                // success holds the result of the last step run. When the list is empty and
                // nothing is queued, it stays false and the failure message is shown.
                if (_removeList.Count > 0)
                {
                    success = await DeleteRemovedImagesOnDevice();
                }
            }

            // Functions and ImagesLoaded are restored whatever the outcome.
            Data.FunctionsActivated = true;
            Data.ImagesLoaded = true;

            DisplayProgress(null, 0);

            if (success)
            {
                EconEnvironment.EconMessage(NotificationType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_PhotoalbumUploadSuccess);
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_PhotoalbumUploadFailed);
            }

            OnStopImageTransfer?.Invoke(true, null);
        }

        /// <summary>
        /// A first write without a prior read deletes every file on the device first, so the device
        /// ends up holding only this list. New selected images are resized and uploaded. Changed
        /// device images are resized, deleted and uploaded again, and unselected images are deleted
        /// by device name. success ends as the result of the last handler call.
        /// </summary>
        async Task<bool> DownloadImages()
        {
            if (_hasSynchronized == false)
            {
                await _downloadHandler.DeleteAll();
                _hasSynchronized = true;
            }

            int count = 0;
            bool success = false;

            foreach (var imageData in Data.ImageDataList)
            {
                if (imageData.IsEnabled)
                {
                    OnResizeImage?.Invoke(imageData);

                    if (imageData.IsSelected)
                    {
                        success = await _downloadHandler.AddPictures(new List<ImageData> { imageData });
                    }
                }

                if (imageData.HasChanged && imageData.IsSelected && imageData.IsEnabled == false)
                {
                    OnResizeImage?.Invoke(imageData);
                    success = await _downloadHandler.DeleteFileWithRefresh(imageData.InternalFileName);
                    success = await _downloadHandler.AddPictures(new List<ImageData> { imageData });
                }

                if (imageData.IsSelected == false)
                {
                    success = await _downloadHandler.DeleteFileWithRefresh(imageData.InternalFileName);
                }

                count++;

                // Progress text reads like "3/10" after the third of ten images.
                OnProgressInfo?.Invoke($"{count}/{Data.ImageDataList.Count}");
            }

            Data.ImagesAvailable = _downloadHandler.FileInfoData.Count > 0;

            // After the pass every image counts as on the device and unchanged.
            foreach (var imageData in Data.ImageDataList)
            {
                imageData.IsEnabled = false;
                imageData.HasChanged = false;
            }

            OnProgressInfo?.Invoke(string.Empty);

            return success;
        }

        /// <summary>
        /// Stops at the first failed deletion and returns false with the queue left intact,
        /// including entries already deleted. Null entries are skipped. An empty or all-null queue
        /// returns false.
        /// </summary>
        async Task<bool> DeleteRemovedImagesOnDevice()
        {
            bool success = false;

            foreach (var imageToBeDeleted in _removeList)
            {
                if (imageToBeDeleted != null)
                {
                    if (await _downloadHandler.DeleteFileWithRefresh(imageToBeDeleted))
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                        return success;
                    }
                }
            }

            _removeList.Clear();
            return success;
        }

        /// <summary>
        /// The four flags are saved and disabled while the confirmation is shown. They are restored
        /// only if the user declines, and stay off after a deletion.
        /// </summary>
        public async Task DeleteAllPhotoAlbumItems()
        {
            bool functionsActivated = Data.FunctionsActivated;
            bool exportAvailable = Data.ExportAvailable;
            bool imagesAvailable = Data.ImagesAvailable;
            bool imagesLoaded = Data.ImagesLoaded;

            Data.FunctionsActivated = false;
            Data.ExportAvailable = false;
            Data.ImagesAvailable = false;
            Data.ImagesLoaded = false;

            OnStartImageTransfer?.Invoke(true, null);

            if (Message(Jalvetia.Econ.Resource.Localization.AppResources.Msg_ProceedToDeleteImages))
            {
                _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);
                var success = await _downloadHandler.DeleteAll();
                // The local list is cleared even if the device deletion failed.
                Data.ImageDataList.Clear();
                OnUpdateDisplayAndStatus?.Invoke();

                if (success)
                {
                    EconEnvironment.EconMessage(NotificationType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_AllImagesDeleted);
                }
            }
            else
            {
                Data.FunctionsActivated = functionsActivated;
                Data.ExportAvailable = exportAvailable;
                Data.ImagesAvailable = imagesAvailable;
                Data.ImagesLoaded = imagesLoaded;
            }

            OnStopImageTransfer(true, null);
        }

        /// <summary>
        /// Returns true only if the dialog callback has set Yes by the time ShowNotificationDialog
        /// returns. Otherwise the default No stands.
        /// </summary>
        bool Message(string messageText)
        {
            var btnResult = ButtonResult.No;

            _notificationDialogService.ShowNotificationDialog(
                NotificationType.Confirmation,
                messageText,
                NotificationDialogButton.YesNo,
                r => { btnResult = r.Result; });

            return btnResult == ButtonResult.Yes;
        }

        /// <summary>
        /// Names each image in the file in list order "1.jpg", "2.jpg" and so on; the images keep
        /// their device names, and the data blocks take the names from the header entries.
        /// </summary>
        public void SavePhotoAlbumToFile(string fileName)
        {
            PhotoAlbumDataProvider dataProvider = new PhotoAlbumDataProvider();

            List<Photo> infoList = new List<Photo>();

            int count = 0;

            foreach (var infoData in Data.ImageDataList)
            {
                // Each image is resized before its raw data is exported.
                OnResizeImage?.Invoke(infoData);

                count++;

                Photo p = new Photo()
                {
                    fileName = count.ToString() + ".jpg",
                    displayText = infoData.ImageName
                };

                infoList.Add(p);
            }

            // The header block carries the serialized name and caption list built above.
            XphHeaderDataBlock photoalbumInfoDataBlock = new XphHeaderDataBlock
            {
                Data = PhotoDownloadHandler.DoSerializePhotoalbumInfoData(infoList)
            };

            XphContents photoalbumFileContent = new XphContents()
            {
                XphHeaderDataBlock = photoalbumInfoDataBlock,
                PhotoAlbumData = new List<SpecificDataBlock>()
            };

            // Second pass, after all names are assigned, pairs each image's raw data with its name
            // in the file.
            int index = 0;
            foreach (var imageData in Data.ImageDataList)
            {
                SpecificDataBlock photo = new SpecificDataBlock
                {
                    SpecificName = infoList[index++].fileName,
                    Data = imageData.RawData
                };

                photoalbumFileContent.PhotoAlbumData.Add(photo);
            }

            if (dataProvider.SaveXphFile(photoalbumFileContent, fileName))
            {
                EconEnvironment.EconMessage(NotificationType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_ExportSuccessful);
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_ExportError);
            }
        }


        /// <summary>
        /// Returns false when the file cannot be loaded or has no photo info. Loaded images are
        /// appended to the current list, not replacing it.
        /// </summary>
        public bool LoadPhotoAlbumFromFile(string fileName)
        {
            PhotoAlbumDataProvider dataProvider = new PhotoAlbumDataProvider();

            if (!dataProvider.LoadXphFile(fileName))
            {
                return false;
            }

            var photoInfoData = dataProvider.GetPhotoInfoData;

            if (photoInfoData == null)
            {
                return false;
            }

            var photoFileDatas = dataProvider.GetFileDatas;

            foreach (var photo in photoInfoData)
            {
                foreach (var photoFileData in photoFileDatas)
                {
                    // Names are matched case-insensitively. Each matching data entry adds an
                    // image, and info entries with no data add nothing.
                    if (photo.fileName.ToUpper() == photoFileData.Filename.ToUpper())
                    {
                        // Marked enabled so a later write uploads it. The name from the file, such
                        // as "1.jpg", becomes its device name.
                        var image = new EconImageData
                        {
                            IsSelected = true,
                            IsEnabled = true,
                            RawData = photoFileData.RawData,
                            ImageName = photo.displayText,
                            InternalFileName = photo.fileName
                        };

                        image.ImageItem = ImageConverter.CreateImageSource(image.RawData);

                        Data.ImageDataList.Add(image);
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Does nothing without a device connection, during a read, or before the device file list
        /// exists.
        /// </summary>
        public async Task SynchronizeDataOnDevice()
        {
            if (!_connectedToDevice || _isSynchronizing)
            {
                return;
            }

            // Fetch photos
            var photos = _downloadHandler.FileInfoData;

            if (photos == null)
            {
                return;
            }

            // Change caption names before writing the photoalbum onto the device
            if (UpdateImageNames(photos))
            {
                await _downloadHandler.WritePhotoAlbumFileInfo(photos);
            }

            // if list has items, which need to updated on the controller, ask to do an update
            if (Data.ImageDataListHasChanged ||
                ((_hasSynchronized && _downloadHandler.FileInfoData.Count != Data.ImageDataList.Count) ||
                 (_hasSynchronized == false && Data.ImageDataList.Count > 0) ||
                 _removeList.Count > 0))
            {
                // The question is asked when the list is flagged changed, the counts differ after
                // a read, local images exist without a read, or removals are pending.
                if (Message(Jalvetia.Econ.Resource.Localization.AppResources.Msg_Synchronize_Question))
                {
                    // if images are added, update complete Photo album
                    if (_downloadHandler.FileInfoData.Count != Data.ImageDataList.Count ||
                        Data.ImageDataList.Any(i => i.IsEnabled))
                    {
                        await WritePhotoAlbumToDevice();
                    }

                    // if images are removed, delete it separately 
                    if (_removeList.Count > 0)
                    {
                        // The write above already deletes queued images. This runs when no write
                        // happened or a deletion left entries queued.
                        await DeleteRemovedImagesOnDevice();
                    }
                }
            }
        }

        /// <summary>
        /// Copies each local caption onto the device entry with exactly the same internal name. For
        /// example, device "2.jpg" captioned "Old" with a local image named "New" becomes "New" and
        /// the method returns true.
        /// </summary>
        private bool UpdateImageNames(List<Photo> photos)
        {
            bool hasChanged = false;

            foreach (var image in Data.ImageDataList)
            {
                foreach (var photo in photos)
                {
                    if (photo.fileName == image.InternalFileName)
                    {
                        if (photo.displayText == image.ImageName)
                        {
                            break;
                        }

                        photo.displayText = image.ImageName;

                        hasChanged = true;

                        break;
                    }
                }
            }

            return hasChanged;
        }
    }
}
