using Jalvetia.Drarodex.Output;
using Prism.Events;


namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Notification that the access level has been changed.
    /// </summary>
    public class AccessLevelChangedEvent : PubSubEvent<AccessLevelChangedEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the access level changed event.
    /// </summary>
    public class AccessLevelChangedEventArgs
    {
        /// <summary>
        /// The current access level.
        /// </summary>
        public EAccessLevel AccessLevel { get; set; }

        /// <summary>
        /// The maximum access level.
        /// </summary>
        public EAccessLevel MaxAccessLevel { get; set; }

        /// <summary>
        /// The reason of the access level change.
        /// </summary>
        public AccessLevelChangedEnum AccessLevelChangedReason { get; set; }
    }
}
