using System;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// A change made on the chair during a remote session: the GUID, and the
    /// values before and after as text.
    /// </summary>
    public class ChangeLogData
    {
        public DateTime Timestamp { get; set; }

        public uint Guid { get; set; }

        public string ParamName { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public ActionType Action { get; set; }
    }
}
