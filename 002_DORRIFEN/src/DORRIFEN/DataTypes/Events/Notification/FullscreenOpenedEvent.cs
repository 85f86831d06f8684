using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Notification
{
    /// <summary>
    /// Notification that a fullscreen element has been opened.
    /// </summary>
    public class FullscreenOpenedEvent : PubSubEvent<FullscreenOpenedEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the fullscreen opened event.
    /// </summary>
    public class FullscreenOpenedEventArgs
    {
    }
}
