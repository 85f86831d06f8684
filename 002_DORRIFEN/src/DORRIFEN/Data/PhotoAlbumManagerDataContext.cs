/*
 * View model whose fields are exposed as bindable properties: progress, four status flags, four
 * strings named for buttons and an image collection. Each setter raises OnPropertyChanged, even
 * when the new value equals the old one.
 */
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Logic;
using DORRIFEN.ViewModels;
using System.Collections.ObjectModel;

namespace DORRIFEN.Data
{
    public class PhotoAlbumManagerDataContext : BaseViewModel
    {
        private string _cancelTxt;
        private string _btnUpload;
        private string _btnOpenFile;
        private string _btnDelete;
        private int _loadProgress;
        private bool _functionsActivated;
        private bool _imagesAvailable;
        private bool _imagesLoaded;
        private bool _exportAvailable;
        /// <summary>
        /// Starts as an empty collection, so bindings see a list that is not null before any
        /// assignment.
        /// </summary>
        private ObservableCollection<EconImageData> _imageDataList = new ObservableCollection<EconImageData>();

        /// <summary>
        /// Plain auto-property, so unlike the other properties it raises no change notification
        /// when set.
        /// </summary>
        public PhotoAlbumManagerControlCommandParam PhotoAlbumManagerControlCommandParameter { get; set; }
        public bool FunctionsActivated
        {
            get => _functionsActivated;
            set
            {
                _functionsActivated = value;
                OnPropertyChanged(nameof(FunctionsActivated));
            }
        }
        public bool ImagesAvailable
        {
            get => _imagesAvailable;
            set
            {
                _imagesAvailable = value;
                OnPropertyChanged(nameof(ImagesAvailable));
            }
        }
        public bool ImagesLoaded
        {
            get => _imagesLoaded;
            set
            {
                _imagesLoaded = value;
                OnPropertyChanged(nameof(ImagesLoaded));
            }
        }
        public bool ExportAvailable
        {
            get => _exportAvailable;
            set
            {
                _exportAvailable = value;
                OnPropertyChanged(nameof(ExportAvailable));
            }
        }
        /// <summary>
        /// Has no range check here, so any int value is stored and passed to bindings as given.
        /// </summary>
        public int LoadProgress
        {
            get => _loadProgress;
            set
            {
                _loadProgress = value;
                OnPropertyChanged(nameof(LoadProgress));
            }
        }
        public string Btn_Cancel
        {
            get => _cancelTxt;
            set
            {
                _cancelTxt = value;
                OnPropertyChanged(nameof(Btn_Cancel));
            }
        }
        public string Btn_Upload
        {
            get => _btnUpload;
            set
            {
                _btnUpload = value;
                OnPropertyChanged(nameof(Btn_Upload));
            }
        }
        public string Btn_OpenFile
        {
            get => _btnOpenFile;
            set
            {
                _btnOpenFile = value;
                OnPropertyChanged(nameof(Btn_OpenFile));
            }
        }
        public string Btn_Delete
        {
            get => _btnDelete;
            set
            {
                _btnDelete = value;
                OnPropertyChanged(nameof(Btn_Delete));
            }
        }
        /// <summary>
        /// Replacing the collection raises a property change. Adding or removing items inside it is
        /// announced by ObservableCollection's own collection-change events instead.
        /// </summary>
        public ObservableCollection<EconImageData> ImageDataList
        {
            get => _imageDataList;
            set
            {
                _imageDataList = value;
                OnPropertyChanged(nameof(ImageDataList));
            }
        }
    }
}
