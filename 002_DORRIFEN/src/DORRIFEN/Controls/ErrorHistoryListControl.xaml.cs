/*
 * Shows a data grid of error entries with a detail pane below it that can be opened and closed.
 * The control is its own DataContext, so its XAML binds straight to ItemsSource and
 * DetailViewVisible. Double-click, Right/Return and Left/Escape all go through ShowDetailView, the
 * one place that changes the pane's visibility, its row height limits and the DetailViewVisible
 * flag together. When new bound data arrives, the message column is resized after rendering so
 * that it fills the remaining width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DORRIFEN.Logic;
using keyType = System.Windows.Input.Key;

namespace DORRIFEN.Controls
{
    public partial class ErrorHistoryListControl : UserControl
    {
        /// <summary>
        /// Index of the message text column in the grid's Columns collection, so
        /// UpdateColumnAutoSizing needs the grid to declare at least four columns.
        /// </summary>
        private const int MessageTextColumnIndex = 3;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(ErrorHistoryListControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DetailViewVisibleProperty = DependencyProperty.Register("DetailViewVisible", typeof(bool), typeof(ErrorHistoryListControl), new PropertyMetadata(false));

        public ErrorHistoryListControl()
        {
            InitializeComponent();

            DataContext = this;
        }

        public object ItemsSource
        {
            get
            { return GetValue(ItemsSourceProperty); }
            set
            { SetValue(ItemsSourceProperty, value); }
        }

        private void TargetUpdatedEventHandler(object sender, DataTransferEventArgs e)
        {
            // Runs at Render priority, so the column reset happens after the grid has laid out
            // rows for the new data and not during the binding update itself.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, (Action)(() =>
            {
                UpdateColumnAutoSizing();
            }));
        }

        private void UpdateColumnAutoSizing()
        {
            // The star column is collapsed to zero and a layout pass is forced before it is set
            // back to 1*, so the grid works out its widths again from the new content.
            ErrorListTableDataGrid.Columns[MessageTextColumnIndex].Width = 0;
            ErrorListTableDataGrid.UpdateLayout();
            ErrorListTableDataGrid.Columns[MessageTextColumnIndex].Width = new DataGridLength(1,
             DataGridLengthUnitType.Star);
        }

        public bool DetailViewVisible
        {
            get
            { return (bool)GetValue(DetailViewVisibleProperty); }
            set
            { SetValue(DetailViewVisibleProperty, value); }
        }

        private void UserControlLayoutUpdatedEvent(object sender, EventArgs e)
        {
            if (DetailViewBorder.IsVisible)
            {
                // Keeps the open pane at no more than two thirds of the grid height while the
                // control resizes; for example, a 600 px grid gives a 402 px limit.
                DetailViewRowDefinition.MaxHeight = MainGrid.ActualHeight * 0.67;
            }
        }

        private void ShowDetailView(object sender, bool visible)
        {
            // A request for the state the pane is already in does nothing, so a second Right or
            // Return press does not scroll the grid again.
            if (DetailViewVisible == visible)
            {
                return;
            }

            if (visible)
            {
                DetailViewRowDefinition.MaxHeight = MainGrid.ActualHeight * 0.67;
                // The minimum height applies only while the pane is open, and the else branch sets
                // both limits to zero so the row collapses completely.
                DetailViewRowDefinition.MinHeight = 215;
                DetailViewBorder.Visibility = Visibility.Visible;
                DetailViewGridSplitter.Visibility = Visibility.Visible;
                DetailViewVisible = true;

                if (sender is DataGrid dataGrid)
                {
                    // Layout is updated before scrolling because the opened pane has just made the
                    // grid's area smaller, and the scroll has to use the new viewport to keep the
                    // selected row visible.
                    dataGrid.UpdateLayout();
                    dataGrid.ScrollIntoView(dataGrid.SelectedItem);
                }
            }
            else
            {
                DetailViewBorder.Visibility = Visibility.Collapsed;
                DetailViewGridSplitter.Visibility = Visibility.Collapsed;
                DetailViewVisible = false;

                DetailViewRowDefinition.MaxHeight = 0;
                DetailViewRowDefinition.MinHeight = 0;
            }
        }

        private void DetailViewCloseMouseUpEvent(object sender, MouseButtonEventArgs e)
        {
            ShowDetailView(sender, false);
        }

        private void ErrorListTableDataGridDoubleClickEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender is DataGrid dataGrid && dataGrid.SelectedItem != null)
            {
                // Toggles the pane; a double-click when no row is selected is ignored.
                ShowDetailView(sender, !DetailViewBorder.IsVisible);
            }
        }

        private void ErrorListTableDataGridKeyUpEvent(object sender, KeyEventArgs e)
        {
            if (keyType.Right == e.Key || keyType.Return == e.Key)
            {
                ShowDetailView(sender, true);

                e.Handled = true;
            }
            else
            if (keyType.Left == e.Key || keyType.Escape == e.Key)
            {
                ShowDetailView(sender, false);

                e.Handled = true;
            }
        }

        private void ErrorListTableDataGridPreviewKeyDownEvent(object sender, KeyEventArgs e)
        {
            // Return is marked handled on key-down so the grid does not move the selection to the
            // next row, and the key-up handler then opens the pane for the row that is still
            // selected.
            if (keyType.Return == e.Key)
            {
                e.Handled = true;
            }
        }
    }
}
