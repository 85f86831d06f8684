/*
 * Provides an event wait handle whose timed wait can be extended. Calling ExtendWaitPeriod, which
 * MessageHandler does on each progress message, makes the next timed-out wait start over with the
 * same timeout.
 */
using System.Threading;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public class ExtendedEventWaitHandle : EventWaitHandle
    {
        private bool extendTimeout;

        public ExtendedEventWaitHandle(bool initialState, EventResetMode eventResetMode) : base(initialState, eventResetMode) { }

        /// <summary>
        /// On timeout with the flag set, the flag is cleared and the wait repeats, so each
        /// ExtendWaitPeriod call buys at most one extra period: one call with 5000 ms allows up to
        /// 10000 ms in total.
        /// </summary>
        public override bool WaitOne(int timeout)
        {
            bool success = base.WaitOne(timeout);
            if (!success)
            {
                if (extendTimeout)
                {
                    extendTimeout = false;
                    return WaitOne(timeout); // extend wait period
                }
                else
                    return false;
            }
            else
                return true;
        }

        public void ExtendWaitPeriod()
        {
            extendTimeout = true;
        }
    }
}
