/*
 * Lets a data grid pass wheel scrolling to its parent when DisableMouseWheelEvent is set: the
 * tunnelling preview handler calls the bubbling handler, which marks the event handled and raises
 * a fresh MouseWheel on the parent element, so an enclosing scroll viewer scrolls instead of the
 * grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.CustomWpfControlls
{
    public class CustomDataGrid : DataGrid
    {
        public bool DisableMouseWheelEvent { get; set; }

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
    }
}
