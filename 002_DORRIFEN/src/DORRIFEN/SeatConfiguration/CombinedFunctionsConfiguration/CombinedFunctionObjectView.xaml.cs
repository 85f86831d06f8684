/*
 * Code-behind for the view of one combined function, whose DataContext is expected to be a
 * CombinedFunctionsData, with a DataGrid named ReferenceTable listing its function references and
 * an element named FunctionreferenceConfiguration showing the selected one. Button handlers turn
 * clicks into events carrying the current data; the owner that handles them does the actual
 * change, after which the grid's default view is refreshed. Selection is steered so a row is
 * chosen: the first row on a new data context or new collection, the last row after the collection
 * changes.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration
{
    /// <summary>
    /// Interaction logic for CombinedFunctionObjectView.xaml
    /// </summary>
    public partial class CombinedFunctionObjectView : UserControl
    {
        #region Events

        /// <summary>
        /// The add combined function.
        /// </summary>
        public event EventHandler AddCombinedFunction;

        /// <summary>
        /// The remove combined function.
        /// </summary>
        public event EventHandler<CombinedFunctionsData> RemoveCombinedFunction;

        /// <summary>
        /// The add reference function.
        /// </summary>
        public event EventHandler<CombinedFunctionsData> AddReferenceFunction;

        /// <summary>
        /// The remove reference function.
        /// </summary>
        public event EventHandler<FunctionReferenceData> RemoveReferenceFunction;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CombinedFunctionObjectView"/> class.
        /// </summary>
        public CombinedFunctionObjectView()
        {
            InitializeComponent();
            // Watches ReferenceTable's ItemsSource so OnItemsSourceChanged runs each time the grid
            // is given another collection object.
            var itemsSourceDescriptor = DependencyPropertyDescriptor.FromProperty(
                ItemsControl.ItemsSourceProperty,
                typeof(DataGrid));

            itemsSourceDescriptor?.AddValueChanged(
                this.ReferenceTable,
                OnItemsSourceChanged);

            // The descriptor keeps a strong reference to the handler, so it is removed on unload
            // and added again on load.
            this.Loaded += (sender, e) =>
            {
                // Unsubscribing first keeps a single subscription across the first load and any
                // later unload and reload.
                itemsSourceDescriptor?.RemoveValueChanged(this.ReferenceTable, OnItemsSourceChanged);
                itemsSourceDescriptor?.AddValueChanged(this.ReferenceTable, OnItemsSourceChanged);
            };
            this.Unloaded += (sender, e) => itemsSourceDescriptor?.RemoveValueChanged(this.ReferenceTable, OnItemsSourceChanged);
        }

        private void AddCombFunction(object sender, RoutedEventArgs e)
        {
            this.OnAddCombinedFunction();
        }

        private void RemoveCombFunction(object sender, RoutedEventArgs e)
        {
            // Any DataContext other than a CombinedFunctionsData makes the click do nothing.
            var dataGrid = this.DataContext as CombinedFunctionsData;
            if (dataGrid != null)
            {
                this.OnRemoveCombinedFunction(dataGrid);
            }
        }

        private void AddReference(object sender, RoutedEventArgs e)
        {
            // The clicked button is passed as sender, so the receiver knows which control asked
            // for the new reference.
            var dataGrid = this.DataContext as CombinedFunctionsData;

            if (dataGrid != null)
            {
                this.OnAddReferenceFunction(sender, dataGrid);
            }

            // Refreshes after the handlers have run, so the grid's rows reflect a reference the
            // owner has just added.
            if (this.ReferenceTable.ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(this.ReferenceTable.ItemsSource).Refresh();
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:Avoid uncalled private code", Justification = "Called in XAML.")]
        private void ReferenceTable_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid != null)
            {
                // Selects the first row whenever the grid gets a new data context, so a reference
                // is shown in the detail element when one exists.
                grid.SelectedIndex = 0;
            }
        }

        private void DeleteReference(object sender, RoutedEventArgs routedEventArgument)
        {
            // Only the selected reference can be removed; with no selection no event is raised,
            // but the view is still refreshed.
            var value = this.ReferenceTable.SelectedValue as FunctionReferenceData;
            if (value != null)
            {
                this.OnRemoveReferenceFunction(value);
            }

            if (this.ReferenceTable.ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(this.ReferenceTable.ItemsSource).Refresh();
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:Avoid uncalled private code", Justification = "Called in XAML.")]
        private void ReferenceSelected(object sender, SelectionChangedEventArgs eventArguments)
        {
            // Only the first newly selected item goes to the detail element; when the selection is
            // cleared, that element keeps showing the last selected reference.
            if (eventArguments.AddedItems != null
                && eventArguments.AddedItems.Count != 0)
            {
                var selectedFunction = eventArguments.AddedItems[0];

                if (selectedFunction != null)
                {
                    this.FunctionreferenceConfiguration.DataContext = selectedFunction;
                }
            }
        }

        /// <summary>
        /// The on remove combined function.
        /// </summary>
        /// <param name="removedData">
        /// The removed data.
        /// </param>
        protected virtual void OnRemoveCombinedFunction(CombinedFunctionsData removedData)
        {
            var handler = this.RemoveCombinedFunction;
            handler?.Invoke(this, removedData);
        }

        /// <summary>
        /// The on add combined function.
        /// </summary>
        protected virtual void OnAddCombinedFunction()
        {
            var handler = this.AddCombinedFunction;
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The on add reference function.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="referencedData">
        /// The referenced data.
        /// </param>
        protected virtual void OnAddReferenceFunction(object sender, CombinedFunctionsData referencedData)
        {
            var handler = this.AddReferenceFunction;
            handler?.Invoke(sender, referencedData);
        }

        /// <summary>
        /// The on remove reference function.
        /// </summary>
        /// <param name="removedFunctionData">
        /// The removed function data.
        /// </param>
        protected virtual void OnRemoveReferenceFunction(FunctionReferenceData removedFunctionData)
        {
            var handler = this.RemoveReferenceFunction;
            handler?.Invoke(this, removedFunctionData);
        }

        private void OnItemsSourceChanged(object sender, EventArgs e)
        {
            // Acts only when the grid has a data context and its source is an
            // ObservableCollection<FunctionReferenceData>; any other source gets no selection
            // handling.
            if (sender is DataGrid dataGrid && dataGrid.DataContext != null)
            {
                if (dataGrid.ItemsSource is ObservableCollection<FunctionReferenceData> observableCollection)
                {
                    // After any add, remove or reset that leaves items, selects the last row; e.g.
                    // with 3 references after an add, index 2, so a reference just appended at the
                    // end is selected.
                    observableCollection.CollectionChanged += (o, args) =>
                    {
                        if (o is ObservableCollection<FunctionReferenceData> collection
                            && collection.Count > 0)
                        {
                            dataGrid.SelectedIndex = collection.Count - 1;
                        }
                    };

                    // When the collection is first assigned, the first row is selected if there is
                    // one.
                    if (observableCollection.Count != 0)
                    {
                        dataGrid.SelectedIndex = 0;
                    }
                }
            }
        }
    }
}
