/*
 * Serves IPhotoDownloadDeviceAccess by forwarding each call, arguments unchanged, to the
 * GobexHandler obtained in the constructor. The handler's task is returned as is, so results,
 * progress reports and failures all come from the handler.
 */
using System.Threading.Tasks;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Logic
{
    public class PhotoAlbumDeviceAccess : IPhotoDownloadDeviceAccess
    {
        /// <summary>
        /// The gobex handler
        /// </summary>
        private GobexHandler _gobexHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoAlbumDeviceAccess"/> class.
        /// </summary>
        public PhotoAlbumDeviceAccess()
        {
            // Every instance uses whatever object GetInstance returns at construction.
            _gobexHandler = GobexHandler.GetInstance();
        }

        public Task<bool> DeleteFileAsync(string aListPath)
        {
            return _gobexHandler.DeleteFileAsync(aListPath);
        }

        public Task<bool> RemoveDirectory(string aFilePath)
        {
            return _gobexHandler.RemoveDirectory(aFilePath);
        }
        /// <summary>
        /// The progress callback and useCaching go straight to the handler, and this class does no
        /// caching itself.
        /// </summary>
        public Task<byte[]> ReadFileAsync(string aListPath, System.EventHandler<int> aProgress, bool useCaching)
        {
            return _gobexHandler.ReadFileAsync(aListPath, aProgress, useCaching);
        }

        /// <summary>
        /// The interface name DirectoryExist maps onto the handler's IsDirectoryExisting.
        /// </summary>
        public Task<bool> DirectoryExist(string aFilePath)
        {
            return _gobexHandler.IsDirectoryExisting(aFilePath);
        }

        public Task<bool> MakeDirectory(string aFilePath)
        {
            return _gobexHandler.MakeDirectory(aFilePath);
        }

        public Task<bool> WriteFileAsync(string aListPath, byte[] aData, System.EventHandler<int> aProgress)
        {
            return _gobexHandler.WriteFileAsync(aListPath, aData, aProgress);
        }
    }
}
