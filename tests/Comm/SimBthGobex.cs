extern alias sim;

using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using DORRIFEN.Communication.BluetoothAccess;
using Jalvetia.Econ.Core.Comm.Bluetooth;
using sim::X1DeviceSim;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// The program's BluetoothAccessory, joined to GobexHandler as GetInstance(IBluetoothAccess) joins it,
    /// with its connection's stream (what IBluetoothAccess.Connect sets from the radio's socket) on an
    /// in-memory link to the simulated X1 device. No radio is made, so IsConnectedTo stays false and the
    /// GobexHandler paths that ask it first are reached through the accessory itself.
    /// </summary>
    public sealed class SimBthGobex : IDisposable
    {
        public SimBthGobex()
        {
            DuplexPipe.Create(out var programEnd, out var deviceEnd);
            Device = new X1Device(deviceEnd);
            Accessory = (BluetoothAccessory)RuntimeHelpers.GetUninitializedObject(typeof(BluetoothAccessory));
            typeof(BluetoothAccessory).GetProperty("BthStream", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Accessory, new EconStreamWin(programEnd));
            GobexHandlerInstance.Install(("_btAccess", Accessory));
        }

        public X1Device Device { get; }

        public BluetoothAccessory Accessory { get; }

        public void Dispose()
        {
            GobexHandlerInstance.Uninstall();
            Device.Dispose();
        }
    }
}
