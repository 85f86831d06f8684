using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Notification
{
    /// <summary>
    /// Requests a fullscreen element to be closed.
    /// </summary>
    public class CloseFullscreenEvent : PubSubEvent<CloseFullscreenEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the close fullscreen event.
    /// </summary>
    public class CloseFullscreenEventArgs
    {
    }
}
