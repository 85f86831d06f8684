using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.Controls.CustomWpf
{
    /// <summary>
    /// Default TextBlock does not pass on mouse wheel events
    /// In this case the "outher" scrollview has to take the mouse wheel events
    /// Another use case is when the textblock sits in a list and pull up/down is used to navigate in the list
    /// </summary>
    public class CustomTextBlock : TextBlock
    {
        /// <summary>
        /// When true, both the tunnelling and bubbling wheel events are forwarded to the logical
        /// parent, so a list holding this text can still scroll.
        /// </summary>
        public bool DisableMouseWheelEvent
        { get; set; }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // my custom change
            UIElement uiParent = this.Parent as UIElement;

            if (DisableMouseWheelEvent)
            {
                // Always set e.Handled, MouseWheelEvent is bubbling up tree.
                e.Handled = true;

                // Construct new event to get routed to parent.
                // Note, need to provide routed event, it is used for propagation.
                // Deriving MouseWheel event args and updating default
                // might be a better way to implement bidirectional scrolling. 
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;

                // my custom change
                uiParent?.RaiseEvent(eventArg);
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// The preview event is handled too, otherwise elements below could consume the wheel
        /// before the bubbling pass runs.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // my custom change
            UIElement uiParent = this.Parent as UIElement;

            if (DisableMouseWheelEvent)
            {
                // Always set e.Handled, MouseWheelEvent is bubbling up tree.
                e.Handled = true;

                // Construct new event to get routed to parent.
                // Note, need to provide routed event, it is used for propagation.
                // Deriving MouseWheel event args and updating default
                // might be a better way to implement bidirectional scrolling. 
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                // The copy must use the bubbling routed event, since the original bubbling pass
                // is suppressed once the preview is handled.
                eventArg.RoutedEvent = MouseWheelEvent;

                // my custom change
                uiParent?.RaiseEvent(eventArg);
            }

            base.OnPreviewMouseWheel(e);
        }
    }
}
