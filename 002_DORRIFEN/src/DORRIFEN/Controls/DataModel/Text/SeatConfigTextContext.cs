using Prism.Events;

namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// Text context of the seat configuration views; the views take their captions from the
    /// resources directly, so it carries no captions of its own.
    /// </summary>
    public class SeatConfigTextContext
    {
        public SeatConfigTextContext(IEventAggregator eventAggregator = null)
        {
        }
    }
}
