/*
 * Reports user inactivity from a one-second timer whose handler measures idle time and raises a
 * warning event and then a timeout event. Idle time is the time since Start; on Windows it is cut
 * down to the time since the last keyboard or mouse input when that is shorter. Start must be
 * called to set the reference time and begin ticking. The handler runs on a timer thread, so
 * subscribers are called off the UI thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;

namespace DORRIFEN.Logic.CloudService
{
    /// <summary>
    /// Watches how long the user has given no input (keyboard or mouse, on Windows; elsewhere the
    /// time since Start) and raises a warning and then a timeout. Each is raised once per idle
    /// period; new input starts a new period.
    /// </summary>
    public class IdleServiceProvider
    {
        private readonly TimeSpan _idleTimeout;
        private readonly TimeSpan _warningTimeout;
        private readonly Timer _timer = new Timer(1000);
        private DateTime _started;
        private bool _warned;

        public IdleServiceProvider(TimeSpan idleTimeout, TimeSpan warningTimeout)
        {
            _idleTimeout = idleTimeout;
            _warningTimeout = warningTimeout;
            _timer.Elapsed += (sender, e) => CheckIdle();
        }

        public event EventHandler IdleTimeout;

        public event EventHandler IdleWarningTimeout;

        public void Start()
        {
            // Calling Start again resets the reference time, so the idle count begins anew.
            _started = DateTime.Now;
            _warned = false;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private void CheckIdle()
        {
            var idle = DateTime.Now - _started;
            if (OperatingSystem.IsWindows())
            {
                // GetLastInputInfo requires Size to be filled in before the call.
                var info = new LastInputInfo { Size = (uint)Marshal.SizeOf<LastInputInfo>() };
                if (GetLastInputInfo(ref info))
                {
                    // Unsigned subtraction survives the tick counter wrapping, e.g. 704 -
                    // 4294967000 wraps to 1000 ms.
                    var sinceInput = TimeSpan.FromMilliseconds((uint)Environment.TickCount - info.Time);
                    // Taking the smaller value means both new input and a new Start restart the
                    // idle count.
                    idle = sinceInput < idle ? sinceInput : idle;
                }
            }

            // IdleTimeout has no flag, so it is raised on every tick while idle stays at or above
            // the timeout.
            if (idle >= _idleTimeout)
            {
                IdleTimeout?.Invoke(this, EventArgs.Empty);
            }
            else if (idle >= _warningTimeout)
            {
                if (!_warned)
                {
                    _warned = true;
                    IdleWarningTimeout?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                // Clearing the flag once idle falls below the warning threshold lets the next idle
                // period warn again.
                _warned = false;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LastInputInfo
        {
            public uint Size;
            public uint Time;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LastInputInfo info);
    }
}
