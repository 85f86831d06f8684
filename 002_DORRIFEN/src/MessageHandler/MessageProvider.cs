namespace MessageHandler
{
    /// <summary>
    /// One message: its type and its text.
    /// </summary>
    public class MessageProvider : MessageProviderBase
    {
        public MessageProvider(MessageType type, string text)
        {
            Type = type;
            Text = text;
        }

        public MessageType Type { get; }

        public string Text { get; }

        public override string ToString()
        {
            return Type + ": " + Text;
        }
    }
}
