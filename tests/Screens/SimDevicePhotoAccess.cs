using System;
using System.Threading.Tasks;
using CanOpenSim;
using DORRIFEN.Communication.CanAccess;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Tests.Comm;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The photo album's device access (IPhotoDownloadDeviceAccess) on the simulated CAN bus with
    /// one X1 node (SimCanGobex), through the program's CanDeviceAccess file transfer. The program hands these
    /// calls to GobexHandler, whose constructor needs the WPF App, so tests reach the same file
    /// transfer one step lower.
    /// </summary>
    public sealed class SimDevicePhotoAccess : IPhotoDownloadDeviceAccess, IDisposable
    {
        private readonly SimCanGobex _bus = new SimCanGobex();

        public SimNode Node => _bus.Node;

        public CanDeviceAccess Can => _bus.Proxy.Interface;

        public Task<bool> DeleteFileAsync(string aListPath) => Task.Run(() => Can.DeleteFile(aListPath));

        public Task<bool> RemoveDirectory(string aFilePath) => Task.Run(() => Can.RemoveDirectory(aFilePath));

        public Task<byte[]> ReadFileAsync(string aListPath, EventHandler<int> aProgress, bool useCaching) => Can.DoReadFile(aListPath, useCaching);

        public Task<bool> DirectoryExist(string aFilePath) => Task.Run(() => Can.DoDirectoryExist(aFilePath, Can.LogicalMasterDev));

        public Task<bool> MakeDirectory(string aFilePath) => Task.Run(() => Can.DoMakeDirectory(aFilePath, Can.LogicalMasterDev));

        public Task<bool> WriteFileAsync(string aListPath, byte[] aData, EventHandler<int> aProgress) => Task.Run(() => Can.DoWriteFile(aListPath, aData, Can.LogicalMasterDev));

        public void Dispose()
        {
            _bus.Dispose();
        }
    }
}
