namespace MessageHandler.Interface
{
    /// <summary>
    /// A receiver of messages from the message handler.
    /// </summary>
    public interface IReceiveMessage
    {
        void GetMessage(MessageProvider messageProvider);
    }
}
