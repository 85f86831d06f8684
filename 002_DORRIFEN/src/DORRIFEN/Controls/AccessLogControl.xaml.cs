/*
 * Code-behind for a WPF control that holds an access-log grid and a change-log grid. Selecting
 * rows in the access-log grid collects their session IDs and raises OnSessionSelectionChanged. The
 * two check boxes add or clear grouping on each grid's default collection view. Hyperlink clicks
 * try to open their URI in a browser, and the resolve button only forwards its click through
 * OnBtnResolveClicked. Disabling the access-log grid shows an application-wide wait cursor until
 * the grid is enabled again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using DORRIFEN.Data;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Utilities;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.Controls
{
    public partial class AccessLogControl
    {
      
        public AccessLogControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the SessionID of every selected row, and only while at least one row is
        /// selected.
        /// </summary>
        public event OnSessionSelectedDelegate OnSessionSelectionChanged;
        public event System.Action OnBtnResolveClicked;
    

        private void AccessLogTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = (sender as DataGrid).SelectedItems;
            // An empty selection raises nothing, so subscribers keep the last list they received.
            if (selectedItems.Count > 0)
            {
                var selectedIDs = new List<uint>();
                foreach (var item in selectedItems)
                {
                    selectedIDs.Add((item as AccessLogData).SessionID);
                }
                OnSessionSelectionChanged?.Invoke(selectedIDs);
            }
        }

        private void CheckGroupByUserClick(object sender, RoutedEventArgs e)
        {
            // GetDefaultView returns the shared view that the grid displays, so grouping set here
            // changes the grid itself. While ItemsSource is unset the view is null and the click
            // does nothing.
            var view = CollectionViewSource.GetDefaultView(AccessLogTable.ItemsSource);
            if (view != null)
            {
                if (chkGroupByUser.IsChecked.HasValue && chkGroupByUser.IsChecked.Value)
                {
                    view.GroupDescriptions.Add(new PropertyGroupDescription("UserName"));
                }
                else
                {
                    view.GroupDescriptions.Clear();
                }
            }
        }

        private void CheckGroupByParamClick(object sender, RoutedEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(ChangeLogTable.ItemsSource);
            if (view != null)
            {
                if (chkGroupByParam.IsChecked.HasValue && chkGroupByParam.IsChecked.Value)
                {
                    view.GroupDescriptions.Add(new PropertyGroupDescription("ParamName"));
                    // Within the ParamName groups, rows are sorted by Timestamp ascending.
                    // Unchecking removes the grouping and every sort, including a sort the user
                    // set by clicking a column header.
                    view.SortDescriptions.Clear();
                    view.SortDescriptions.Add(new SortDescription("Timestamp", ListSortDirection.Ascending));
                }
                else
                {
                    view.GroupDescriptions.Clear();
                    view.SortDescriptions.Clear();
                }
            }
        }

        private void UserLink_OnClick(object sender, RoutedEventArgs e)
        {
            var link = (Hyperlink)e.OriginalSource;
            if (link.NavigateUri == null)
            {
                return;
            }

            // A link without a NavigateUri is ignored above. When the browser can't be opened, the
            // user gets an info message instead of an error.
            if (!WebHelper.TryOpenUrl(link.NavigateUri.AbsoluteUri))
            {
                EconEnvironment.EconMessage(MessageHandler.MessageType.Info, AppResources.Msg_CanNotOpenWebBrowser);
            }
        }

        private void BtnResolve_OnClick(object sender, RoutedEventArgs e)
        {
            OnBtnResolveClicked?.Invoke();
        }

        private void AccessLogTable_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application. Setting it back to null
            // restores the normal per-element cursors once the grid is enabled again.
            if ((bool)e.NewValue)
            {
                Mouse.OverrideCursor = null;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }
        }
    }
}
