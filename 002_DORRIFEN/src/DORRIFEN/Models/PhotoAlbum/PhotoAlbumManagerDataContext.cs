/*
 * Holds bindable view state for a photo album screen: flags for available functions, images and
 * export, a load progress value, and the list of image data. Every stored property goes through
 * Prism's SetProperty, which raises PropertyChanged only when the new value differs from the old
 * one. ImageDataListHasChanged stores nothing; it is recomputed on each read and raises no
 * notification of its own.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Models.PhotoAlbum
{
    public class PhotoAlbumManagerDataContext : BindableBase
    {
        private int _loadProgress;
        private bool _functionsActivated;
        private bool _imagesAvailable;
        private bool _imagesLoaded;
        private bool _exportAvailable;
        /// <summary>
        /// Starts as an empty collection, so ImageDataListHasChanged returns false before any list
        /// is assigned.
        /// </summary>
        private ObservableCollection<EconImageData> _imageDataList = new ObservableCollection<EconImageData>();

        public bool FunctionsActivated
        {
            get => _functionsActivated;
            set => SetProperty(ref _functionsActivated, value);
        }

        public bool ImagesAvailable
        {
            get => _imagesAvailable;
            set => SetProperty(ref _imagesAvailable, value);
        }

        public bool ImagesLoaded
        {
            get => _imagesLoaded;
            set => SetProperty(ref _imagesLoaded, value);
        }

        public bool ExportAvailable
        {
            get => _exportAvailable;
            set => SetProperty(ref _exportAvailable, value);
        }

        public int LoadProgress
        {
            get => _loadProgress;
            set => SetProperty(ref _loadProgress, value);
        }

        public ObservableCollection<EconImageData> ImageDataList
        {
            get => _imageDataList;
            // Replacing the whole collection notifies here. Adding or removing items is reported
            // by the ObservableCollection itself, not by this property.
            set => SetProperty(ref _imageDataList, value);
        }

        public bool ImageDataListHasChanged
        {
            get
            {
                // Stops at the first item whose HasChanged is true. An empty list yields false,
                // and a binding reading this property is not told when an item's flag changes.
                foreach (EconImageData data in _imageDataList)
                {
                    if (data.HasChanged)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
