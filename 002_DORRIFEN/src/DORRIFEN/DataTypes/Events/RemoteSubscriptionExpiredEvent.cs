using Prism.Events;

namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Event defines when remote subscription was expired.
    /// </summary>
    public class RemoteSubscriptionExpiredEvent : PubSubEvent<RemoteSubscriptionExpiredEventArgs>
    {
    }

    /// <summary>
    /// Arguments of remote subscription expired event.
    /// </summary>
    public class RemoteSubscriptionExpiredEventArgs
    {
    }
}
