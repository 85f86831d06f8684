/*
 * Event data for a connection-quality report: client and server ping times, send and receive
 * bitrates, and a quality rating. Both bitrates start at int.MaxValue until a measurement replaces
 * them.
 */
using System;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public class ConnectionQualityEventArgs : EventArgs
    {
        public int Ping { get; set; }

        public int PingServer { get; set; }

        public double SendBitrate { get; set; }

        public double ReceiveBitrate { get; set; }

        public ConnectionQuality Quality { get; set; }

        public ConnectionQualityEventArgs()
        {
            this.SendBitrate = int.MaxValue;
            this.ReceiveBitrate = int.MaxValue;
        }
    }
}
