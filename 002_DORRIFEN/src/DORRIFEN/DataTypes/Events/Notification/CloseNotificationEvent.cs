using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Notification
{
    /// <summary>
    /// An event to be fired to force the notification tab to be closed
    /// (e.g. when a system model is accepted and therefore the content of the notification tab in the top should be deleted and hidden)
    /// </summary>
    public class CloseNotificationEvent : PubSubEvent<CloseNotificationEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the close notification event.
    /// </summary>
    public class CloseNotificationEventArgs
    {
    }
}
