// Stands in for Prism.Events (Prism.Core), which no registry here serves: written from the program's callers.
namespace Prism.Events
{
    using System;
    using System.Collections.Generic;

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Holds one instance of each event type; publishers and subscribers meet there.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription; disposing it unsubscribes.
    /// </summary>
    public class SubscriptionToken : IDisposable
    {
        private readonly Action<SubscriptionToken> _unsubscribe;

        internal SubscriptionToken(Action<SubscriptionToken> unsubscribe, Delegate action)
        {
            _unsubscribe = unsubscribe;
            Action = action;
        }

        internal Delegate Action { get; }

        public void Dispose() => _unsubscribe(this);
    }

    /// <summary>
    /// The subscriptions of one event. Subscribers are held by strong references and run on the
    /// publisher's thread, in the order they subscribed.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<SubscriptionToken> _subscriptions = new List<SubscriptionToken>();

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.Remove(token);
            }
        }

        protected SubscriptionToken InternalSubscribe(Delegate action)
        {
            var token = new SubscriptionToken(Unsubscribe, action ?? throw new ArgumentNullException(nameof(action)));
            lock (_subscriptions)
            {
                _subscriptions.Add(token);
            }

            return token;
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var index = _subscriptions.FindIndex(s => s.Action.Equals(action));
                if (index >= 0)
                {
                    _subscriptions.RemoveAt(index);
                }
            }
        }

        protected Delegate[] Subscribers()
        {
            lock (_subscriptions)
            {
                return _subscriptions.ConvertAll(s => s.Action).ToArray();
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => InternalSubscribe(action);

        public void Publish()
        {
            foreach (Action action in Subscribers())
            {
                action();
            }
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        /// <summary>
        /// This is the only form of Subscribe. Prism also offers overloads that take a thread
        /// option, a keep-alive flag or a filter. Prism's plain Subscribe keeps a weak reference to
        /// the subscriber, while this one holds a strong reference.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Unsubscribe(Action<TPayload> action) => InternalUnsubscribe(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in Subscribers())
            {
                action(payload);
            }
        }
    }
}
