using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Notification
{
    /// <summary>
    /// Notification that a fullscreen element has been closed.
    /// </summary>
    public class FullscreenClosedEvent : PubSubEvent<FullscreenClosedEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the fullscreen closed event.
    /// </summary>
    public class FullscreenClosedEventArgs
    {
    }
}
