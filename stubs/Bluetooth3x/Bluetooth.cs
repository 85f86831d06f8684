// Stands in for the 32feet.NET 3.x Bluetooth API (InTheHand.Net, InTheHand.Net.Bluetooth,
// InTheHand.Net.Sockets), which no registry serves: the members the program calls, each handing on
// to InTheHand.Net.Bluetooth 4.2.5.
extern alias InTheHand4;

namespace InTheHand.Net
{
    using System;
    using System.Net;
    using V4 = InTheHand4::InTheHand.Net;

    /// <summary>
    /// A Bluetooth address and service, as 3.x names it.
    /// </summary>
    public class BluetoothEndPoint : EndPoint
    {
        public BluetoothEndPoint(V4.BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        public V4.BluetoothAddress Address { get; }

        public Guid Service { get; }

        internal V4.BluetoothEndPoint ToV4() => new V4.BluetoothEndPoint(Address, Service);
    }
}

namespace InTheHand.Net.Bluetooth
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using InTheHand.Net.Sockets;
    using V4 = InTheHand4::InTheHand.Net;

    /// <summary>
    /// The local radio; 3.x's PrimaryRadio is 4.x's default radio (null when the machine has none).
    /// </summary>
    public class BluetoothRadio
    {
        private readonly V4.Bluetooth.BluetoothRadio _radio;

        private BluetoothRadio(V4.Bluetooth.BluetoothRadio radio)
        {
            _radio = radio;
        }

        public static BluetoothRadio PrimaryRadio
        {
            get
            {
                var radio = V4.Bluetooth.BluetoothRadio.Default;
                return radio == null ? null : new BluetoothRadio(radio);
            }
        }

        public V4.BluetoothAddress LocalAddress => _radio.LocalAddress;
    }

    public static class BluetoothService
    {
        public static readonly Guid SerialPort = V4.Bluetooth.BluetoothService.SerialPort;

        /// <summary>
        /// The RFCOMM protocol UUID (0x0003 on the Bluetooth base UUID).
        /// </summary>
        public static readonly Guid RFCommProtocol = new Guid("00000003-0000-1000-8000-00805F9B34FB");
    }

    public class DiscoverDevicesEventArgs : AsyncCompletedEventArgs
    {
        public DiscoverDevicesEventArgs(BluetoothDeviceInfo[] devices, Exception error, object userState)
            : base(error, false, userState)
        {
            Devices = devices;
        }

        public BluetoothDeviceInfo[] Devices { get; }
    }

    /// <summary>
    /// Discovers devices in the background: DiscoverDevicesProgress, then DiscoverDevicesComplete,
    /// each with the devices found. 4.x has no filter flags, so they are not applied.
    /// </summary>
    public class BluetoothComponent : IDisposable
    {
        private readonly BluetoothClient _client;

        public BluetoothComponent(BluetoothClient client)
        {
            _client = client;
        }

        public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesProgress;

        public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesComplete;

        public void DiscoverDevicesAsync(int maxDevices, bool authenticated, bool remembered, bool unknown, bool discoverableOnly, object state)
        {
            Task.Run(() =>
            {
                BluetoothDeviceInfo[] devices = null;
                Exception error = null;
                try
                {
                    devices = _client.DiscoverDevices(maxDevices);
                    DiscoverDevicesProgress?.Invoke(this, new DiscoverDevicesEventArgs(devices, null, state));
                }
                catch (Exception ex)
                {
                    error = ex;
                }

                DiscoverDevicesComplete?.Invoke(this, new DiscoverDevicesEventArgs(devices ?? new BluetoothDeviceInfo[0], error, state));
            });
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}

namespace InTheHand.Net.Sockets
{
    using System;
    using System.Linq;
    using System.Net.Sockets;
    using V4 = InTheHand4::InTheHand.Net;

    public class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(V4.Sockets.BluetoothDeviceInfo device)
        {
            Device = device;
        }

        internal V4.Sockets.BluetoothDeviceInfo Device { get; }

        public V4.BluetoothAddress DeviceAddress => Device.DeviceAddress;

        public string DeviceName => Device.DeviceName;

        public bool Authenticated => Device.Authenticated;
    }

    /// <summary>
    /// An RFCOMM client. 3.x bound it to a local end point; 4.x always uses the default radio, so
    /// the local end point is only checked for being given.
    /// </summary>
    public class BluetoothClient : IDisposable
    {
        private readonly V4.Sockets.BluetoothClient _client = new V4.Sockets.BluetoothClient();

        public BluetoothClient()
        {
        }

        public BluetoothClient(BluetoothEndPoint localEP)
        {
            if (localEP == null)
            {
                throw new ArgumentNullException(nameof(localEP));
            }
        }

        public Socket Client => _client.Client;

        public bool Connected => _client.Connected;

        /// <summary>
        /// The end point this client connected to.
        /// </summary>
        public BluetoothEndPoint RemoteEndPoint { get; private set; }

        public void Connect(BluetoothEndPoint remoteEP)
        {
            _client.Connect(remoteEP.ToV4());
            RemoteEndPoint = remoteEP;
        }

        public NetworkStream GetStream() => _client.GetStream();

        internal BluetoothDeviceInfo[] DiscoverDevices(int maxDevices)
            => _client.DiscoverDevices(maxDevices).Select(d => new BluetoothDeviceInfo(d)).ToArray();

        public void Dispose() => _client.Dispose();
    }
}
