using Jalvetia.Drarodex.Output;
using Prism.Events;

namespace DORRIFEN.DataTypes.Events.Branding
{
    /// <summary>
    /// This event is used when a not supported brand is detected.
    /// </summary>
    public class NotSupportedBrandEvent : PubSubEvent<NotSupportedBrandEventArgs>
    {    
    }

    /// <summary>
    /// Arguments of the not supported brand event.
    /// </summary>
    public class NotSupportedBrandEventArgs
    {
        /// <summary>
        /// The detected brand ID.
        /// </summary>
        public uint BrandId { get; set; }
    }
}
