using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Comm
{
    /// <summary>
    /// Disconnected event.
    /// </summary>
    public class DisconnectedEvent : PubSubEvent<DisconnectedEventArgs>
    {
    }

    /// <summary>
    /// Disconnected event args.
    /// </summary>
    public class DisconnectedEventArgs
    {

        /// <summary>
        /// Application level disconnection
        /// </summary>
        public bool ApplicationLevel
        {
            // Marks the disconnection as triggered at application level, as opposed to any other
            // kind; it defaults to false when not set.
            set;get;
        }

        /// <summary>
        /// Creates the disconnected event arguments.
        /// </summary>
        public DisconnectedEventArgs()
        {
        }
    }
}
