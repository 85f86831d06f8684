/*
 * Pairs a progress value with the correlation id of the request it reports on.
 */
using System;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progress, string correlationId)
        {
            this.Progress = progress;
            this.CorrelationId = correlationId;
        }

        public int Progress { get; set; }
        public string CorrelationId { get; set; }
    }
}
