/*
 * Holds one remote parameter change as a plain settable record. The copying constructor fills
 * every property except UserId, which stays 0 unless it is set afterwards.
 */
using System;
using Jalvetia.Econ.Core.Comm.RemoteAccess;

namespace DORRIFEN.Data
{
    public class RemoteChangeLog
    {
        public DateTime Timestamp { get; set; }
        public String OldValue { get; set; }
        public String NewValue { get; set; }
        public Int32 UserId { get; set; }

        public String Parameter { get; set; }
        public UInt32 Guid { get; set; } 

        public RemoteChangeLog()
        {

        }

        /// <summary>
        /// data must not be null, because it is dereferenced at once.
        /// </summary>
        public RemoteChangeLog(Jalvetia.Econ.Core.Comm.RemoteAccess.ChangeLogData data)
        {
            Timestamp = data.Timestamp;
            OldValue = data.OldValue;
            NewValue = data.NewValue;
            Guid = data.Guid;
            Parameter = data.ParamName;
        }
    }
}
