/*
 * Fans each incoming message out to subscribed receivers, first checking the optional
 * distributer-wide type filter, then each subscriber's own filter. Subscriptions change under a
 * lock, while GetMessage copies the list under that lock and calls receivers outside it, so a
 * receiver may add or delete subscriptions during delivery and the change counts from the next
 * message. Being an IReceiveMessage itself, a distributer can subscribe to another one.
 */
using System.Collections.Generic;
using System.Linq;
using MessageHandler.Interface;

namespace MessageHandler
{
    /// <summary>
    /// Hands each message it receives on to its subscribers, once each, where the distributer's
    /// own filter and the subscriber's filter let the message's type pass.
    /// </summary>
    public class MessageDistributer : IReceiveMessage
    {
        private readonly MessageTypeFilter filter_;
        private readonly List<KeyValuePair<IReceiveMessage, MessageTypeFilter>> subscriptions_ = new List<KeyValuePair<IReceiveMessage, MessageTypeFilter>>();
        private readonly object lock_ = new object();

        public MessageDistributer()
        {
        }

        public MessageDistributer(MessageTypeFilter filter)
        {
            filter_ = filter;
        }

        public void AddSubscription(IReceiveMessage receiver, MessageTypeFilter filter = null)
        {
            lock (lock_)
            {
                subscriptions_.Add(new KeyValuePair<IReceiveMessage, MessageTypeFilter>(receiver, filter));
            }
        }

        public void DeleteSubscription(IReceiveMessage receiver)
        {
            lock (lock_)
            {
                // Matches by reference and removes every entry for the receiver, or none if it was
                // never added.
                subscriptions_.RemoveAll(s => ReferenceEquals(s.Key, receiver));
            }
        }

        public void GetMessage(MessageProvider messageProvider)
        {
            if (filter_ != null && !filter_.Passes(messageProvider.Type))
            {
                return;
            }
            List<KeyValuePair<IReceiveMessage, MessageTypeFilter>> subscriptions;
            lock (lock_)
            {
                subscriptions = subscriptions_.ToList();
            }
            foreach (var subscription in subscriptions)
            {
                // A null subscriber filter passes all types; a filter built with (Error, Warning)
                // gets an Error message but not an Info one.
                if (subscription.Value == null || subscription.Value.Passes(messageProvider.Type))
                {
                    subscription.Key.GetMessage(messageProvider);
                }
            }
        }
    }
}
