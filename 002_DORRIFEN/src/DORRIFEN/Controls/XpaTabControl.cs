/*
 * Shows a row of tabs, one XpaTabItemControl per XpaTabItem of the bound collection, placed in
 * ParentPanel inside TabScrollViewer. Assigning a new ItemsSource rebuilds every tab;
 * SelectedIndex and SelectedFirstItem decide which tab is marked selected, and SelectedIndex also
 * scrolls that tab into view. Clicks and close requests on a tab are passed on through
 * OnItemSelect and OnDeleteItem with the tab's file name as sender. A language change refreshes
 * the header of the online system tab.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.DataTypes.Events;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.Controls
{
    public partial class XpaTabControl : UserControl
    {
        #region Dependency Property
        /// <summary>
        /// Only assigning a different collection runs the callback; items added to or removed from
        /// the same collection do not rebuild the tabs.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<XpaTabItem>), typeof(XpaTabControl),
                new PropertyMetadata(ItemsSourceChanged));
        /// <summary>
        /// Setting the same value again does not run the callback, so re-selecting an unchanged
        /// index neither updates the tabs nor scrolls.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(XpaTabControl),
                new PropertyMetadata(SelectedIndexChanged));
        public static readonly DependencyProperty SelectedFirstItemProperty =
            DependencyProperty.Register("SelectedFirstItem", typeof(bool), typeof(XpaTabControl),
                new PropertyMetadata(SelectedFirstItemChanged));
        #endregion

        #region Eventhandler
        public event EventHandler OnItemSelect;
        #region Binding. This Event is needed for XPA Resource Request by update the current parameter request.
        public event EventHandler OnDeleteItem;
        #endregion
        #endregion


        #region Member Variablen
        /// <summary>
        /// Index used for scrolling; -1 means no selection and stops ScrollToSelectedTab, and
        /// SelectedFirstItem sets it to 0.
        /// </summary>
        private int _selectedIndex;
        private ObservableCollection<XpaTabItem> _itemsSource;
        #endregion

        #region Auto Properties
        public ObservableCollection<XpaTabItem> ItemsSource
        {
            get => (ObservableCollection<XpaTabItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool SelectedFirstItem
        {
            get => (bool)GetValue(SelectedFirstItemProperty);
            set => SetValue(SelectedFirstItemProperty, value);
        }
        #endregion

        public XpaTabControl()
        {
            _itemsSource = new ObservableCollection<XpaTabItem>();
            _selectedIndex = -1;
            
            InitializeComponent();

            // The subscription is skipped when no event aggregator is available; the call with the
            // empty collection only clears the panel.
            App.ResolveEventAggregator?.GetEvent<LanguageChangedEvent>()?
                .Subscribe(LanguageChangedHandler);
            CreateTabControls(_itemsSource);
        }

        private void LanguageChangedHandler(LanguageChangedEventArgs obj)
        {
            UpdateOnlineSystemTab();
        }

        private void UpdateOnlineSystemTab()
        {
            foreach (var control in ParentPanel.Children)
            {
                // Exact, case-sensitive match on the full stored file name.
                if (control is XpaTabItemControl tabItem && tabItem.XpaFileName.Equals("OnlineSystem.XPA"))
                {
                    tabItem.HeaderName = AppResources.Txt_OnlineSystem;
                }
            }
        }

        private static void ItemsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is XpaTabControl control)
            {
                control.ItemsSourceChanged(args);
            }
        }

        private void ItemsSourceChanged(DependencyPropertyChangedEventArgs args)
        {
            // A null collection leaves the existing tabs in place.
            if (args.NewValue != null)
            {
                _itemsSource = (ObservableCollection<XpaTabItem>) args.NewValue;
                CreateTabControls(_itemsSource);
            }
        }

        private void CreateTabControls(ObservableCollection<XpaTabItem> source)
        {
            ParentPanel.Children.Clear();

            // A lone tab is shown selected; with several tabs none is selected until SelectedIndex
            // or SelectedFirstItem is set.
            bool isSelected = source.Count == 1;

            foreach (XpaTabItem item in source)
            {
                var tabControl = new XpaTabItemControl
                {
                    XpaTabItemSource = item,
                    HeaderName = GetHeaderName(item.FileName, item.WithoutCloseButton),
                    IsSelected = isSelected,
                    XpaFileName = item.FileName,
                    WithoutCloseButton = item.WithoutCloseButton,
                    ToolTip = item.WithoutCloseButton? null : item.FileName
                };

                tabControl.OnDeleteItem += DeleteItem;
                tabControl.OnItemSelect += SelectItem;

                // ItemIndex equals the tab's position in ParentPanel.Children, which the selection
                // and scrolling code relies on.
                tabControl.ItemIndex = ParentPanel.Children.Count;
                ParentPanel.Children.Add(tabControl);
            }
        }

        private string GetHeaderName(string fileName, bool withoutCloseButton)
        {
            string result;
            // Example: "Projects\Plant.v2.xpa" gives file "Plant.v2.xpa" and name "Plant", so a
            // tab without a close button shows "Plant" and one with it shows "Plant.v2.xpa"; a
            // name without a dot is shown unchanged.
            if (fileName.Equals("OnlineSystem.XPA"))
            {
                result = AppResources.Txt_OnlineSystem;
            }
            else
            {
                string file = Path.GetFileName(fileName);
                string[] tokens = file.Split('.');
                string name = tokens.Length > 1 ? tokens[0] : file;
                result = withoutCloseButton ? name : file;
            }

            return result;
        }

        private void SelectItem(object sender, EventArgs e)
        {
            var selected = sender as XpaTabItemControl;

            if (selected != null)
            {
                if (ParentPanel?.Children?.Count > 0)
                {
                    foreach (object itemControl in ParentPanel.Children)
                    {
                        if (itemControl is XpaTabItemControl item)
                        {
                            // Only the tab whose ItemIndex matches the clicked tab stays selected;
                            // SelectedIndex and _selectedIndex are left as they are.
                            item.IsSelected = item.ItemIndex == selected.ItemIndex;
                        }
                    }
                }
                // Subscribers receive the file name string as sender, not the tab control.
                OnItemSelect?.Invoke(selected.XpaFileName, e);
            }
        }

        private void DeleteItem(object sender, EventArgs e)
        {
            var selected = sender as XpaTabItemControl;

            if (selected != null)
            {
                // The tab is not removed here; only its file name is passed on, with null event
                // arguments.
                OnDeleteItem?.Invoke(selected.XpaFileName, null);
            }
        }

        private static void SelectedIndexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is XpaTabControl control)
            {
                control.SelectedIndexChanged(args);
            }
        }

        private void SelectedIndexChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                _selectedIndex = (int)args.NewValue;

                if (ParentPanel?.Children?.Count > 0)
                {
                    foreach (object itemControl in ParentPanel.Children)
                    {
                        if (itemControl is XpaTabItemControl item)
                        {
                            // A value of -1, or any index without a tab, leaves every tab
                            // unselected.
                            item.IsSelected = item.ItemIndex == _selectedIndex;
                        }
                    }

                    ScrollToSelectedTab();
                }
            }
        }

        private void ScrollToSelectedTab()
        {
            // Forces a layout pass so ScrollableWidth and the tab positions reflect the current
            // tabs.
            TabScrollViewer.UpdateLayout();

            // Scrolls only when the tabs overflow the viewer; _selectedIndex is used directly as a
            // position in ParentPanel.Children, so it must be a valid one.
            if (TabScrollViewer.ScrollableWidth > 0 && _selectedIndex > -1)
            {
                Point relativePoint = ParentPanel.Children[_selectedIndex].TransformToAncestor(TabScrollViewer)
                    .Transform(new Point(0, 0));

                // The tab's X is relative to the visible area, so adding HorizontalOffset gives
                // its content position, minus 100 for a margin: with offset 300 and the tab at X
                // 50, the new offset is 250 and the tab starts 100 from the left edge.
                double newPos = relativePoint.X - 100 + TabScrollViewer.HorizontalOffset;

                TabScrollViewer.ScrollToHorizontalOffset(newPos);
            }
        }

        private static void SelectedFirstItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is XpaTabControl control)
            {
                control.SelectedFirstItemChanged(args);
            }
        }

        private void SelectedFirstItemChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue is bool newValue)
            {
                if (ParentPanel?.Children?.Count > 0)
                {
                    // CreateTabControls adds only XpaTabItemControl children, which these casts
                    // rely on.
                    foreach (var item in ParentPanel.Children)
                    {
                        (item as XpaTabItemControl).IsSelected = false;
                    }

                    (ParentPanel.Children[0] as XpaTabItemControl).IsSelected = newValue;
                    // _selectedIndex becomes 0 even when the new value is false and no tab is left
                    // selected; this path does not scroll.
                    _selectedIndex = 0;
                }
            }
        }
    }
}
