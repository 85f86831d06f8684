using System;
using DORRIFEN.Logic;

namespace DORRIFEN.Communication.CanAccess
{
    /// <summary>
    /// Device access over CAN: the connectors hand it on, and reach the device through <see cref="Interface"/>.
    /// </summary>
    public class CanProxy : ICommunicationProxy, IDisposable
    {
        public CanProxy()
        {
            Interface = new CanDeviceAccess();
        }

        public CanDeviceAccess Interface { get; }

        public GobexHandler Gobex { get; private set; }

        public void CreateGobexHandler()
        {
            Gobex = GobexHandler.GetInstance(Interface);
        }

        public void Dispose()
        {
            Interface.Dispose();
        }
    }
}
