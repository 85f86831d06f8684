namespace MessageHandler
{
    /// <summary>
    /// Texts of the program-wide messages that receivers compare to act on them.
    /// </summary>
    public static class StandardisedMessages
    {
        public const string CONNECTED = "CONNECTED";
        public const string DISCONNECTED = "DISCONNECTED";
        public const string ACCESSLEVEL_CHANGED = "ACCESSLEVEL_CHANGED";
        public const string REMOTE_SUBS_EXPIRED = "REMOTE_SUBS_EXPIRED";
        public const string RECONNECTCAN = "RECONNECTCAN";
        public const string DISCONNECTCAN = "DISCONNECTCAN";
    }
}
