/*
 * Lets a scroll viewer pass the wheel to its parent element when DisableMouseWheelEvent is set,
 * but only once it can scroll no further in that direction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.CustomWpfControlls
{
    public class CustomScrollView : ScrollViewer
    {
        public bool DisableMouseWheelEvent { get; set; }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            var parent = Parent as UIElement;
            if (DisableMouseWheelEvent)
            {
                // Wheel up (Delta > 0) is forwarded only at the top, where the offset is 0; wheel
                // down only at the bottom, where the offset equals ScrollableHeight.
                if (e.Delta > 0 && VerticalOffset == 0 || e.Delta < 0 && VerticalOffset == ScrollableHeight)
                {
                    e.Handled = true;
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    parent?.RaiseEvent(eventArg);
                }
            }
            base.OnMouseWheel(e);
        }
    }
}
