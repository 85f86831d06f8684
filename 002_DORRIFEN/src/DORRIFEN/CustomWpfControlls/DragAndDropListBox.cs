/*
 * Lets the user reorder a list box by dragging. On drop, and also during drag-over when
 * PreviewDragOverEnabled is set, it reads the dragged T from the drag data and looks up the
 * ListBoxItem under the pointer. It then moves the dragged item to that item's index in the bound
 * collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DORRIFEN.Utilities;

namespace DORRIFEN.CustomWpfControlls
{
    public class DragAndDropListBox<T> : ListBox where T : class
    {
        public bool PreviewDragOverEnabled { get; set; }

        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            base.OnPreviewDragOver(e);
            if (PreviewDragOverEnabled)
            {
                EvaluateDragEventArgs(e);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            EvaluateDragEventArgs(e);
        }

        private void EvaluateDragEventArgs(DragEventArgs e)
        {
            if (e.Source is FrameworkElement)
            {
                // get data from drag event
                T sourceItem = e.Data.GetData(typeof(T)) as T;
                // get data from mouse position
                ListBoxItem targetItem = ItemContainerExtension.GetObjectAtPoint<ListBoxItem>(this, e.GetPosition(this)) as ListBoxItem;
                if (targetItem != null)
                {
                    var targetBinding = targetItem.DataContext;
                    if (sourceItem != null && targetBinding != null)
                    {
                        // Example: dropping the item at index 4 onto the one at index 1 calls
                        // Move(4, 1), which places it at 1 and shifts the old items 1 to 3 down by
                        // one.
                        Move(Items.IndexOf(sourceItem), Items.IndexOf(targetBinding));
                    }
                }
            }
        }

        private void Move(int sourceIndex, int targetIndex)
        {
            // Only an ObservableCollection<T> source is reordered; any other source leaves
            // the list unchanged.
            ObservableCollection<T> aCollection = ItemsSource as ObservableCollection<T>;
            // Either index is -1 when its object is not among Items, and then nothing moves.
            if (sourceIndex < 0 || targetIndex < 0)
            {
                return;
            }
            aCollection?.Move(sourceIndex, targetIndex);
        }
    }
}
