using Prism.Events;

namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Can be used to ask the ECON main window to close the current active tab
    /// </summary>
    public class CloseTabEvent : PubSubEvent
    {
    }
}
