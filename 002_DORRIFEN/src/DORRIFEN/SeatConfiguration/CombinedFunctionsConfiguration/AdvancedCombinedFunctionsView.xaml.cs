/*
 * Code-behind for a control that lists combined functions in a ListBox named ValueTable and shows
 * an Add button only while that list is empty. Handlers whose signatures match
 * CombinedFunctionObjectView's events re-raise add and remove requests as this control's own
 * events, wrapping payloads in EventArgs<T>, so the owner of the data makes the actual change. The
 * Add button's visibility is recomputed on load and whenever ValueTable is given another
 * ItemsSource, and it is set directly on add and remove.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Jalvetia.Econ.Core.Utilities;

namespace DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration
{
    /// <summary>
    /// Interaction logic for AdvancedCombinedFunctionsView.xaml
    /// </summary>
    public partial class AdvancedCombinedFunctionsView : UserControl
    {
        #region Events

        /// <summary>
        /// The add combined function.
        /// </summary>
        public event EventHandler AddCombinedFunction;

        /// <summary>
        /// The remove combined function.
        /// </summary>
        public event EventHandler<Jalvetia.Econ.Core.Utilities.EventArgs<CombinedFunctionsData>> RemoveCombinedFunction;

        /// <summary>
        /// The add reference function.
        /// </summary>
        public event EventHandler<Jalvetia.Econ.Core.Utilities.EventArgs<object[]>> AddReferenceFunction;
        public event EventHandler<EventArgs<FunctionReferenceData>> RemoveReferenceFunction;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedCombinedFunctionsView"/> class.
        /// </summary>
        public AdvancedCombinedFunctionsView()
        {
            InitializeComponent();
            // The descriptor reports only when ValueTable gets a different ItemsSource object, not
            // items added to or removed from the same collection; the ?. covers a null descriptor.
            var itemsSourceDescriptor = DependencyPropertyDescriptor.FromProperty(
                ItemsControl.ItemsSourceProperty,
                typeof(ListBox));

            itemsSourceDescriptor?.AddValueChanged(
                this.ValueTable,
                OnItemsSourceChanged);

            // The descriptor keeps a strong reference to the handler, so it is removed on unload
            // and added again on load.
            this.Loaded += (sender, e) =>
            {
                // Removing before adding leaves exactly one subscription on the first load, after
                // the constructor has subscribed, and again on every reload after an unload.
                itemsSourceDescriptor?.RemoveValueChanged(this.ValueTable, OnItemsSourceChanged);
                itemsSourceDescriptor?.AddValueChanged(this.ValueTable, OnItemsSourceChanged);
            };
            this.Unloaded += (sender, e) => itemsSourceDescriptor?.RemoveValueChanged(this.ValueTable, OnItemsSourceChanged);
        }

        private void OnItemsSourceChanged(object sender, EventArgs e)
        {
            CheckPlusButtonVisibility();
        }

        private void CheckPlusButtonVisibility()
        {
            // ItemsSource is a plain IEnumerable with no Count, so it is counted by enumeration;
            // e.g. 2 items hide the Add button, while an empty or null source shows it.
            var itemAmount = 0;
            if (this.ValueTable.ItemsSource != null)
            {
                foreach (var item in this.ValueTable.ItemsSource)
                {
                    itemAmount++;
                }

                if (itemAmount > 0)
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

        /// <summary>
        /// Hides the Add button at once, before the owner has added the item, then passes the
        /// request on.
        /// </summary>
        private void CombinedFunctionObjectView_OnAddCombinedFunction(object sender, EventArgs e)
        {
            this.AddButton.Visibility = Visibility.Hidden;
            this.OnAddCombinedFunction();
        }

        private void CombinedFunctionObjectView_OnRemoveCombinedFunction(object sender, CombinedFunctionsData e)
        {
            // Counts the items before the owner removes one: with 2 items, 1 remains and the
            // button stays hidden; with 1 item, none remain and the button shows. ItemsSource must
            // not be null here, since it is enumerated directly.
            var itemAmount = 0;
            foreach (var item in this.ValueTable.ItemsSource)
            {
                itemAmount++;
            }

            if (itemAmount > 1)
            {
                this.AddButton.Visibility = Visibility.Hidden;
            }
            else
            {
                this.AddButton.Visibility = Visibility.Visible;
            }

            this.OnRemoveCombinedFunction(e);
        }

        private void Add_OnClick(object sender, RoutedEventArgs e)
        {
            this.AddButton.Visibility = Visibility.Hidden;
            this.OnAddCombinedFunction();
        }

        private void CombinedFunctionObjectView_OnAddReferenceFunction(object sender, CombinedFunctionsData e)
        {
            // The child's sender is kept as the event sender and is also packed, with the data,
            // into a two-element object array, so the receiver gets both the originating view and
            // its CombinedFunctionsData.
            this.OnAddReferenceFunction(sender, e);
        }

        private void CombinedFunctionObjectView_OnRemoveReferenceFunction(object sender, FunctionReferenceData e)
        {
            this.OnRemoveReferenceFunction(e);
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
        /// The on remove combined function.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected virtual void OnRemoveCombinedFunction(CombinedFunctionsData e)
        {
            var handler = this.RemoveCombinedFunction;
            handler?.Invoke(this, new Jalvetia.Econ.Core.Utilities.EventArgs<CombinedFunctionsData>(e));
        }

        /// <summary>
        /// The on add reference function.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="functionsData">
        /// The functions data.
        /// </param>
        protected virtual void OnAddReferenceFunction(object sender, CombinedFunctionsData functionsData)
        {
            var handler = this.AddReferenceFunction;
            handler?.Invoke(sender, new Jalvetia.Econ.Core.Utilities.EventArgs<object[]>(new[] { sender, functionsData }));
        }

        protected virtual void OnRemoveReferenceFunction(FunctionReferenceData e)
        {
            var handler = this.RemoveReferenceFunction;
            handler?.Invoke(this, new EventArgs<FunctionReferenceData>(e));
        }

        /// <summary>
        /// An ItemsSource set during InitializeComponent, before the value-changed subscription, or
        /// while the control was unloaded raises no OnItemsSourceChanged call, so the button is
        /// recomputed here.
        /// </summary>
        private void AdvancedCombinedFunctionsView_Loaded(object sender, RoutedEventArgs e)
        {
            CheckPlusButtonVisibility();
        }
    }
}
