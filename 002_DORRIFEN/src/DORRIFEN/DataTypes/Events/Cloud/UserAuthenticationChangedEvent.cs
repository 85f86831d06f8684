using Jalvetia.Econ.Cloud.Models.Response;
using DORRIFEN.DataTypes.Enums.Cloud;
using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Cloud
{
    /// <summary>
    /// Events for cloud login changes
    /// </summary>
    public class UserAuthenticationChangedEvent : PubSubEvent<UserAuthenticationChangedEventArgs>, IEconEvent
    {
    }

    /// <summary>
    /// Cloud authentication defines cloud login info including authentication status and user details.
    /// </summary>
    public class UserAuthenticationChangedEventArgs
    {
        /// <summary>
        /// The cloud authentication status
        /// </summary>
        public UserAuthenticationStatus AuthenticationStatus { get; set; }

        /// <summary>
        /// The detailed information about the user, only valid if the user login successful
        /// </summary>
        public UserDetailsResponse UserDetails { get; set; }
    }
}
