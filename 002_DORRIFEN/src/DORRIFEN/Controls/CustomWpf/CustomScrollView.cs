using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.Controls.CustomWpf
{
    /// <summary>
    /// WPF makes some SW investigations to make changes in the ScrollViewer.
    /// Some horizontal arrangments can only be achieved this way
    /// </summary>
    public class CustomScrollView : ScrollViewer
    {
        /// <summary>
        /// When true, wheel input reaches the parent only once this viewer cannot scroll further in
        /// that direction.
        /// </summary>
        public bool DisableMouseWheelEvent
        { get; set; }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // my custom change
            UIElement uiParent = this.Parent as UIElement;

            // Positive delta means wheel up, so forwarding starts at the top (offset 0) going up,
            // or at the bottom (offset equals ScrollableHeight) going down; in between this viewer
            // scrolls normally.
            if (DisableMouseWheelEvent)
            {
                // Only send event up when nothing scrolls anymore
                if ((e.Delta > 0 && this.VerticalOffset == 0)
                    || (e.Delta < 0 && this.VerticalOffset == this.ScrollableHeight))
                {
                    // Always set e.Handled, MouseWheelEvent is bubbling up tree.
                    e.Handled = true;

                    // Construct new event to get routed to parent.
                    // Note, need to provide routed event, it is used for propagation.
                    // Deriving MouseWheel event args and updating default
                    // might be a better way to implement bidirectional scrolling. 
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    // The copy carries the same delta, so the parent scrolls by the same amount
                    // this viewer would have.
                    eventArg.RoutedEvent = MouseWheelEvent;

                    // my custom change
                    uiParent?.RaiseEvent(eventArg);
                }
            }
            
            // Runs in every case; when the event was forwarded it is already handled, so this
            // viewer does not also scroll.
            base.OnMouseWheel(e);
        }
    }
}
