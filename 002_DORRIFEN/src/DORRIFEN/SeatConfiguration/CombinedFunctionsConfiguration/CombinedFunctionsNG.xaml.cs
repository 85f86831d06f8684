/*
 * Code-behind for a list of combined functions (ValueTable). It relays add and remove requests,
 * from each row view and from its own add button, as events on this control for an outer handler
 * to act on. Row views are wired up as their containers load. AddButton is shown only while the
 * list is empty. It is rechecked when ValueTable's ItemsSource is replaced, through a
 * property-descriptor callback attached in the constructor and on each load and detached on
 * unload, and it is set directly when a row asks to add or remove.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration
{
    public partial class CombinedFunctionsNG
    {
        public CombinedFunctionsNG()
        {
            InitializeComponent();

            // The descriptor reports only a replaced ItemsSource, not rows added to or removed
            // from the same collection.
            var itemsSourceDescriptor = DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ListBox));
            
            // The descriptor keeps a strong reference to this handler, so it is removed on unload
            // and added again on load.
            itemsSourceDescriptor?.AddValueChanged(ValueTable, OnItemsSourceChanged);  
            Unloaded += CombinedFunctionsNG_Unloaded;
        }

        private void CombinedFunctionsNG_Unloaded(object sender, RoutedEventArgs e)
        {
            var itemsSourceDescriptor = DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ListBox));
            itemsSourceDescriptor?.RemoveValueChanged(ValueTable, OnItemsSourceChanged);
        }

        private void OnItemsSourceChanged(object sender, EventArgs e)
        {
            CheckPlusButtonVisibility();
        }

        /// <summary>
        /// Counts rows by enumerating ItemsSource; a null source or no rows shows the add button,
        /// and any row hides it.
        /// </summary>
        private void CheckPlusButtonVisibility()
        {
           int count = 0; 
            if (ValueTable.ItemsSource != null)
            {
                foreach (var item in ValueTable.ItemsSource)
                {
                    count++;
                }

                if (count > 0)
                {
                    AddButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    AddButton.Visibility = Visibility.Visible;
                } 
            } 
            else
            { 
                AddButton.Visibility = Visibility.Visible; 
            }

        }

        private void CombinedFunctionObjectView_OnAddCombinedFunction(object sender, EventArgs e)
        {
           // Hidden at once because the descriptor callback fires only when ItemsSource is
           // replaced, not when a row is added to the current collection.
           AddButton.Visibility = Visibility.Hidden;
            
            OnAddCombinedFunction();
        }

        private void CombinedFunctionObjectView_OnRemoveCombinedFunction(object sender, CombinedFunctionsData e)
        {
	        // Rows are counted before the handler removes one. A count of 1 means the list is
	        // about to be empty, so the button is shown; 2 rows leave it hidden.
	        int count = 0;
	        foreach (var item in ValueTable.ItemsSource)
	        {
		        count++;
	        }
	        if (count > 1)
	        {
		        AddButton.Visibility = Visibility.Hidden;
	        }
	        else
	        {
		        AddButton.Visibility = Visibility.Visible;
	        }

	        OnRemoveCombinedFunction(e);
        }

        private void Add_OnClick(object sender, RoutedEventArgs e)
        {
            AddButton.Visibility = Visibility.Hidden;

            OnAddCombinedFunction();
        }

        private void CombinedFunctionObjectView_OnAddReferenceFunction(object sender, CombinedFunctionsData e)
        {
            // Passes the row view on as sender, unlike the other relays, which send this control.
            OnAddReferenceFunction(sender, e);
        }

        private void CombinedFunctionObjectView_OnRemoveReferenceFunction(object sender, FunctionReferenceData e)
        {
            OnRemoveReferenceFunction(e);
        }

        /// <summary>
        /// Joins the row view to this list's handlers; an event on a view of this assembly inside a
        /// template can't be set in XAML. A row loaded again is joined only once.
        /// </summary>
        private void CombinedFunctionRow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The sender is the item container, whose Content must be a
            // CombinedFunctionObjectView; the casts throw otherwise.
            var row = (CombinedFunctionObjectView)((System.Windows.Controls.ContentControl)sender).Content;
            row.AddCombinedFunction -= CombinedFunctionObjectView_OnAddCombinedFunction;
            row.AddCombinedFunction += CombinedFunctionObjectView_OnAddCombinedFunction;
            row.RemoveCombinedFunction -= CombinedFunctionObjectView_OnRemoveCombinedFunction;
            row.RemoveCombinedFunction += CombinedFunctionObjectView_OnRemoveCombinedFunction;
            row.AddReferenceFunction -= CombinedFunctionObjectView_OnAddReferenceFunction;
            row.AddReferenceFunction += CombinedFunctionObjectView_OnAddReferenceFunction;
            row.RemoveReferenceFunction -= CombinedFunctionObjectView_OnRemoveReferenceFunction;
            row.RemoveReferenceFunction += CombinedFunctionObjectView_OnRemoveReferenceFunction;
        }

        public event EventHandler AddCombinedFunction;
        /// <summary>
        /// Carries no row data; the handler decides what to add.
        /// </summary>
        protected virtual void OnAddCombinedFunction()
        {
            EventHandler handler = AddCombinedFunction;
            handler?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<CombinedFunctionsData> RemoveCombinedFunction;
        protected virtual void OnRemoveCombinedFunction(CombinedFunctionsData e)
        {
            EventHandler<CombinedFunctionsData> handler = RemoveCombinedFunction;
            handler?.Invoke(this, e);
        }

        public event EventHandler<CombinedFunctionsData> AddReferenceFunction;
        protected virtual void OnAddReferenceFunction(object sender, CombinedFunctionsData e)
        {
            EventHandler<CombinedFunctionsData> handler = AddReferenceFunction;
            handler?.Invoke(sender, e);
        }

        public event EventHandler<FunctionReferenceData> RemoveReferenceFunction;
        protected virtual void OnRemoveReferenceFunction(FunctionReferenceData e)
        {
            EventHandler<FunctionReferenceData> handler = RemoveReferenceFunction;
            handler?.Invoke(this, e);
        }

        private void CombinedFunctionsNG_Loaded(object sender, RoutedEventArgs e)
        {
           // Removing before adding keeps exactly one subscription, whether or not the
           // constructor's or an earlier load's subscription is still attached.
           var itemsSourceDescriptor = DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ListBox));
           itemsSourceDescriptor?.RemoveValueChanged(ValueTable, OnItemsSourceChanged);
           itemsSourceDescriptor?.AddValueChanged(ValueTable, OnItemsSourceChanged);
           // Recheck now, since ItemsSource may have been replaced while unloaded, when no
           // callback was attached.
           CheckPlusButtonVisibility();
        }




    }
}
