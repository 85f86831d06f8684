using System.Collections.Generic;

namespace MessageHandler
{
    /// <summary>
    /// Lets only the message types it was given pass.
    /// </summary>
    public class MessageTypeFilter
    {
        private readonly HashSet<MessageType> types_;

        public MessageTypeFilter(params MessageType[] types)
        {
            types_ = new HashSet<MessageType>(types);
        }

        public bool Passes(MessageType type)
        {
            return types_.Contains(type);
        }
    }
}
