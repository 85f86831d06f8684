/*
 * Code-behind for a WPF view with an access log grid and a change log grid. Grid selection,
 * user-name hyperlink clicks and the resolve button each raise a public event. The constructor
 * subscribes those events to commands on the view model's LogData, so user actions reach the view
 * model through the events rather than directly. The two grouping check boxes regroup the grids'
 * default collection views in place. A wait cursor is shown while the access log grid is disabled.
 */
namespace DORRIFEN.Views.AccessLog
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Jalvetia.Econ.Core.Utilities;

    /// <summary>
    /// Interaction logic for AccessAndChangeLogView.
    /// </summary>
    public partial class AccessAndChangeLogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessAndChangeLogView" /> class.
        /// </summary>
        public AccessAndChangeLogView()
        {
            this.InitializeComponent();

            // The view's events run the commands of its view model's log data.
            this.OnSessionSelectionChanged += (sender, e) => this.LogData?.SessionSelectionChangedCommand.Execute(e);
            this.OnUserNameLinkClicked += (sender, e) => this.LogData?.LinkClickedCommand.Execute(e);
            // The resolve command takes no parameter, so the button's event arguments are dropped
            // here.
            this.OnResolveUserNameButtonClicked += (sender, e) => this.LogData?.OnBtnResolveCommand.Execute(null);
        }

        /// <summary>
        /// Re-evaluated on every access; it is null when DataContext is not an
        /// AccessAndChangeLogViewModel, and the handlers above then skip the command silently.
        /// </summary>
        private DORRIFEN.Models.AccessLog.AccessLogDataContext LogData => (this.DataContext as DORRIFEN.ViewModels.AccessLog.AccessAndChangeLogViewModel)?.LogData;

        /// <summary>
        /// The event is on session selection changed.
        /// </summary>
        public event EventHandler<EventArgs<IList>> OnSessionSelectionChanged;

        /// <summary>
        /// The event is on user name link clicked.
        /// </summary>
        public event EventHandler<EventArgs<Hyperlink>> OnUserNameLinkClicked;

        /// <summary>
        /// Occurs when [on resolve user name button clicked].
        /// </summary>
        public event EventHandler OnResolveUserNameButtonClicked;

        private void AccessLogTableSelectionChangedEventHandler(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = (sender as DataGrid).SelectedItems;
            // Only a non-empty selection is forwarded, so clearing the selection leaves the change
            // log untouched.
            if (selectedItems.Count > 0)
            {
                // Clears the sort arrow on every change log column header before the new session's
                // entries are requested; the view's SortDescriptions are not touched.
                foreach (DataGridColumn column in this.ChangeLogTable.Columns)
                {
                    column.SortDirection = null;
                }

                // Wraps the grid's SelectedItems list itself, so several selected sessions travel
                // together.
                EventArgs<IList> eventArgs = new EventArgs<IList>(selectedItems);
                this.OnSessionSelectionChanged?.Invoke(sender, eventArgs);
            }
        }

        private void ResolveUserNameButtonClickEventHandler(object sender, RoutedEventArgs e)
        {
            this.OnResolveUserNameButtonClicked?.Invoke(sender, e);
        }

        private void GroupByUserCheckBoxClickEventHandler(object sender, RoutedEventArgs e)
        {
            // Group or ungroup DataGrid rows
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(this.AccessLogTable.ItemsSource);
            // GetDefaultView returns null while ItemsSource is unset, so clicking before data is
            // bound does nothing.
            if (collectionView != null)
            {
                // A null (indeterminate) IsChecked is handled like unchecked and removes the
                // grouping.
                if (this.GroupByUserCheckBox.IsChecked != null && this.GroupByUserCheckBox.IsChecked.Value)
                {
                    // Groups rows by each item's UserName property; Clear in the other branch
                    // removes every group description, not only this one.
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription("UserName"));
                }
                else
                {
                    collectionView.GroupDescriptions.Clear();
                }
            }
        }

        private void GroupByParameterCheckBoxClickEventHandler(object sender, RoutedEventArgs e)
        {
            // Group or ungroup DataGrid rows
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(this.ChangeLogTable.ItemsSource);
            if (collectionView != null)
            {
                if (this.GroupByParameterCheckBox.IsChecked != null && this.GroupByParameterCheckBox.IsChecked.Value)
                {
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription("ParamName"));
                    // Rows within the parameter groups are ordered oldest first by Timestamp,
                    // replacing any sort the user chose by clicking a header.
                    collectionView.SortDescriptions.Clear();
                    collectionView.SortDescriptions.Add(new SortDescription("Timestamp", ListSortDirection.Ascending));
                }
                else
                {
                    collectionView.GroupDescriptions.Clear();
                    // Unchecking also drops every sort, including one set from a column header.
                    collectionView.SortDescriptions.Clear();
                }
            }
        }

        private void AccessLogUserNameLinkClickEventHandler(object sender, RoutedEventArgs e)
        {
            // The cast requires the routed click to originate from a Hyperlink; links without a
            // NavigateUri raise no event.
            Hyperlink hyperlink = (Hyperlink)e.OriginalSource;
            if (hyperlink.NavigateUri == null)
            {
                return;
            }

            this.OnOnUserLinkClicked(new EventArgs<Hyperlink>(hyperlink));
        }

        private void AccessLogTableIsEnabledChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the new IsEnabled value; Cursors.Wait is shown across the whole
            // application while the grid is disabled, and null restores normal cursors.
            if ((bool)e.NewValue)
            {
                Mouse.OverrideCursor = null;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }
        }

        /// <summary>
        /// Handles user link clicked event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnOnUserLinkClicked(EventArgs<Hyperlink> e)
        {
            // The sender passed on is this view, while the clicked hyperlink travels in the event
            // arguments.
            this.OnUserNameLinkClicked?.Invoke(this, e);
        }
    }
}
