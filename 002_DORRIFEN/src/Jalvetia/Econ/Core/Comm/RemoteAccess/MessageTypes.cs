namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// Message type names sent in the broker properties besides the request names.
    /// </summary>
    public static class MessageTypes
    {
        public static readonly string Ping = "Ping";
        public static readonly string PingTs = "PingTs";
        public static readonly string Progress = "Progress";
        public static readonly string Chat = "Chat";
        public static readonly string CommandTrigger = "CommandTrigger";
        public static readonly string Error = "Error";
        public static readonly string MediaFile = "MediaFile";
        public static readonly string TimeoutCountdown = "TimeoutCountdown";
    }
}
