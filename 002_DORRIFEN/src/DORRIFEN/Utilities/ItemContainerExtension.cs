using System.Windows;
using System.Windows.Media;

namespace DORRIFEN.Utilities
{
    /// <summary>
    /// Finds the element of type T under a point of a control (a list item, a switch button), for
    /// drag and drop onto list entries.
    /// </summary>
    public static class ItemContainerExtension
    {
        /// <summary>
        /// The innermost element of type T that holds the visual hit at point (in the control's
        /// coordinates), or null when nothing of that type is there.
        /// </summary>
        public static object GetObjectAtPoint<T>(this UIElement control, Point point) where T : DependencyObject
        {
            var hit = control.InputHitTest(point) as DependencyObject;
            while (hit != null && !(hit is T))
            {
                if (ReferenceEquals(hit, control))
                {
                    return null;
                }
                hit = hit is Visual ? VisualTreeHelper.GetParent(hit) : LogicalTreeHelper.GetParent(hit);
            }
            return hit;
        }
    }
}
