using System;

namespace DORRIFEN.Communication.CanAccess
{
    /// <summary>
    /// Device access over CAN: the connectors hand it on, and reach the device through <see cref="Interface"/>.
    /// </summary>
    public class CanProxy : IDisposable
    {
        public CanProxy()
        {
            Interface = new CanDeviceAccess();
        }

        public CanDeviceAccess Interface { get; }

        public void Dispose()
        {
            Interface.Dispose();
        }
    }
}
