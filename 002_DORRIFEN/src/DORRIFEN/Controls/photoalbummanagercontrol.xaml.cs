/*
 * Wraps the photo album presenter in a WPF user control. The constructor builds the presenter over
 * this control's Panel and takes the presenter's data context as its own. It also re-raises the
 * presenter's progress, progress text and transfer start/stop events, so a parent subscribes to
 * the control alone. Reading images from the device waits for the Loaded event, and Dispose passes
 * on to the presenter's asynchronous Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;

// ReSharper disable RedundantExtendsListEntry
namespace DORRIFEN.Controls
{
    public partial class PhotoAlbumManagerControl : UserControl, IDisposable
    {
        private PhotoAlbumManagerDialogPresenter _PhotoAlbumManagerDialogPresenter;

        public event ProgressEvent OnTransferProgress;
        public event EventHandler OnStartImageTransfer;
        public event EventHandler OnStopImageTransfer;
        public event ProgressInfoEvent OnProgressInfo;

        /// <summary>
        /// A null state machine handler makes the presenter treat itself as unconnected.
        /// LoadFromDevice then does nothing, and Dispose skips synchronization.
        /// </summary>
        public PhotoAlbumManagerControl(ProgrammerStateMachineHandler aProgrammerStateMachineHandler, string aPhotoalbumPath, INotificationDialogService notificationDialogService)
        {
            InitializeComponent();
            _PhotoAlbumManagerDialogPresenter = new PhotoAlbumManagerDialogPresenter(aProgrammerStateMachineHandler, Panel, aPhotoalbumPath, notificationDialogService);
            _PhotoAlbumManagerDialogPresenter.OnTransferProgress += InvokeProgressEvent;
            _PhotoAlbumManagerDialogPresenter.OnStartImageTransfer += InvokeStartLoadImagesEvent;
            _PhotoAlbumManagerDialogPresenter.OnStopImageTransfer += InvokeStopLoadImagesEvent;
            _PhotoAlbumManagerDialogPresenter.OnProgressInfo += InvokeProgressInfoEvent;
            DataContext = _PhotoAlbumManagerDialogPresenter.GetDataContext;

            Loaded += InvokeLoadImagesFromDevice;
        }

        /// <summary>
        /// This is async void, so the caller's Dispose returns at the first await, before the
        /// presenter's synchronize step finishes.
        /// </summary>
        public async void Dispose()
        {
            await _PhotoAlbumManagerDialogPresenter.Dispose();
        }

        private void InvokeLoadImagesFromDevice(object sender, RoutedEventArgs e)
        {
            _PhotoAlbumManagerDialogPresenter.LoadFromDevice();
        }

        private void InvokeProgressEvent(int aProgress)
        {
            OnTransferProgress?.Invoke(aProgress);
        }

        private void InvokeStopLoadImagesEvent(object sender, EventArgs e)
        {
            OnStopImageTransfer?.Invoke(sender, e);
        }

        private void InvokeStartLoadImagesEvent(object sender, EventArgs e)
        {
            OnStartImageTransfer?.Invoke(sender, e);
        }

        private void InvokeProgressInfoEvent(string aProgressinfo)
        {
            OnProgressInfo?.Invoke(aProgressinfo);
        }
    }
}
