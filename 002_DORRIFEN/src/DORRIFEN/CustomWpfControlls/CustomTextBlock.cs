using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.CustomWpfControlls
{
    /// <summary>
    /// With DisableMouseWheelEvent set, both the tunnelling and bubbling wheel events are sent to
    /// the parent.
    /// </summary>
    public class CustomTextBlock : TextBlock
    {
        public bool DisableMouseWheelEvent { get; set; }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            var parent = Parent as UIElement;
            if (DisableMouseWheelEvent)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                parent?.RaiseEvent(eventArg);
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// The preview event is forwarded too, as a bubbling event, since marking the preview
        /// handled suppresses the original bubbling pass.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            var parent = Parent as UIElement;
            if (DisableMouseWheelEvent)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                // Uses the bubbling routed event, which the parent's scroll viewer handles.
                eventArg.RoutedEvent = MouseWheelEvent;
                parent?.RaiseEvent(eventArg);
            }

            base.OnPreviewMouseWheel(e);
        }
    }
}
