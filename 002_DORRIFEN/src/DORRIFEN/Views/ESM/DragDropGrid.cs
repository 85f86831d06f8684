using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DORRIFEN.Views.ESM
{
    /// <summary>
    /// Base for switch buttons. Every instance allows drops through a style set in the constructor.
    /// </summary>
    public class DragDropGrid : Grid
    {
        public DragDropGrid()
        {
            // The style is set in code and replaces any style from markup, so AllowDrop stays true
            // for every grid.
            Style dropStyle = new Style(typeof(Grid));
            // global allowdrop state for all grid items
            dropStyle.Setters.Add(new Setter(AllowDropProperty, true));
            Style = dropStyle;
        }

        /// <summary>
        /// Searches upward and skips the child itself. It returns null when the tree root is
        /// reached without a match.
        /// </summary>
        protected P FindVisualParent<P>(DependencyObject child)
            where P : DependencyObject
        {
            // get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // we reached de end of the tree
            if (parentObject == null) return null;

            // check if the parent matches the type we're looking for
            if (parentObject is P parent)
                return parent;

            return FindVisualParent<P>(parentObject);
        }

        /// <summary>
        /// Starts a Link drag that carries the nearest ancestor grid's DataContext, including a
        /// null DataContext.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (mouseButtonEventArgs.Source is UIElement sourceObject)
            {
                // find the parent post where the mouse is clicked
                DragDropGrid reference = FindVisualParent<DragDropGrid>(sourceObject);
                if (reference == null) return;

                // start the drag and drop
                DragDrop.DoDragDrop(reference, reference.DataContext, DragDropEffects.Link);
            }
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            e.KeyStates.HasFlag(DragDropKeyStates.LeftMouseButton);
        }
    }
}
