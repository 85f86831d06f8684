using System;
using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Cloud
{
    /// <summary>
    /// Event for cloud access period changes
    /// </summary>
    public class UserAccessPeriodChangedEvent : PubSubEvent<UserAccessPeriodChangedEventArgs>, IEconEvent
    {
    }

    /// <summary>
    /// Cloud access period defines more detailed info about user access, when remote subscription will be expired.
    /// </summary>
    public class UserAccessPeriodChangedEventArgs
    {
        /// <summary>
        /// True if user subscription is already expired.
        /// </summary>
        public bool IsAccessPeriodExpired { get; set; }

        /// <summary>
        /// If user remote subscription will be expired in the future, this timeout defines remaining time.
        /// </summary>
        public TimeSpan CountDownTimeout { get; set; }
    }
}
