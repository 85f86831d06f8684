using System.ComponentModel;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    /// <summary>
    /// Background worker of the device communication; its subclasses extend cancelling (to stop a
    /// blocking read) and disposing (to release their streams and reply handlers).
    /// </summary>
    public class EconBackgroundWorker : BackgroundWorker
    {
        public new virtual void CancelAsync()
        {
            base.CancelAsync();
        }

        public new virtual void Dispose()
        {
            base.Dispose();
        }
    }
}
