/*
 * Asynchronous file and directory operations on a device: reading and writing with int progress,
 * deleting, removing, checking and making directories, each returning a task.
 */
namespace Jalvetia.Econ.Core.Logic
{
    using System;
    using System.Threading.Tasks;

    public interface IPhotoDownloadDeviceAccess
    {
        Task<bool> DeleteFileAsync(string aListPath);

        Task<bool> RemoveDirectory(string aFilePath);

        Task<byte[]> ReadFileAsync(string aListPath, EventHandler<int> aProgress, bool useCaching);

        Task<bool> DirectoryExist(string aFilePath);

        Task<bool> MakeDirectory(string aFilePath);

        Task<bool> WriteFileAsync(string aListPath, byte[] aData, EventHandler<int> aProgress);
    }
}
