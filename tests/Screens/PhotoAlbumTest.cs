/*
 * Drives PhotoDownloadHandler against a fresh simulated CAN node in each test. Init creates the
 * PHOTOS folder and reports through OnInitialized, and AddPictures writes each image as a numbered
 * .jpg. ReadFileList reads the album list back and raises OnReadImageFiles, and a deletion frees a
 * name for reuse. An album list with a broken checksum reads as empty. The last test builds
 * PhotoAlbumManagerModel around an uninitialized main window, sets private fields by reflection to
 * mark it synchronized, and checks which images the device holds after synchronizing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using belviVel;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.ViewModels.Main;
using Prism.Services.Dialogs;
using DORRIFEN.Models.PhotoAlbum;
using DORRIFEN.Tests.Comm;
using Jalvetia.Econ.Core.Logic;
using NUnit.Framework;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The photo album on the chair as PhotoAlbumManagerModel keeps it: PhotoDownloadHandler through the
    /// program's PhotoAlbumDeviceAccess and GobexHandler on the simulated CAN bus.
    /// </summary>
    [TestFixture]
    public class PhotoAlbumTest 
    {
        /// <summary>
        /// Created in SetUp and disposed in TearDown, so each test gets its own node.
        /// </summary>
        private SimCanGobex _device;

        [SetUp]
        public void SetUp()
        {
            _device = new SimCanGobex();
        }

        [TearDown]
        public void TearDown()
        {
            _device.Dispose();
        }

        private PhotoDownloadHandler NewHandler()
        {
            // Every handler is built the same way, so ReadBack's new handler sees only what is
            // stored on the node, not what the first handler holds in memory.
            return new PhotoDownloadHandler { DeviceAccess = new PhotoAlbumDeviceAccess(), SetPhotoAlbumPath = "\\PHOTOS\\" };
        }

        /// <summary>
        /// Returns the list passed to OnReadImageFiles during ReadFileList; it stays null if the
        /// event is not raised before Wait returns.
        /// </summary>
        private List<ImageData> ReadBack()
        {
            List<ImageData> read = null;
            var handler = NewHandler();
            handler.OnReadImageFiles += list => read = list;
            handler.ReadFileList().Wait();
            return read;
        }

        [Test]
        public void TwoImagesWrittenToTheDeviceAreReadBack()
        {
            var handler = NewHandler();
            bool? initialized = null;
            handler.OnInitialized += ok => initialized = ok;
            handler.Init().Wait();
            Assert.AreEqual(true, initialized);
            Assert.IsTrue(_device.Node.Files.DirectoryExists("PHOTOS"));

            // The two images differ in length and byte pattern, so a swap or a cut file shows in
            // the later comparisons.
            var first = new ImageData { ImageName = "Garden", RawData = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray() };
            var second = new ImageData { ImageName = "Kitchen", RawData = Enumerable.Range(0, 500).Select(i => (byte)(i * 3)).ToArray() };
            Assert.IsTrue(handler.AddPictures(new List<ImageData> { first, second }).Result);
            // Names are numbered from 1 in list order: 1.jpg for the first image, 2.jpg for the
            // second.
            Assert.AreEqual("1.jpg", first.InternalFileName);
            Assert.AreEqual("2.jpg", second.InternalFileName);

            var read = ReadBack();
            CollectionAssert.AreEqual(new[] { "Garden", "Kitchen" }, read.Select(i => i.ImageName));
            CollectionAssert.AreEqual(first.RawData, read[0].RawData);
            CollectionAssert.AreEqual(second.RawData, read[1].RawData);
        }

        [Test]
        public void DeletedImageLeavesDeviceAndListAndItsNameIsReused()
        {
            var handler = NewHandler();
            handler.Init().Wait();
            handler.AddPictures(new List<ImageData>
            {
                new ImageData { ImageName = "A", RawData = new byte[20] },
                new ImageData { ImageName = "B", RawData = new byte[30] }
            }).Wait();

            // After 1.jpg is deleted only B remains; the next image added takes the freed name
            // 1.jpg rather than 3.jpg.
            Assert.IsTrue(handler.DeleteFileWithRefresh("1.jpg").Result);
            Assert.IsNull(_device.Node.Files.GetFile("PHOTOS/1.jpg"));
            CollectionAssert.AreEqual(new[] { "B" }, ReadBack().Select(i => i.ImageName));

            var again = new ImageData { ImageName = "C", RawData = new byte[40] };
            handler.AddPictures(new List<ImageData> { again }).Wait();
            Assert.AreEqual("1.jpg", again.InternalFileName);

            // DeleteAll also removes 2.jpg from the node and leaves an empty list.
            Assert.IsTrue(handler.DeleteAll().Result);
            Assert.AreEqual(0, ReadBack().Count);
            Assert.IsNull(_device.Node.Files.GetFile("PHOTOS/2.jpg"));
        }

        [Test]
        public void AlbumListWithWrongChecksumCountsAsEmpty()
        {
            var data = PhotoDownloadHandler.DoSerializePhotoalbumInfoData(new List<Photo> { new Photo { fileName = "1.jpg", displayText = "A" } });
            // Flipping every bit of the first byte breaks the checksum while 1.jpg stays on the
            // node, so the empty result comes from the list check alone.
            data[0] ^= 0xFF;
            _device.Node.Files.AddFile("PHOTOS/" + PhotoDownloadHandler.PhotoAlbumInfoFileName, data);
            _device.Node.Files.AddFile("PHOTOS/1.jpg", new byte[50]);

            Assert.AreEqual(0, ReadBack().Count);
        }

        /// <summary>
        /// The user answers every question with Yes.
        /// </summary>
        private sealed class AnswerYes : INotificationDialogService
        {
            public bool ShowDisclaimerDialog(bool confirmable) => true;
            public bool ShowRemoteConnectionDialog(out string channelName, out string sharedSecret) { channelName = sharedSecret = string.Empty; return false; }
            public void ShowWebUpdateDialog() { }
            public void ShowUserDetailsDialog() { }
            public void ShowSystemClockDialog() { }
            /// <summary>
            /// The callback overloads answer Yes at once and in the same call, so any confirmation
            /// the model asks for goes ahead without a window.
            /// </summary>
            public void ShowNotificationDialog(NotificationType type, string message, NotificationDialogButton buttons, Action<IDialogResult> callBack) => callBack?.Invoke(new DialogResult(ButtonResult.Yes));
            public void ShowNotificationDialog(NotificationType type, string message, NotificationDialogButton buttons) { }
            public void ShowNotificationDialog(NotificationType type, string message) { }
            public void ShowNotificationDialog(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters, NotificationDialogButton buttons) { }
            public void ShowNotificationDialog(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters, NotificationDialogButton buttons, Action<IDialogResult> callBack) => callBack?.Invoke(new DialogResult(ButtonResult.Yes));
            public void ShowNotification(NotificationType type, string message) { }
            public void ShowNotification(NotificationType type, Dictionary<NotificationDialogParameter, object> parameters) { }
            public void CloseNotification() { }
        }

        [Test]
        public void SynchronizingAfterOneImageIsRemovedAndAnotherAddedUploadsTheNewOne()
        {
            var device = NewHandler();
            device.Init().Wait();
            // The device starts with A as 1.jpg and B as 2.jpg.
            device.AddPictures(new List<ImageData> { new ImageData { ImageName = "A", RawData = new byte[8] }, new ImageData { ImageName = "B", RawData = new byte[8] } }).Wait();

            // Created for the proxy before the model and disposed in finally.
            var stateMachine = ProgrammerStateMachineHandler.CreateHandler(_device.Proxy);
            try
            {
                // GetUninitializedObject runs no constructor; the only field set is
                // _photoAlbumPath, by reflection.
                var mainWindow = (MainWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainWindowViewModel));
                typeof(MainWindowViewModel).GetField("_photoAlbumPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainWindow, "\\PHOTOS\\");
                var model = new PhotoAlbumManagerModel(mainWindow, new AnswerYes());
                // As after ReadPhotoAlbumFromDevice, whose picture display needs WPF imaging: the list
                // of the card is read and the album counts as synchronized.
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                ((PhotoDownloadHandler)typeof(PhotoAlbumManagerModel).GetField("_downloadHandler", flags).GetValue(model)).Init().Wait();
                typeof(PhotoAlbumManagerModel).GetField("_hasSynchronized", flags).SetValue(model, true);

                // The album as the screen shows it: 1.jpg kept, 2.jpg removed, a new picture added.
                model.Data.ImageDataList.Add(new EconImageData { ImageName = "A", RawData = new byte[8], InternalFileName = "1.jpg", IsSelected = true });
                // B is removed by its internal name 2.jpg and is never added to ImageDataList.
                model.RemoveImage(new EconImageData { ImageName = "B", InternalFileName = "2.jpg" });
                // Unlike A, C has no internal name yet; it is selected and enabled.
                model.Data.ImageDataList.Add(new EconImageData { ImageName = "C", RawData = Enumerable.Range(0, 40).Select(i => (byte)i).ToArray(), IsSelected = true, IsEnabled = true });

                model.SynchronizeDataOnDevice().Wait();

                // AreEquivalent ignores order, since this test does not fix the order of the list
                // read back.
                CollectionAssert.AreEquivalent(new[] { "A", "C" }, ReadBack().Select(i => i.ImageName));
            }
            finally
            {
                stateMachine.Dispose();
            }
        }
    }
}
