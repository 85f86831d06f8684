using System;
using System.Threading;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace Jalvetia.Econ.Core.Cloud.DataObjects.Response.Push
{
    /// <summary>
    /// Owns a Gobex lock lease until the operation's callback arrives or the timeout passes,
    /// whichever comes first. The first of TryComplete, the timeout and Dispose releases the lease;
    /// only TryComplete's first call returns true, and only the timeout runs the timeout action.
    /// </summary>
    public sealed class GobexCallbackLockGuard : IDisposable
    {
        private readonly GobexLockLease _lockLease;
        private readonly string _operationName;
        private readonly Action _timeoutAction;
        private readonly Timer _timer;
        private int _finished;

        public GobexCallbackLockGuard(GobexLockLease lockLease, string operationName, int timeoutMs, Action timeoutAction)
        {
            _lockLease = lockLease;
            _operationName = operationName;
            _timeoutAction = timeoutAction;
            _timer = new Timer(_ => OnTimeout(), null, timeoutMs, Timeout.Infinite);
        }

        public bool TryComplete()
        {
            return Finish();
        }

        public void Dispose()
        {
            Finish();
        }

        private void OnTimeout()
        {
            if (Finish())
            {
                EconLogger.Log.Warn($"Gobex callback timed out. Operation={_operationName}");
                _timeoutAction?.Invoke();
            }
        }

        private bool Finish()
        {
            if (Interlocked.Exchange(ref _finished, 1) != 0)
            {
                return false;
            }

            _timer?.Dispose();
            _lockLease.Dispose();
            return true;
        }
    }
}
