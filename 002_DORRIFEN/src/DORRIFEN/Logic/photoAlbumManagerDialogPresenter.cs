/*
 * Manages a photo album shown as a WrapPanel of PhotoItemControl items. It keeps the data
 * context's image collection in step with the picture list that a PhotoDownloadHandler holds for a
 * device card. Button commands arrive through one command function and are dispatched to
 * delete-all, read, upload, adding local files, and .xph export or import. Each long operation
 * raises start/stop transfer events around itself and toggles the data context flags that enable
 * the UI. Image lists from the handler's OnReadImageFiles event fill the collection, and
 * DisplayImageData rebuilds the panel from it. Panel deletions are queued by internal file name
 * and reach the device only on upload, or on Dispose, where DoAsynch offers to synchronize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using belviVel;
using Core.Logic.XpaHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Controls;
using DORRIFEN.Data;
using DORRIFEN.DataTypes;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.Input;
using Prism.Services.Dialogs;

namespace DORRIFEN.Logic
{
    public class PhotoAlbumManagerDialogPresenter
    {
        private readonly PhotoAlbumManagerDataContext _dataContext;
        private readonly PhotoDownloadHandler _downloadHandler;
        private readonly INotificationDialogService _notificationDialogService;

        /// <summary>
        /// This becomes true only when the handler reports a successful initialization.
        /// DisplayImageData raises ImagesLoaded only while it is true.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Holds the next Index given to a PhotoItemControl. It is reset to 0 whenever the panel is
        /// cleared, so indices follow the collection order at rebuild time.
        /// </summary>
        private int _index;
        /// <summary>
        /// True only while LoadImageFiles awaits the device file list. DoAsynch returns without
        /// doing anything during that window.
        /// </summary>
        private bool _isSynchronizing;
        /// <summary>
        /// Set once the device list has been read or the card has been wiped by DownloadImages.
        /// Until then, DownloadImages clears the card before uploading, and DoAsynch treats any
        /// listed image as a reason to synchronize.
        /// </summary>
        private bool _hasSynchronized;
        /// <summary>
        /// Holds the internal names of images deleted from the panel. They stay here until
        /// RemoveImages deletes them on the device and empties the list.
        /// </summary>
        private readonly List<string> _removeList = new List<string>();
        private readonly ProgrammerStateMachineHandler _programmerStateMachineHandler;
        /// <summary>
        /// Fixed at construction. It is false when no state machine handler was given, which makes
        /// LoadFromDevice return early and stops DoAsynch from writing the info file.
        /// </summary>
        private readonly bool _connectedWithDevice;
        private readonly WrapPanel _panel;

        public event ProgressEvent OnTransferProgress;
        public event ProgressInfoEvent OnProgressInfo;
        public event CloseDialogEvent OnCloseDialog;
        public event EventHandler OnStartImageTransfer;
        public event EventHandler OnStopImageTransfer;

        public PhotoAlbumManagerDataContext GetDataContext => _dataContext;

        public PhotoAlbumManagerDialogPresenter(ProgrammerStateMachineHandler programmerStateMachineHandler, WrapPanel panel,
                                                string photoAlbumPath, INotificationDialogService notificationDialogService)
        {
            _dataContext = new PhotoAlbumManagerDataContext();
            _panel = panel;
            _programmerStateMachineHandler = programmerStateMachineHandler;
            _connectedWithDevice = _programmerStateMachineHandler != null;
            _notificationDialogService = notificationDialogService;

            CreateCommand();
            PhotoAlbumDeviceAccess deviceAccess = new PhotoAlbumDeviceAccess();
            // The subscriptions below are how this presenter reacts to the handler: progress, the
            // image list, initialization and image deletion.
            _downloadHandler = new PhotoDownloadHandler { DeviceAccess = deviceAccess };
            _downloadHandler.OnDeleteImage += OnDeleteImage;
            _downloadHandler.TransferProgress += DisplayProgress;
            _downloadHandler.OnReadImageFiles += OnReadImageFiles;
            _downloadHandler.SetPhotoAlbumPath = photoAlbumPath;
            _downloadHandler.OnInitialized += Initialized;
            _dataContext.FunctionsActivated = false;
            _dataContext.ImagesLoaded = false;
        }

        /// <summary>
        /// Functions are turned off before the early return, so without a device they stay disabled
        /// after this call.
        /// </summary>
        public void LoadFromDevice()
        {
            _dataContext.FunctionsActivated = false;
            if (!_connectedWithDevice)
            {
                return;
            }
            _downloadHandler.Init();
        }

        /// <summary>
        /// Returns at once when there is no state machine, so an unconnected presenter never
        /// prompts to synchronize on close.
        /// </summary>
        public async Task Dispose()
        {
            if (_programmerStateMachineHandler?.ProgrammersStateMachine == null)
            {
                return;
            }
            await DoAsynch();
        }

        private void CreateCommand()
        {
            var command = new PhotoAlbumManagerControlCommand() { Function = Command };
            _dataContext.PhotoAlbumManagerControlCommandParameter = new PhotoAlbumManagerControlCommandParam() { ControlCommand = command };
        }

        /// <summary>
        /// DoNothing is rejected with false. Any other value is dispatched and accepted with true,
        /// which comes back before the dispatched operation finishes.
        /// </summary>
        private bool Command(PhotoAlbumManagerControlCommandTyps parameter)
        {
            if (parameter == PhotoAlbumManagerControlCommandTyps.DoNothing)
            {
                return false;
            }
            InvokeButtonCommandEvent(parameter);
            return true;
        }

        /// <summary>
        /// This is async void, so exceptions from the awaited operations are not passed back to
        /// Command.
        /// </summary>
        private async void InvokeButtonCommandEvent(PhotoAlbumManagerControlCommandTyps aCommandType)
        {
            switch (aCommandType)
            {
                case PhotoAlbumManagerControlCommandTyps.Cancel:
                    if (OnCloseDialog != null)
                    {
                        OnCloseDialog(true);
                    }
                    break;

                case PhotoAlbumManagerControlCommandTyps.DeleteAll:
                    await DeleteAll(false);
                    break;

                case PhotoAlbumManagerControlCommandTyps.Upload:
                    await LoadImageFiles();
                    break;

                case PhotoAlbumManagerControlCommandTyps.Download:
                    await DownloadImageFile();
                    break;

                case PhotoAlbumManagerControlCommandTyps.OpenFile:
                    OpenFileDialog();
                    break;

                case PhotoAlbumManagerControlCommandTyps.Export:
                    ExportImageFiles();
                    break;

                case PhotoAlbumManagerControlCommandTyps.Import:
                    ImportImageFiles();
                    break;
            }
        }

        /// <summary>
        /// Snapshots the four UI flags so that a declined confirmation restores them exactly. A
        /// confirmed delete leaves ExportAvailable, ImagesAvailable and ImagesLoaded false, because
        /// the panel and the collection are emptied.
        /// </summary>
        private async Task DeleteAll(bool aSilent)
        {
            var functionActivated = _dataContext.FunctionsActivated;
            var exportAvailable = _dataContext.ExportAvailable;
            var imagesAvailable = _dataContext.ImagesAvailable;
            var imagesLoaded = _dataContext.ImagesLoaded;
            _dataContext.FunctionsActivated = false;
            _dataContext.ExportAvailable = false;
            _dataContext.ImagesAvailable = false;
            _dataContext.ImagesLoaded = false;
            OnStartImageTransfer?.Invoke(true, null);
            if (aSilent)
            {
                // Silent mode asks nothing and deletes only when the state machine accepts the
                // power-cycle-required state. If the delete fails, ImagesAvailable is recomputed
                // from the device list; otherwise it stays false.
                if (_programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true))
                {
                    if (!await _downloadHandler.DeleteAll())
                    {
                        _dataContext.ImagesAvailable = _downloadHandler.FileInfoData.Count > 0;
                    }
                }
                _dataContext.FunctionsActivated = true;
                OnStopImageTransfer?.Invoke(true, null);
                return;
            }
            if (IsMessageConfirmed(AppResources.Msg_ProceedToDeleteImages))
            {
                // Unlike silent mode, the state change result is not checked here, and the delete
                // runs regardless.
                _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);
                var success = await _downloadHandler.DeleteAll();
                // The panel, the index counter and the collection are cleared whether or not the
                // device delete succeeded. Only the information message depends on success.
                _panel.Children.Clear();
                _index = 0;
                _dataContext.ImageDataList.Clear();
                if (success)
                {
                    EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_AllImagesDeleted);
                }
                _dataContext.FunctionsActivated = true;
            }
            else
            {
                _dataContext.FunctionsActivated = functionActivated;
                _dataContext.ExportAvailable = exportAvailable;
                _dataContext.ImagesAvailable = imagesAvailable;
                _dataContext.ImagesLoaded = imagesLoaded;
            }
            OnStopImageTransfer?.Invoke(true, null);
        }

        private void OnDeleteImage(string aImageFile) { }

        /// <summary>
        /// Removes the first child whose Index matches and stops at once, so Children is never
        /// changed while the loop continues. Every child is cast to PhotoItemControl, so the panel
        /// is expected to hold only those.
        /// </summary>
        private void RemoveImageControl(int aIndex)
        {
            foreach (PhotoItemControl child in _panel.Children)
            {
                if (child.Index != aIndex)
                {
                    continue;
                }
                _panel.Children.Remove(child);
                return;
            }
        }

        /// <summary>
        /// Clears the UI flags and reads the device list. Nothing here turns the flags back on;
        /// DisplayImageData does that once images are displayed.
        /// </summary>
        public async Task LoadImageFiles()
        {
            OnStartImageTransfer?.Invoke(true, null);
            _isSynchronizing = true;
            _dataContext.ImagesAvailable = false;
            _dataContext.ImagesLoaded = false;
            _dataContext.FunctionsActivated = false;
            await _downloadHandler.ReadFileList();
            _isSynchronizing = false;
            // From here on, DownloadImages no longer wipes the card before uploading.
            _hasSynchronized = true;
            DisplayProgress(null, 0);
            OnStopImageTransfer?.Invoke(true, null);
        }

        /// <summary>
        /// Builds an .xph package: a header block with the serialized photo list, plus one data
        /// block per image. Names are assigned by position. For three images, the header lists
        /// 1.jpg, 2.jpg and 3.jpg with their display names, and the blocks carry the same names in
        /// the same order.
        /// </summary>
        private void ExportImageFiles()
        {
            var path = SetFileName();
            // An empty path means the save dialog was not confirmed.
            if (path == string.Empty)
            {
                return;
            }
            PhotoAlbumDataProvider handler = new PhotoAlbumDataProvider();
            XphHeaderDataBlock headerData = new XphHeaderDataBlock();
            int index = 0;
            List<Photo> photoList = new List<Photo>();
            foreach (EconImageData iDataIme in _dataContext.ImageDataList)
            {
                // Lets the matching panel control resize the image data before its raw bytes are
                // packed.
                ResizeImage(iDataIme);
                index++; //added second to beginning so begin with one
                Photo picture = new Photo { fileName = $@"{index}.jpg", displayText = iDataIme.ImageName };
                // The data blocks built in the second loop take their names from this list, so
                // they match the header entries.
                photoList.Add(picture);
            }
            var value = photoList;
            ((ConcreteDataBlock)headerData).Data = PhotoDownloadHandler.DoSerializePhotoalbumInfoData(value);
            XphContents XphContents = new XphContents { XphHeaderDataBlock = headerData, PhotoAlbumData = new List<SpecificDataBlock>() };
            int blockIndex = 0;
            foreach (EconImageData iDataIme in _dataContext.ImageDataList)
            {
                SpecificDataBlock dataBlock = new SpecificDataBlock { SpecificName = photoList[blockIndex++].fileName };
                ((ConcreteDataBlock)dataBlock).Data = iDataIme.RawData;
                XphContents.PhotoAlbumData.Add(dataBlock);
            }
            if (handler.SaveXphFile(XphContents, path))
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_ExportSuccessful);
                return;
            }
            EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_ExportError);
        }

        /// <summary>
        /// Imported images are appended to the current collection rather than replacing it, and
        /// then the panel is rebuilt. They are marked enabled, which DownloadImages treats as not
        /// yet on the device.
        /// </summary>
        private void ImportImageFiles()
        {
            var path = OpenXphFileDialog();
            if (path == string.Empty)
            {
                return;
            }
            PhotoAlbumDataProvider handler = new PhotoAlbumDataProvider();
            if (!handler.LoadXphFile(path))
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_ImportError);
                return;
            }

            // The header must yield a List of Photo entries. Any other result is reported as an
            // import error.
            if (!(handler.GetPhotoInfoData is List<Photo> photoList))
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_ImportError);
                return;
            }
            List<FileData> fileDataList = handler.GetFileDatas;
            foreach (Photo photo in photoList)
            {
                foreach (FileData fileData in fileDataList)
                {
                    // Pairs header entries with data blocks by file name, ignoring case. Every
                    // match adds an entry, so two blocks with the same name give two images, and a
                    // header entry without a block is skipped.
                    if (photo.fileName.ToUpper() != fileData.Filename.ToUpper())
                    {
                        continue;
                    }
                    EconImageData imageData = new EconImageData
                    {
                        IsSelected = true,
                        IsEnabled = true,
                        RawData = fileData.RawData,
                        ImageName = photo.displayText,
                        InternalFileName = photo.fileName
                    };
                    imageData.ImageItem = ImageConverter.CreateImageSource(imageData.RawData);
                    _dataContext.ImageDataList.Add(imageData);
                }
            }
            DisplayImageData();
        }

        /// <summary>
        /// Receives the handler's image list. A null list only resets the progress. Otherwise the
        /// collection is replaced, every item is marked selected and disabled (already on the
        /// device), and the panel is rebuilt.
        /// </summary>
        private void OnReadImageFiles(List<ImageData> aImagelist)
        {
            _dataContext.LoadProgress = 0;
            List<string> missingImages = new List<string>();
            if (aImagelist != null)
            {
                _dataContext.ImageDataList.Clear();
                foreach (ImageData data in aImagelist)
                {
                    data.IsSelected = true;
                    data.IsEnabled = false;
                    // Raw data of 10 bytes or less is not decoded. Its file name is reported as
                    // missing instead, and the item gets no panel entry.
                    if (data.RawData.Length > 10)
                    {
                        var imageSource = ImageConverter.CreateImageSource(data.RawData);
                        AddImage(imageSource, data);
                    }
                    else
                    {
                        missingImages.Add(data.InternalFileName ?? "" );
                    }
                }
                DisplayImageData();
                OnStopImageTransfer?.Invoke(true, null);
                if (missingImages.Count > 0)
                {
                    // The missing names are joined into one warning. For example, two missing
                    // files give "a.jpg , b.jpg".
                    EconEnvironment.EconMessage(NotificationType.Warning, "Missing photo album pictures: \n" + string.Join(" , ", missingImages.ToArray()) );
                }
            }
        }

        /// <summary>
        /// Uploads the collection and sends the queued deletions. The flags are cleared during the
        /// work, and FunctionsActivated and ImagesLoaded are set true afterwards in every case.
        /// success comes only from DownloadImages, so with an empty collection it stays false even
        /// when deletions were sent.
        /// </summary>
        private async Task DownloadImageFile()
        {
            OnStartImageTransfer?.Invoke(true, null);
            bool success = false;
            if (_dataContext.ImageDataList != null)
            {
                _dataContext.FunctionsActivated = false;
                _dataContext.ImagesLoaded = false;
                _dataContext.ImagesAvailable = false;
                // The state change result is not checked, and the upload proceeds regardless.
                _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);

                if (_dataContext.ImageDataList.Count > 0)
                {
                    success = await DownloadImages();
                }

                if (_removeList.Count > 0)
                {
                    await RemoveImages();
                }
            }
            _dataContext.FunctionsActivated = true;
            _dataContext.ImagesLoaded = true;
            DisplayProgress(null, 0);
            if (success)
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_PhotoalbumUploadSuccess);
            }
            else
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_PhotoalbumUploadFailed);
            }
            OnStopImageTransfer?.Invoke(true, null);
        }

        /// <summary>
        /// Disables every PhotoItemControl in the panel, selected or not, once an upload has put
        /// the items on the device. Children of other types are skipped.
        /// </summary>
        private void DisableSelectedItems()
        {
            foreach (object o in _panel.Children)
            {
                var item = o as PhotoItemControl;
                item?.Disable();
            }
        }

        /// <summary>
        /// Forwards the percentage to listeners and mirrors it into LoadProgress. Callers pass 0 to
        /// reset the bar after an operation.
        /// </summary>
        private void DisplayProgress(object sender, int e)
        {
            OnTransferProgress?.Invoke(e);
            _dataContext.LoadProgress = e;
        }

        /// <summary>
        /// Returns string.Empty unless the dialog closes with OK, and callers treat that as cancel.
        /// </summary>
        private static string SetFileName()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog
            {
                Title = AppResources.Xph_Export,
                FileName = XpaProvider.GetDefaultFileXPHFileName,
            };
            dialog.DefaultExt = ".xpa";
            dialog.Filter = AppResources.Xph_FileFilter;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.FileName;
            }
            return string.Empty;
        }

        private void OpenFileDialog()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
            {
                FileName = "Image",
                DefaultExt = ".bmp",
                Filter = AppResources.Txt_Image_FileFilter,
                CheckFileExists = true,
                Multiselect = true
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            // AddImages adds the picked files as enabled items, so the next upload sends them.
            AddImages(dialog.FileNames);
        }

        private static string OpenXphFileDialog()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
            {
                FileName = AppResources.Xph_Import,
                DefaultExt = ".xph",
                Filter = AppResources.Xph_FileFilter,
                CheckFileExists = true,
                Multiselect = false
            };
            // An empty string tells ImportImageFiles that the dialog was cancelled.
            return dialog.ShowDialog() != true ? string.Empty : dialog.FileName;
        }

        /// <summary>
        /// Files for which ImageConverter returns null are skipped without a message.
        /// </summary>
        private void AddImages(string[] aFileNames)
        {
            foreach (string fileName in aFileNames)
            {
                var imageData = ImageConverter.GetImageSource(fileName);
                if (imageData == null)
                {
                    continue;
                }
                imageData.IsSelected = true;
                imageData.IsEnabled = true;
                _dataContext.ImageDataList.Add(imageData);
            }
            DisplayImageData();
        }

        /// <summary>
        /// Rebuilds the whole panel from the collection, with one PhotoItemControl per item, and
        /// wires each control's delete event to DeleteItem.
        /// </summary>
        private void DisplayImageData()
        {
            _index = 0;
            _panel.Children.Clear();
            foreach (EconImageData data in _dataContext.ImageDataList)
            {
                var item = new PhotoItemControl();
                item.OnDeleteItem += DeleteItem;
                item.DataContext = data;
                item.Enabled = data.IsEnabled;
                item.InitName = data.ImageName;
                // Indices run 0..n-1 at rebuild. After DeleteItem removes a control, the others
                // keep their numbers. This still works because RemoveImageControl matches by
                // value, not by position.
                item.Index = _index;
                _panel.Children.Add(item);
                _index++;
            }

            // ImagesLoaded is only ever raised here, never lowered, and only after a successful
            // initialization.
            if (_panel.Children != null && _panel.Children.Count > 0 && _initialized)
            {
                _dataContext.ImagesLoaded = true;
            }
            // ImagesAvailable follows the handler's device list, while ExportAvailable follows
            // what is on screen. For example, three local files added to an empty card give
            // ImagesAvailable false and ExportAvailable true.
            _dataContext.ImagesAvailable = _downloadHandler.FileInfoData.Count > 0;
            _dataContext.ExportAvailable = _panel.Children.Count > 0;
            _dataContext.FunctionsActivated = true;
        }

        /// <summary>
        /// Queues the device deletion by internal name and removes the item from the panel and the
        /// collection at once. Nothing reaches the device until RemoveImages runs.
        /// </summary>
        private void DeleteItem(EconImageData aImageData, int aIndex)
        {
            if (aImageData == null)
            {
                return;
            }
            if (_dataContext.ImageDataList == null)
            {
                return;
            }
            _removeList.Add(aImageData.InternalFileName);
            RemoveImageControl(aIndex);
            _dataContext.ImageDataList.Remove(aImageData);
        }

        /// <summary>
        /// Copies the handler's ImageData into a new EconImageData with its decoded image, and
        /// creates the collection when it is absent. The panel is not touched here.
        /// </summary>
        private void AddImage(ImageSource aImage, ImageData aImageData)
        {
            if ( _dataContext.ImageDataList == null)
            {
                _dataContext.ImageDataList = new System.Collections.ObjectModel.ObservableCollection<EconImageData>();
            }
            _dataContext.ImageDataList.Add(new EconImageData
            {
                ImageItem = aImage,
                ImageName = aImageData.ImageName,
                RawData = aImageData.RawData,
                InternalFileName = aImageData.InternalFileName,
                IsSelected = aImageData.IsSelected,
                IsEnabled = aImageData.IsEnabled
            });
        }

        /// <summary>
        /// Runs from Dispose. It writes changed display names to the device info file, then asks
        /// whether to synchronize when anything differs from the device. It returns early while
        /// LoadImageFiles is reading, or when there is no device list.
        /// </summary>
        private async Task DoAsynch()
        {
            if (_isSynchronizing)
            {
                return;
            }
            List<Photo> imageData = _downloadHandler.FileInfoData;
            if (imageData == null)
            {
                return;
            }
            _dataContext.FunctionsActivated = false;
            // RefreshImageNames edits the Photo entries of FileInfoData in place, so the list
            // written back carries the new names.
            if (RefreshImageNames(imageData))
            {
                if (_connectedWithDevice)
                {
                    await _downloadHandler.WritePhotoAlbumFileInfo(imageData);
                }
            }

            bool imageChanged = false;
            foreach (EconImageData data in _dataContext.ImageDataList)
            {
                if (data.HasChanged)
                {
                    imageChanged = true;
                }
            }

            // The confirmation is evaluated last, so the user is asked only when one of the change
            // conditions holds. Example: after a read of five device images, deleting one leaves
            // four in the collection and one queued name, so the question appears.
            if (((_hasSynchronized && _downloadHandler.FileInfoData.Count != _dataContext.ImageDataList.Count) ||
                        (_hasSynchronized == false && _dataContext.ImageDataList.Count > 0) || _removeList.Count > 0 || imageChanged) &&
                        IsMessageConfirmed(AppResources.Msg_Synchronize_Question))
            {
                // A pure rename or deletion does not trigger an upload here. A count mismatch or
                // an image not yet on the card does.
                if (_downloadHandler.FileInfoData.Count != _dataContext.ImageDataList.Count ||
                    _dataContext.ImageDataList.Any(i => i.IsEnabled))
                {
                    await DownloadImageFile();
                }
                // DownloadImageFile already empties _removeList through RemoveImages, so this runs
                // only when no upload was started.
                if (_removeList.Count > 0)
                {
                    await RemoveImages();
                }
            }
            _dataContext.FunctionsActivated = true;
        }

        /// <summary>
        /// Sends the collection to the device one image at a time and reports progress as
        /// index/total. For example, it reports "3/7" after the third of seven items.
        /// </summary>
        private async Task<bool> DownloadImages()
        {
            // Before the device list has ever been read, the card is wiped so that the uploaded
            // collection replaces whatever it held.
            if (_hasSynchronized == false)
            {
                await _downloadHandler.DeleteAll();
                _hasSynchronized = true;
            }
            int index = 0;
            bool success = false;

            foreach (EconImageData data in _dataContext.ImageDataList)
            {
                // Enabled items are ones not yet on the device. They are resized and, when
                // selected, uploaded.
                if (data.IsEnabled)
                {
                    ResizeImage(data);
                    if (data.IsSelected)
                    {
                        var imageData = new List<ImageData>() { data };
                        // success is overwritten by each upload, so it reflects only the last
                        // AddPictures result.
                        success = await _downloadHandler.AddPictures(imageData);
                    }
                }

                // An item already on the device (disabled) but changed is replaced: it is deleted
                // by internal name and then uploaded again.
                if (data.HasChanged && data.IsSelected && data.IsEnabled == false)
                {
                    await _downloadHandler.DeleteFileWithRefresh(data.InternalFileName);
                    var imageData = new List<ImageData>() { data };
                    success = await _downloadHandler.AddPictures(imageData);
                }

                // Deselected items are deleted from the device by internal name.
                if (data.IsSelected == false)
                {
                    await _downloadHandler.DeleteFileWithRefresh(data.InternalFileName);
                }
                index++;
                OnProgressInfo?.Invoke(@"" + index + @"/" + _dataContext.ImageDataList.Count);
            }

            // After the loop, every control is disabled to mark all items as on the device, and
            // the progress text is cleared.
            _dataContext.ImagesAvailable = _downloadHandler.FileInfoData.Count > 0;
            DisableSelectedItems();
            OnProgressInfo?.Invoke(string.Empty);
            return success;
        }

        /// <summary>
        /// Deletes each queued name on the device, skipping nulls, and then empties the queue.
        /// </summary>
        private async Task RemoveImages()
        {
            foreach (string item in _removeList)
            {
                if (item == null)
                {
                    continue;
                }
                await _downloadHandler.DeleteFileWithRefresh(item);
            }
            _removeList.Clear();
        }

        /// <summary>
        /// Copies edited display names from changed panel items into the Photo entries with exactly
        /// the same file name (case-sensitive). Returns true when any item has changed, even if no
        /// entry matched.
        /// </summary>
        private bool RefreshImageNames(IReadOnlyCollection<Photo> photoData)
        {
            bool isChanged = false;
            foreach (object o in _panel.Children)
            {
                var item = o as PhotoItemControl;
                if (item == null)
                {
                    continue;
                }
                if (!(item.DataContext is ImageData data))
                {
                    continue;
                }
                if (!data.HasChanged)
                {
                    continue;
                }

                isChanged = true;
                foreach (Photo photo in photoData)
                {
                    if (photo.fileName != data.InternalFileName)
                    {
                        continue;
                    }

                    photo.displayText = data.ImageName;
                    break;
                }
            }
            return isChanged;
        }

        /// <summary>
        /// Finds the panel control bound to this exact instance and lets it resize the image data.
        /// If no control shows the item, nothing happens.
        /// </summary>
        private void ResizeImage(ImageData imageData)
        {
            foreach (object o in _panel.Children)
            {
                var item = o as PhotoItemControl;
                if (item == null || item.DataContext != imageData)
                {
                    continue;
                }

                (o as PhotoItemControl).ResizeImageData();
                break;
            }
        }

        /// <summary>
        /// Yes counts only if the service has called the callback by the time
        /// ShowNotificationDialog returns. Otherwise result stays None and the answer is taken as
        /// No.
        /// </summary>
        private bool IsMessageConfirmed(string messageText)
        {
            var confirm = false;
            var result = ButtonResult.None;
             _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, messageText,
                NotificationDialogButton.YesNo, res => result = res.Result);
            if (result == ButtonResult.Yes)
            {
                confirm = true;
            }
            return confirm;
        }

        /// <summary>
        /// Called by the handler after Init. On success with a device list, functions are enabled
        /// and ImagesAvailable is set from the list count. With a null list everything stays
        /// disabled. On failure, the no-SD-card message is shown and functions stay off.
        /// </summary>
        private void Initialized(bool aSuccess)
        {
            _initialized = aSuccess;
            if (_initialized)
            {
                if (_downloadHandler.FileInfoData == null)
                {
                    return;
                }

                if (_downloadHandler.FileInfoData.Count == 0)
                {
                    _dataContext.FunctionsActivated = _initialized;
                }
                _dataContext.FunctionsActivated = true;
                _dataContext.ImagesAvailable = _downloadHandler.FileInfoData.Count > 0;
                DisplayProgress(this, 0);
                return;
            }
            EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_NoSDCard);
        }
    }
}
