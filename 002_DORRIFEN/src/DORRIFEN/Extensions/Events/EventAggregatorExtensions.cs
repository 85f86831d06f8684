namespace DORRIFEN.Extensions.Events
{
    using Jalvetia.Econ.Core.Utilities.Logging;
    using DataTypes.Enums.Dialogs;
    using DataTypes.Events;
    using DataTypes.Events.Branding;
    using DataTypes.Events.Cloud;
    using DataTypes.Events.Notification;
    using Prism.Events;

    /// <summary>
    /// Contains extension methods to publish certain events
    /// </summary>
    public static class EventAggregatorExtensions
    {
        /// <summary>
        /// Publishes the user access period changed.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="userAccessPeriodChangedEventArgs">The user access period changed event args.</param>
        public static void PublishUserAccessPeriodChanged(
            this IEventAggregator eventAggregator,
            UserAccessPeriodChangedEventArgs userAccessPeriodChangedEventArgs)
        {
            // The extension methods in this class give each event a single publishing point.
            eventAggregator.GetEvent<UserAccessPeriodChangedEvent>().Publish(userAccessPeriodChangedEventArgs);
        }

        /// <summary>
        /// Publishes the user authentication changed.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="userAuthenticationChangedEventArgs">The user authentication changed event args.</param>
        public static void PublishUserAuthenticationChanged(
            this IEventAggregator eventAggregator,
            UserAuthenticationChangedEventArgs userAuthenticationChangedEventArgs)
        {
            eventAggregator.GetEvent<UserAuthenticationChangedEvent>().Publish(userAuthenticationChangedEventArgs);
        }

        /// <summary>
        /// Publishes the remote subscription expired.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="remoteSubscriptionExpiredEventArgs">The remote subscription expired event args.</param>
        public static void PublishRemoteSubscriptionExpired(
            this IEventAggregator eventAggregator,
            RemoteSubscriptionExpiredEventArgs remoteSubscriptionExpiredEventArgs)
        {
            eventAggregator.GetEvent<RemoteSubscriptionExpiredEvent>().Publish(remoteSubscriptionExpiredEventArgs);
        }

        /// <summary>
        /// Publishes the access level changed.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="accessLevelChangedEventArgs">The access level changed event args.</param>
        public static void PublishAccessLevelChanged(
            this IEventAggregator eventAggregator,
            AccessLevelChangedEventArgs accessLevelChangedEventArgs)
        {
            // Logs before publishing, so the log entry precedes any subscriber reaction.
            EconLogger.Log.Trace($"Access level changed to AccessLevel: {accessLevelChangedEventArgs.AccessLevel} " +
                $"MaxAccessLevel: {accessLevelChangedEventArgs.MaxAccessLevel}, Reason: {accessLevelChangedEventArgs.AccessLevelChangedReason}");

            eventAggregator.GetEvent<AccessLevelChangedEvent>().Publish(accessLevelChangedEventArgs);
        }

        /// <summary>
        /// Publishes the not supported brand.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="notSupportedBrandEventArgs">The not supported brand event args.</param>
        public static void PublishNotSupportedBrand(
            this IEventAggregator eventAggregator,
            NotSupportedBrandEventArgs notSupportedBrandEventArgs)
        {
            // Logged as a warning, unlike the trace entries for other events.
            EconLogger.Log.Warn($"Not supported brand Id: {notSupportedBrandEventArgs.BrandId}");
            eventAggregator.GetEvent<NotSupportedBrandEvent>().Publish(notSupportedBrandEventArgs);
        }

        /// <summary>
        /// Publishes the brand changed.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="brandId">The brand id.</param>
        public static void PublishBrandChanged(this IEventAggregator eventAggregator, uint brandId)
        {
            EconLogger.Log.Trace($"New brand Id: {brandId}");
            // Wraps the bare brand id in BrandChangedEventArgs for subscribers.
            eventAggregator.GetEvent<BrandChangedEvent>().Publish(new BrandChangedEventArgs(brandId));
        }


        /// <summary>
        /// Publishes the close fullscreen event.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public static void PublishCloseFullscreen(this IEventAggregator eventAggregator)
        {
            EconLogger.Log.Trace($"Close all fullscreens.");
            // The null-conditional on GetEvent is kept; a null aggregator still throws here.
            eventAggregator.GetEvent<CloseFullscreenEvent>()?.Publish(new CloseFullscreenEventArgs());
        }

        /// <summary>
        /// Publishes the CheckSeatValidityEvent.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public static void PublishCheckSeatValidity(this IEventAggregator eventAggregator)
        {
            EconLogger.Log.Trace($"Validate seat configuration.");
            // Null aggregator is tolerated here, so this can be called before the aggregator
            // exists without throwing.
            eventAggregator?.GetEvent<CheckSeatValidityEvent>()?.Publish(new CheckSeatValidityEventArgs());
        }
    }
}
