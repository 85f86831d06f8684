using System;
using System.Threading;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace Jalvetia.Econ.Core.Cloud.DataObjects.Response.Push
{
    /// <summary>
    /// Holds the Gobex lock that was taken for one operation and gives it back on Dispose. Only the
    /// first Dispose sets the lock again, so a lease can be disposed on several paths.
    /// </summary>
    public sealed class GobexLockLease : IDisposable
    {
        private readonly string _operationName;
        private AutoResetEvent _gobexLock;

        public GobexLockLease(AutoResetEvent gobexLock, string operationName)
        {
            _gobexLock = gobexLock;
            _operationName = operationName;
        }

        public void Dispose()
        {
            var gobexLock = Interlocked.Exchange(ref _gobexLock, null);
            if (gobexLock != null)
            {
                gobexLock.Set();
                EconLogger.Log.Trace($"Gobex lock released. Operation={_operationName}");
            }
        }
    }
}
