using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Comm
{
    /// <summary>
    /// Requests the CAN connection to be disconnected.
    /// </summary>
    public class DisconnectCanEvent : PubSubEvent<DisconnectCanEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the CAN disconnect event.
    /// </summary>
    public class DisconnectCanEventArgs
    {

    }

}
