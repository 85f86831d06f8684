using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Branding
{
    /// <summary>
    /// This event is used to change the actual used brand.
    /// </summary>
    public class BrandChangedEvent : PubSubEvent<BrandChangedEventArgs>
    {    
    }

    /// <summary>
    /// Arguments for brand change.
    /// </summary>
    public class BrandChangedEventArgs
    {
        /// <summary>
        /// Actual brand ID.
        /// </summary>
        public uint BrandId { get; }

        /// <summary>
        /// Creates brand changed event with initial brand ID.
        /// </summary>
        /// <param name="brandId">The brand ID.</param>
        public BrandChangedEventArgs(uint brandId)
        {
            // The brand ID is set only here, so subscribers all see the same value for the life of
            // these arguments.
            BrandId = brandId;
        }
    }
}
