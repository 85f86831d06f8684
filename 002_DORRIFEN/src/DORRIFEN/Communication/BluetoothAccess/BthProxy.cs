using System;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using InTheHand.Net.Bluetooth;
using Jalvetia.Econ.Core.Utilities.Caching;

namespace DORRIFEN.Communication.BluetoothAccess
{
    /// <summary>
    /// The Bluetooth session a connector hands to the main window: the device access and the Gobex
    /// handler that reads and writes the controller through it.
    /// </summary>
    public class BthProxy : ICommunicationProxy, IDisposable
    {
        public IBluetoothAccess Interface { get; private set; }

        public GobexHandler Gobex { get; private set; }

        public void CreateInterface(BluetoothRadio radio, EventHandler<EventArgs> onDisconnected, IEconCaching caching,
            INotificationDialogService notificationDialogService)
        {
            Interface = new BluetoothAccessory(radio, onDisconnected, caching, notificationDialogService);
            Gobex = GobexHandler.GetInstance(Interface);
        }

        public void Dispose()
        {
            Interface?.Dispose();
        }
    }
}
