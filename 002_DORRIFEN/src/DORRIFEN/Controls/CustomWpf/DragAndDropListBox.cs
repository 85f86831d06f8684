/*
 * Reorders the items of a ListBox bound to an ObservableCollection<T> by drag and drop. On drop,
 * and also during drag-over when PreviewDragOverEnabled is set, the dragged T is read from the
 * drag data and moved to the index of the item under the pointer.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DORRIFEN.Utilities;

namespace DORRIFEN.Controls.CustomWpf
{
    public class DragAndDropListBox<T> : ListBox where T : class
    {
        public bool PreviewDragOverEnabled
        { get; set; }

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
                T data = e.Data.GetData(typeof(T)) as T;
                ListBoxItem container = this.GetObjectAtPoint<ListBoxItem>(e.GetPosition(this)) as ListBoxItem;

                if (container != null)
                {
                    // The hit container's DataContext is the item to move onto.
                    object target = container.DataContext;
                    if (data != null && target != null)
                    {
                        // IndexOf gives -1 for an item not in Items, and Move ignores that case.
                        // Example: dropping index 4 onto index 1 puts it at 1 and shifts the old
                        // items 1 to 3 down by one.
                        Move(this.Items.IndexOf(data), this.Items.IndexOf(target));
                    }
                }
            }
        }

        private void Move(int sourceIndex, int targetIndex)
        {
            // Only an ObservableCollection of T is reordered; any other source leaves the
            // order unchanged.
            ObservableCollection<T> list = this.ItemsSource as ObservableCollection<T>;
            if (list != null && sourceIndex >= 0 && targetIndex >= 0)
            {
                list.Move(sourceIndex, targetIndex);
            }
            // Refresh runs even when nothing was moved.
            this.Items.Refresh();
        }
    }
}
