namespace MessageHandler
{
    /// <summary>
    /// Kind of a message that runs through the message handler.
    /// </summary>
    public enum MessageType
    {
        Info,
        Information,
        Hint,
        Ok,
        Success,
        Warning,
        Error,
        CodeError,
        Critical,
        TECH_ERROR,
        TRACE,
        DEBUG_MESSAGE,
        INFO,
        WARNING,
        ERROR,
        DISPATCHER,
        ACCESSLEVEL_CHANGED,
        DEVICE_ADDED_REMOVED
    }
}
