/*
 * Implements IPhotoDownloadDeviceAccess by passing each file and directory call unchanged to the
 * GobexHandler singleton. It returns that handler's task directly, so callers await the device
 * operation itself.
 */
using System;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Models.PhotoAlbum
{
    public class PhotoAlbumDeviceAccess : IPhotoDownloadDeviceAccess
    {
        private readonly GobexHandler _gobexHandler;

        public PhotoAlbumDeviceAccess()
        {
            // Fetched once at construction, so every call on this object goes through this one
            // handler instance.
            _gobexHandler = GobexHandler.GetInstance();
        }

        public System.Threading.Tasks.Task<bool> DeleteFileAsync(string aListPath)
        {
            return _gobexHandler.DeleteFileAsync(aListPath);
        }

        public System.Threading.Tasks.Task<bool> RemoveDirectory(string aFilePath)
        {
            return _gobexHandler.RemoveDirectory(aFilePath);
        }

        /// <summary>
        /// aProgress and useCaching pass straight through, so GobexHandler alone decides how
        /// progress is reported and whether a cached copy is used.
        /// </summary>
        public System.Threading.Tasks.Task<byte[]> ReadFileAsync(string aListPath, EventHandler<int> aProgress, bool useCaching)
        {
            return _gobexHandler.ReadFileAsync(aListPath, aProgress, useCaching);
        }

        public System.Threading.Tasks.Task<bool> DirectoryExist(string aFilePath)
        {
            // This is the only method whose handler counterpart has a different name:
            // DirectoryExist maps to IsDirectoryExisting.
            return _gobexHandler.IsDirectoryExisting(aFilePath);
        }

        public System.Threading.Tasks.Task<bool> MakeDirectory(string aFilePath)
        {
            return _gobexHandler.MakeDirectory(aFilePath);
        }

        public System.Threading.Tasks.Task<bool> WriteFileAsync(string aListPath, byte[] aData, EventHandler<int> aProgress)
        {
            return _gobexHandler.WriteFileAsync(aListPath, aData, aProgress);
        }
    }
}
