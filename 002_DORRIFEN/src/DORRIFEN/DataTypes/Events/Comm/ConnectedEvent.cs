using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Comm
{
    /// <summary>
    /// Connection event happens when the application is connected to any port.
    /// </summary>
    public class ConnectedEvent : PubSubEvent<ConnectedEventArgs>
    {
    }

    /// <summary>
    /// Arguments of a connection event.
    /// </summary>
    public class ConnectedEventArgs
    {
        /// <summary>
        /// Creates the connection event arguments.
        /// </summary>
        public ConnectedEventArgs()
        {
        }
    }
}
