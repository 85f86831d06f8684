/*
 * Declares the Bluetooth device access on top of the monitor, bulk and communication interfaces it
 * inherits. BthProxy puts a BluetoothAccessory behind it and passes that to
 * GobexHandler.GetInstance, while BthProgrammerAccess reads and writes single Gobex values through
 * it and blocks on their completion handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using DORRIFEN.Core.Comm;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Jalvetia.Econ.Core.Comm;

namespace DORRIFEN.Communication.BluetoothAccess
{
    /// <summary>
    /// Device access over Bluetooth: discovery and connection of an X1 device, and the Gobex values,
    /// files and monitors the Gobex handler reaches through it.
    /// </summary>
    public interface IBluetoothAccess : IDisposable, IMonitorInterface, IBulkInterface, ICommunication
    {
        event EventHandler<string> CommunicationFatalError;

        void StartDiscovery(EventHandler<DiscoverDevicesEventArgs> blueDiscoverDevicesProgress, EventHandler<DiscoverDevicesEventArgs> blueDiscoverDevicesComplete);

        void StopDiscovery();

        bool Connect(BluetoothEndPoint endpoint, BluetoothDeviceInfo device);

        bool IsConnectedTo();

        void ConnectionCleanup();

        void StartReadFile(string path, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, CancellationToken cancelToken, bool useCaching);

        void StartWriteFile(Stream dataStream, string path, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, CancellationToken cancelToken);

        /// <summary>
        /// The handler order here is completed then progress, the reverse of StartReadFile and
        /// StartWriteFile, so check the order when passing them.
        /// </summary>
        void StartWriteByteArrayToAccessory(uint guid, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, MemoryStream data);

        bool DoDirectoryExist(string filePath);

        bool DoMakeDirectory(string directoryPath);
    }
}
