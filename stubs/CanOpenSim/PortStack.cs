// Stands in for the CANopen stack and CAN adapter: the port stack (driver, NMT node states, SDO sessions) over the simulated bus.
using System.Collections.Generic;
using System.Threading;
using CanOpenSim;

namespace GalviTix.CanOpen
{
    /// <summary>
    /// Port stack of the CANopen master. Results: 0 is success; the negative codes below are failures.
    /// </summary>
    public static class PortStack
    {
        public const int SessionExists = -1;
        public const int NoFreeSession = -2;
        public const int DriverNotFound = -3;
        public const int StackNotRunning = -4;
        public const int UnknownConnection = -5;

        private const int MaxSessions = 16;

        private static readonly object Sync = new object();
        private static readonly Dictionary<int, SdoSession> Sessions = new Dictionary<int, SdoSession>();
        private static CanDriverApi _driver = CanDriverApi.CONN_NOT_SET;
        private static bool _driverOpen;
        private static bool _started;
        private static int _nextConnId = 1;

        internal static bool Running { get; private set; }

        public static void SetTraceTarget(StackTraceTarget target)
        {
        }

        public static void SetTraceFlags(StackTraceFlag flags)
        {
        }

        public static void ConfigureNode(int ownNodeId, bool heartbeatConsumer, CanDriverApi driver, int channel)
        {
            lock (Sync)
            {
                _driver = driver;
            }
        }

        public static int OpenCanDriver(int baudRate)
        {
            lock (Sync)
            {
                if (_driver != CanDriverApi.CONN_SIM)
                {
                    return DriverNotFound;
                }

                _driverOpen = true;
                return 0;
            }
        }

        public static int StartCanOpenStack()
        {
            lock (Sync)
            {
                if (!_driverOpen)
                {
                    return DriverNotFound;
                }

                _started = true;
                return 0;
            }
        }

        /// <summary>
        /// Runs the stack; the handle is set while it runs, and drives the <see cref="CanJobDispatcher"/>.
        /// </summary>
        public static int RunCanOpenStack(ManualResetEvent handle)
        {
            lock (Sync)
            {
                if (!_started)
                {
                    return StackNotRunning;
                }

                Running = true;
                handle.Set();
                return 0;
            }
        }

        public static void StopCanOpenStack()
        {
            lock (Sync)
            {
                Sessions.Clear();
                Running = false;
                _started = false;
                _driverOpen = false;
            }

            CanJobDispatcher.Stop();
        }

        /// <summary>
        /// Fills states[nodeId - 1] with the NMT state byte of each node heard on the bus; 0 where no node answers.
        /// </summary>
        public static void ReadNodeStates(byte[] states)
        {
            for (var i = 0; i < states.Length; i++)
            {
                var node = Running ? SimBus.Find((uint)i + 1) : null;
                states[i] = node == null ? (byte)0 : node.State;
            }
        }

        /// <summary>
        /// Opens an SDO client session to a node. The session is handed out even when the result is a failure.
        /// </summary>
        public static int OpenSdoSession(uint nodeId, out SdoSession session)
        {
            lock (Sync)
            {
                session = new SdoSession(0, nodeId);
                if (!Running)
                {
                    return StackNotRunning;
                }

                foreach (var open in Sessions.Values)
                {
                    if (open.NodeId == nodeId)
                    {
                        return SessionExists;
                    }
                }

                if (Sessions.Count >= MaxSessions)
                {
                    return NoFreeSession;
                }

                session = new SdoSession(_nextConnId++, nodeId);
                Sessions.Add(session.ConnId, session);
                return 0;
            }
        }

        public static int CloseSdoConnection(int connId)
        {
            lock (Sync)
            {
                return Sessions.Remove(connId) ? 0 : UnknownConnection;
            }
        }

        internal static bool IsOpen(SdoSession session)
        {
            lock (Sync)
            {
                return Sessions.TryGetValue(session.ConnId, out var open) && open == session;
            }
        }

        /// <summary>
        /// Text of a port stack result or of an SDO abort code (CiA 301).
        /// </summary>
        public static string GetPortSdoErrorText(uint result)
        {
            switch (result)
            {
                case 0:
                    return "No error";
                case unchecked((uint)SessionExists):
                    return "A session to this node already exists";
                case unchecked((uint)NoFreeSession):
                    return "No free SDO session";
                case unchecked((uint)DriverNotFound):
                    return "CAN driver not found";
                case unchecked((uint)StackNotRunning):
                    return "CANopen stack not running";
                case unchecked((uint)UnknownConnection):
                    return "Unknown SDO connection";
                case SdoAbort.Timeout:
                    return "SDO protocol timed out";
                case SdoAbort.ReadOnly:
                    return "Attempt to write a read only object";
                case SdoAbort.NoObject:
                    return "Object does not exist in the object dictionary";
                case SdoAbort.LengthMismatch:
                    return "Data type does not match, length of service parameter does not match";
                case SdoAbort.LengthTooHigh:
                    return "Data type does not match, length of service parameter too high";
                case SdoAbort.NoSubIndex:
                    return "Sub-index does not exist";
                case SdoAbort.ValueRange:
                    return "Invalid value for parameter";
                case SdoAbort.General:
                    return "General error";
                case SdoAbort.CannotStore:
                    return "Data cannot be transferred or stored to the application";
                default:
                    return $"Unknown error 0x{result:X8}";
            }
        }
    }
}
