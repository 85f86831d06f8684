/*
 * Code-behind for a table of actuator rows (ValueTable). It turns row button clicks and selection
 * changes into AddNew, RemoveOne and SelectedOne events carrying the row's ActuatorData, and
 * leaves the list changes to the handlers. AddButton is kept visible only while the table has no
 * rows: it is rechecked on load, on data-context change and after layout passes, hidden at once on
 * add, and shown on remove when the last row goes.
 */
using System;
using System.Windows;

namespace DORRIFEN.SeatConfiguration.ActuatorsConfiguration
{
    public partial class ActuatorsViewNG
    {
        public ActuatorsViewNG()
        {
            InitializeComponent();   
        }


        /// <summary>
        /// Carries the clicked row's data, or null when raised from the empty-table add button.
        /// </summary>
        public event EventHandler<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> AddNew;

        protected virtual void OnAddNew(Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData e)
        {
            EventHandler<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> handler = AddNew;
            handler?.Invoke(this, e);
        }

        public event EventHandler<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> RemoveOne;

        protected virtual void OnRemoveOne(Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData e)
        {
            EventHandler<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> handler = RemoveOne;
            handler?.Invoke(this, e);
        }

        public event EventHandler<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> SelectedOne;

        protected virtual void OnSelectedOne(Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData e)
        {
            EventHandler<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> handler = SelectedOne;
            handler?.Invoke(this, e);
        }

        private void ActuatorObjectView_OnAddNew(object sender, Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData e)
        {
            // Hidden before the handler adds the row; the next visibility check confirms this from
            // the real count.
            AddButton.Visibility = Visibility.Hidden;
            OnAddNew(e);
        }

        private void ActuatorObjectView_OnRemoveOne(object sender, Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData e)
        {
	        // Rows are counted before the handler removes one. With 1 row the table is about to be
	        // empty, so the button is shown; with 3 rows it stays hidden.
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

	        OnRemoveOne(e);
        }

        private void ActuatorObjectView_OnSelectedOne(object sender, Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData e)
        {
            OnSelectedOne(e);
        }

        private void AddRow_OnClick(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is taken as the row's ActuatorData; the cast throws if it
            // is anything else.
            ActuatorObjectView_OnAddNew(sender, (Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData)((FrameworkElement)sender).DataContext);
        }

        private void RemoveRow_OnClick(object sender, RoutedEventArgs e)
        {
            ActuatorObjectView_OnRemoveOne(sender, (Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData)((FrameworkElement)sender).DataContext);
        }

        private void ValueTable_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, so SelectedOne can carry null.
            ActuatorObjectView_OnSelectedOne(sender, ValueTable.SelectedItem as Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData);
        }

        private void AddActuator_OnClick(object sender, RoutedEventArgs e)
        {
            // Raised with null because there is no row to pass.
            OnAddNew(null);
            AddButton.Visibility = Visibility.Hidden;
        }

        private void ValueTable_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckPLusButtonVisibility();
        }

        /// <summary>
        /// ItemsSource is a plain IEnumerable, so rows are counted by enumeration; a null source
        /// counts as empty.
        /// </summary>
        private void CheckPLusButtonVisibility()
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

        private void ActuatorsViewNG_OnLoaded(object sender, RoutedEventArgs e)
        {
            CheckPLusButtonVisibility();
        }

        /// <summary>
        /// LayoutUpdated fires after any layout pass, so this also catches rows changed outside
        /// these handlers, at the cost of enumerating the source each time.
        /// </summary>
        private void ValueTable_LayoutUpdated(object sender, EventArgs e)
        {
            CheckPLusButtonVisibility();
        }
    }
}
