using System;
using System.Threading;
using System.Threading.Tasks;
using CanOpenSim;
using DORRIFEN.Communication.CanAccess;
using GalviTix.CanOpen;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The photo album's device access (IPhotoDownloadDeviceAccess) on the simulated CAN bus with
    /// one X1 node, through the program's CanDeviceAccess file transfer. The program hands these
    /// calls to GobexHandler, whose constructor needs the WPF App, so tests reach the same file
    /// transfer one step lower.
    /// </summary>
    public sealed class SimDevicePhotoAccess : IPhotoDownloadDeviceAccess, IDisposable
    {
        private readonly CanProxy _proxy;

        public SimDevicePhotoAccess()
        {
            Node = SimBus.AddX1Node(2);
            var handle = new ManualResetEvent(false);
            PortStack.ConfigureNode(49, false, CanDriverApi.CONN_SIM, 0);
            PortStack.OpenCanDriver(1000);
            PortStack.StartCanOpenStack();
            PortStack.RunCanOpenStack(handle);
            CanJobDispatcher.Start(handle);
            PortStack.OpenSdoSession(2, out var session);
            CanJobDispatcher.AddSession(session);
            _proxy = new CanProxy();
            _proxy.Interface.LogicalMasterDev = new X1NetTopoDevice { Session = session };
        }

        public SimNode Node { get; }

        public CanDeviceAccess Can => _proxy.Interface;

        public Task<bool> DeleteFileAsync(string aListPath) => Task.Run(() => Can.DeleteFile(aListPath));

        public Task<bool> RemoveDirectory(string aFilePath) => Task.Run(() => Can.RemoveDirectory(aFilePath));

        public Task<byte[]> ReadFileAsync(string aListPath, EventHandler<int> aProgress, bool useCaching) => Can.DoReadFile(aListPath, useCaching);

        public Task<bool> DirectoryExist(string aFilePath) => Task.Run(() => Can.DoDirectoryExist(aFilePath, Can.LogicalMasterDev));

        public Task<bool> MakeDirectory(string aFilePath) => Task.Run(() => Can.DoMakeDirectory(aFilePath, Can.LogicalMasterDev));

        public Task<bool> WriteFileAsync(string aListPath, byte[] aData, EventHandler<int> aProgress) => Task.Run(() => Can.DoWriteFile(aListPath, aData, Can.LogicalMasterDev));

        public void Dispose()
        {
            _proxy.Dispose();
            PortStack.StopCanOpenStack();
            SimBus.Clear();
        }
    }
}
