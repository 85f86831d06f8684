using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;

namespace DORRIFEN.SeatConfiguration.MappingConfiguration
{
    /// <summary>
    /// Interaction logic for MappingViewNG.xaml
    /// </summary>
    public partial class MappingViewNG : UserControl
    {
        public MappingViewNG()
        {
            InitializeComponent();
        }

        public event EventHandler<HardwareAssignmentData> AddNew;
        public event EventHandler<HardwareAssignmentData> RemoveOne;

        // Wrap event invocations inside a protected virtual method
        // to allow derived classes to override the event invocation behavior
        protected virtual void OnAddNew(HardwareAssignmentData e)
        {
            AddNew?.Invoke(this, e);
        }

        // Wrap event invocations inside a protected virtual method
        // to allow derived classes to override the event invocation behavior
        protected virtual void OnRemoveOne(HardwareAssignmentData e)
        {
            RemoveOne?.Invoke(this, e);
        }

        private void MappingView_OnAddNew(object sender, HardwareAssignmentData e)
        {
            this.AddButton.Visibility = Visibility.Hidden;
            OnAddNew(e);
        }

        /// <summary>
        /// Removal is raised first so the visibility check sees the list after the handler has
        /// changed it.
        /// </summary>
        private void MappingView_OnRemoveOne(object sender, HardwareAssignmentData e)
        {
            OnRemoveOne(e);
            CheckPlusButtonVisibility();
        }

        private void AddRow_OnClick(object sender, RoutedEventArgs e)
        {
            MappingView_OnAddNew(sender, (HardwareAssignmentData)((FrameworkElement)sender).DataContext);
        }

        private void RemoveRow_OnClick(object sender, RoutedEventArgs e)
        {
            MappingView_OnRemoveOne(sender, (HardwareAssignmentData)((FrameworkElement)sender).DataContext);
        }

        /// <summary>
        /// Null payload signals an add from the empty state rather than from an existing row.
        /// </summary>
        private void AddMapping_OnClick(object sender, RoutedEventArgs e)
        {
            OnAddNew(null);
            this.AddButton.Visibility = Visibility.Hidden;
        }

        private void ValueTable_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckPlusButtonVisibility();
        }

        private void CheckPlusButtonVisibility()
        {
            // For some reasons this is working better than Count on the source, but it'll do
            int HowMany = 0;
            if (this.ValueTable.ItemsSource != null)
            {
                foreach (object o in this.ValueTable.ItemsSource)
                {
                    HowMany += 1;
                }

                this.AddButton.Visibility = (HowMany > 0) ? Visibility.Hidden : Visibility.Visible;
            }
            else
            {
                this.AddButton.Visibility = Visibility.Visible;
            }
        }

        private void MappingViewNG_OnLoaded(object sender, RoutedEventArgs e)
        {
            CheckPlusButtonVisibility();
        }

        /// <summary>
        /// LayoutUpdated fires very often; the check is kept cheap because it runs on every layout
        /// pass.
        /// </summary>
        private void ValueTable_LayoutUpdated(object sender, EventArgs e)
        {
            CheckPlusButtonVisibility();
        }
    }
}
