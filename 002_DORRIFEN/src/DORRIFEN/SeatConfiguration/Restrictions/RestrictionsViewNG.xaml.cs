using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Interaction logic for RestrictionsViewNG.xaml
    /// </summary>
    public partial class RestrictionsViewNG : UserControl
    {
        private readonly DependencyPropertyDescriptor descriptor;

        public RestrictionsViewNG()
        {
            InitializeComponent();

            // this is a form of Property Changed Notifier for a ListBox or ComboBox
            // When the ItemsSource has been changed, then this event is fired.
            descriptor = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListBox));
            // FromProperty can return null; skipping registration then only means the add button
            // is not refreshed on ItemsSource changes.
            if (descriptor != null)
            {
                descriptor.AddValueChanged(RestrictionsTableTable, OnItemsSourceChanged);
            }
            Unloaded += RestrictionsViewNG_OnUnloaded;
        }

        private void RestrictionsViewNG_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (descriptor != null)
            {
                descriptor.RemoveValueChanged(RestrictionsTableTable, OnItemsSourceChanged);
            }
        }

        private void RestrictionObjectView_OnAddNewCondition(object sender, RestrictionData e)
        {
            OnAddCondition(e);
        }

        public event EventHandler<RestrictionData> AddCondition;

        private void OnItemsSourceChanged(object sender, EventArgs e)
        {
            CheckPlusButtonVisibility();
        }

        /// <summary>
        /// Shows the add button only when the list has no items; a null ItemsSource counts as
        /// empty.
        /// </summary>
        private void CheckPlusButtonVisibility()
        {
            // For some reasons this is working better than Count on the source, but it'll do
            int HowMany = 0;
            // ItemsSource is only IEnumerable, so items are counted by enumeration rather than
            // through Count.
            if (RestrictionsTableTable.ItemsSource != null)
            {
                foreach (object o in RestrictionsTableTable.ItemsSource)
                {
                    HowMany += 1;
                }

                if (HowMany > 0)
                {
                    this.AddButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.AddButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.AddButton.Visibility = Visibility.Visible;
            }
        }

        protected virtual void OnAddCondition(RestrictionData e)
        {
            AddCondition?.Invoke(this, e);
        }

        private void RestrictionObjectView_OnRemoveCondition(object sender, ConditionsData e)
        {
            OnRemoveCondition(e);
        }

        public event EventHandler<ConditionsData> RemoveCondition;

        // Wrap event invocations inside a protected virtual method
        // to allow derived classes to override the event invocation behavior
        protected virtual void OnRemoveCondition(ConditionsData e)
        {
            RemoveCondition?.Invoke(this, e);
        }

        private void RemoveRestriction_OnClick(object sender, RoutedEventArgs e)
        {
            RestrictionObjectView_OnRemoveRestriction(sender, (RestrictionData)((FrameworkElement)sender).DataContext);
        }

        private void AddCondition_OnClick(object sender, RoutedEventArgs e)
        {
            RestrictionObjectView_OnAddNewCondition(sender, (RestrictionData)((FrameworkElement)sender).DataContext);
        }

        private void RemoveCondition_OnClick(object sender, RoutedEventArgs e)
        {
            RestrictionObjectView_OnRemoveCondition(sender, (ConditionsData)((FrameworkElement)sender).DataContext);
        }

        /// <summary>
        /// Hidden keeps the button's layout slot, so the list row does not shift when it
        /// disappears.
        /// </summary>
        private void Add_OnClick(object sender, RoutedEventArgs e)
        {
            this.AddButton.Visibility = Visibility.Hidden;
            OnAddRestriction();
        }

        private void RestrictionObjectView_OnAddRestriction(object sender, EventArgs e)
        {
            this.AddButton.Visibility = Visibility.Hidden;
            OnAddRestriction();
        }

        /// <summary>
        /// The count is taken before removal is raised, so a count of 1 means the list is about to
        /// become empty and the button must come back.
        /// </summary>
        private void RestrictionObjectView_OnRemoveRestriction(object sender, RestrictionData e)
        {
            // Den Add Button wieder anzeigen wenn keine restrictions vorhanden sind

            int count = 0;

            // ItemsSource is enumerated without a null check; removal is only reachable from items
            // inside the list, so a source is expected to be set.
            foreach (object o in RestrictionsTableTable.ItemsSource)
            {
                count += 1;
            }

            if (count > 1)
            {
                this.AddButton.Visibility = Visibility.Hidden;
            }
            else
            {
                this.AddButton.Visibility = Visibility.Visible;
            }

            OnRemoveRestriction(e);
        }

        public event EventHandler AddRestriction;

        // Wrap event invocations inside a protected virtual method
        // to allow derived classes to override the event invocation behavior
        protected virtual void OnAddRestriction()
        {
            AddRestriction?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<RestrictionData> RemoveRestriction;

        // Wrap event invocations inside a protected virtual method
        // to allow derived classes to override the event invocation behavior
        protected virtual void OnRemoveRestriction(RestrictionData e)
        {
            RemoveRestriction?.Invoke(this, e);
        }



        /// <summary>
        /// Covers the case where ItemsSource was assigned before the descriptor hook could see a
        /// change.
        /// </summary>
        private void RestrictionsViewNG_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (descriptor != null)
            {
                descriptor.RemoveValueChanged(RestrictionsTableTable, OnItemsSourceChanged);
                descriptor.AddValueChanged(RestrictionsTableTable, OnItemsSourceChanged);
            }
            CheckPlusButtonVisibility();
        }
    }
}
