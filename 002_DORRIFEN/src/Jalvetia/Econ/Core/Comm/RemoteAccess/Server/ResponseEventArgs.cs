/*
 * Event arguments that carry the raw bytes of a response.
 */
using System;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{
    public class ResponseEventArgs : EventArgs
    {
        public ResponseEventArgs()
        {
        }

        public byte[] Data { get; set; }
    }
}
