using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.Controls.CustomWpf
{
    /// <summary>
    /// Default DataGrid does not pass on mouse wheel events
    /// In this case the "outher" scrollview has to take the mouse wheel events
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
        /// <summary>
        /// When true, wheel events are handed to the parent element instead of scrolling the grid.
        /// </summary>
        public bool DisableMouseWheelEvent
        { get; set; }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // The grid's inner scroll viewer handles the bubbling event first, so redirect
            // while the event is still tunnelling.
            if (DisableMouseWheelEvent)
            {
                OnMouseWheel(e);
            }
            base.OnPreviewMouseWheel(e);
        }

        /// <summary>
        /// The parent is the logical parent only, so a grid placed by a template may have no parent
        /// and the wheel is simply swallowed.
        /// </summary>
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
                // A fresh args object is needed because the original is already marked handled;
                // without a routed event RaiseEvent cannot route it.
                eventArg.RoutedEvent = MouseWheelEvent;

                // my custom change
                uiParent?.RaiseEvent(eventArg);
            }

            // Still runs after forwarding, but since the event is handled the grid itself does not
            // scroll it.
            base.OnMouseWheel(e);
        }
    }
}
