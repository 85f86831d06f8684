using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Comm
{
    /// <summary>
    /// Disconnect event.
    /// </summary>
    public class DisconnectEvent : PubSubEvent<DisconnectEventArgs>
    {
    }

    /// <summary>
    /// Disconnect event args.
    /// </summary>
    public class DisconnectEventArgs
    {

    }
}
