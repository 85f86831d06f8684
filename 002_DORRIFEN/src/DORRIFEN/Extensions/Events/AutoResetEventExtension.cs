namespace DORRIFEN.Extensions.Events
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using Jalvetia.Econ.Core.Utilities.Logging;

    /// <summary>
    /// Auto reset event extension
    /// </summary>
    public static class AutoResetEventExtension
    {
        /// <summary>
        /// Never set in this class, so tracing stays off unless changed elsewhere.
        /// </summary>
        private static bool _isActive;

        /// <summary>
        /// Waits the one debug.
        /// </summary>
        /// <param name="resetEvent">The reset event.</param>
        /// <returns>T/F</returns>
        public static bool WaitOneDebug(this AutoResetEvent resetEvent)
        {
            if (_isActive)
            {
                // Frame 1 is the caller of this helper and frame 2 its caller, giving
                // "outer-->caller"; frame 2 may be missing, hence the null check.
                StackTrace st = new StackTrace();
                EconLogger.Log.Trace("AutoResetEvent: " + st.GetFrame(2)?.GetMethod().Name + "-->" + st.GetFrame(1).GetMethod().Name + " - WaitOne()");
            }

            // The wait itself runs whether or not tracing is active.
            return resetEvent.WaitOne();
        }

        /// <summary>
        /// Waits the one debug.
        /// </summary>
        /// <param name="resetEvent">The reset event.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>T/F</returns>
        public static bool WaitOneDebug(this AutoResetEvent resetEvent, int timeout)
        {
            if (_isActive)
            {
                StackTrace st = new StackTrace();
                EconLogger.Log.Trace("AutoResetEvent: " + st.GetFrame(2)?.GetMethod().Name + "-->" + st.GetFrame(1).GetMethod().Name + " - WaitOne(timeout)");
            }

            // Timeout in milliseconds; -1 waits indefinitely, and false means it timed out.
            return resetEvent.WaitOne(timeout);
        }

        /// <summary>
        /// Waits the one debug.
        /// </summary>
        /// <param name="resetEvent">The reset event.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>T/F</returns>
        public static bool WaitOneDebug(this AutoResetEvent resetEvent, TimeSpan timeout)
        {
            if (_isActive)
            {
                StackTrace st = new StackTrace();
                EconLogger.Log.Trace("AutoResetEvent: " + st.GetFrame(2)?.GetMethod().Name + "-->" + st.GetFrame(1).GetMethod().Name + " - WaitOne(timeout)");
            }

            // TimeSpan overload with the same trace text as the millisecond version.
            return resetEvent.WaitOne(timeout);
        }

        /// <summary>
        /// Sets the debug.
        /// </summary>
        /// <param name="resetEvent">The reset event.</param>
        /// <returns>T/F</returns>
        public static bool SetDebug(this AutoResetEvent resetEvent)
        {
            if (_isActive)
            {
                StackTrace st = new StackTrace();
                EconLogger.Log.Trace("AutoResetEvent: " + st.GetFrame(2)?.GetMethod().Name + "-->" + st.GetFrame(1).GetMethod().Name + " - Set()");
            }

            // Set releases at most one waiting thread, then the event resets automatically.
            return resetEvent.Set();
        }

        /// <summary>
        /// Resets the debug.
        /// </summary>
        /// <param name="resetEvent">The reset event.</param>
        /// <returns>T/F</returns>
        public static bool ResetDebug(this AutoResetEvent resetEvent)
        {
            if (_isActive)
            {
                StackTrace st = new StackTrace();
                EconLogger.Log.Trace("AutoResetEvent: " + st.GetFrame(2)?.GetMethod().Name + "-->" + st.GetFrame(1).GetMethod().Name + " - Reset()");
            }

            // Reset clears a signal that no waiter has consumed yet.
            return resetEvent.Reset();
        }
    }
}
