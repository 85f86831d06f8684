/*
 * Fixes the client's queue size and ping-quality thresholds and leaves every response timeout to
 * subclasses. MessageHandler passes these timeouts to WaitOne, so they are read as milliseconds.
 */
namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public abstract class ClientSettings : CommunicationSettings
    {
        /// <summary>
        /// Passed by MessageHandler to BasicQos as the prefetch count for the reply consumer.
        /// </summary>
        public const ushort ClientQueueSize = 10;

        public const int PingOk = 1000; // <1sec = OK

        public const int PingSlow = 2000; // 1-2sec = slow

        public const int PingVerySlow = 3000; // >2sec =very slow

        /// <summary>
        /// Default wait for a reply when SendMessage is called with a timeout of zero or less.
        /// </summary>
        public abstract int ResponseTimeout { get; }

        public abstract int FileResponseTimeout { get; }

        public abstract int StringBulkResponseTimeout { get; }

        public abstract int ParamBulkResponseTimeout { get; }

        public abstract int PingResponseTimeout { get; }

        public abstract int AuthenticationResponseTimeout { get; }

        public abstract int ByteArrayResponseTimeout { get; }

        public abstract int ByteArrayBulkResponseTimeout { get; }

        public abstract int GetProgStateResponseTimeout { get; }

        public abstract int GetConnectionSpeedResponseTimeout { get; }
    }
}
