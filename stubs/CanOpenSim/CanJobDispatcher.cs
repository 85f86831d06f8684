// Stands in for the CANopen stack and CAN adapter: the dispatcher that runs the SDO jobs of the sessions added to it.
using System.Collections.Generic;
using System.Threading;

namespace GalviTix.CanOpen
{
    public static class CanJobDispatcher
    {
        private static readonly object Sync = new object();
        private static readonly HashSet<SdoSession> Sessions = new HashSet<SdoSession>();
        private static WaitHandle _stackSignal;

        /// <summary>
        /// Starts on the stack's run signal; false when the stack does not run.
        /// </summary>
        public static bool Start(ManualResetEvent handle)
        {
            lock (Sync)
            {
                if (!handle.WaitOne(0))
                {
                    return false;
                }

                _stackSignal = handle;
                return true;
            }
        }

        public static void AddSession(SdoSession session)
        {
            lock (Sync)
            {
                Sessions.Add(session);
            }
        }

        public static void RemoveSession(SdoSession session)
        {
            lock (Sync)
            {
                Sessions.Remove(session);
            }
        }

        internal static void Stop()
        {
            lock (Sync)
            {
                Sessions.Clear();
                _stackSignal = null;
            }
        }

        /// <summary>
        /// A job of a session runs only while the dispatcher is started, the session is added and still open.
        /// </summary>
        internal static bool Serves(SdoSession session)
        {
            lock (Sync)
            {
                return _stackSignal != null && Sessions.Contains(session) && PortStack.Running && PortStack.IsOpen(session);
            }
        }
    }
}
