using Prism.Events;

namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Requests a check of the seat configuration validity.
    /// </summary>
    public class CheckSeatValidityEvent : PubSubEvent<CheckSeatValidityEventArgs>
    {
    }

    /// <summary>
    /// Arguments of the seat validity check event.
    /// </summary>
    public class CheckSeatValidityEventArgs
    {
    }
}
