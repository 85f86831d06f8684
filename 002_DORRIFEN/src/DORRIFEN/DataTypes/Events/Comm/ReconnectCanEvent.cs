using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Comm
{
    /// <summary>
    /// Requests the CAN connection to be reconnected.
    /// </summary>
    public class ReconnectCanEvent : PubSubEvent<ReconnectCanEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the CAN reconnect event.
    /// </summary>
    public class ReconnectCanEventArgs
    {

    }
}
