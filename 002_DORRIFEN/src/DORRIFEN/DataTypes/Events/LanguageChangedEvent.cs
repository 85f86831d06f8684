using Jalvetia.Drarodex.Output;
using Prism.Events;

namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Notification that the language has been changed.
    /// </summary>
    public class LanguageChangedEvent : PubSubEvent<LanguageChangedEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the language changed event.
    /// </summary>
    public class LanguageChangedEventArgs
    {
        /// <summary>
        /// The new language.
        /// </summary>
        public ELanguage Language { get; set; }
    }
}
