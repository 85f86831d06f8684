/*
 * A collapsible side-menu node made of a header and a list box of SideMenuItemModel entries held
 * in an observable collection. Clicking the header asks the OnMenuNodeSelected subscriber for
 * approval. After approval, the item area animates open to 34 pixels per item or closes to zero
 * height, and that height also serves as the open or closed state. Selecting an item goes through
 * SelectSideMenuItem, and the OnMenuItemSelected subscriber may veto it. After a veto, the
 * selection-changed handler switches the list box back to the previously selected item without
 * calling the subscriber again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DORRIFEN.Controls.DataModel;

namespace DORRIFEN.Controls {
    /// <summary>
    ///     Interaction logic for SideMenuNodeControl.xaml
    /// </summary>
    public partial class SideMenuNodeControl {

        /// <summary>
        /// Pixel height of one item; the open height is this times the item count, so 3 items give
        /// 102.
        /// </summary>
        private const int BarItemHeight = 34;

        #region Property
        public object NodeModel { get; set; }

        private readonly ObservableCollection<SideMenuItemModel> _sideMenuItemList;
        public ObservableCollection<SideMenuItemModel> SideMenuItemList => _sideMenuItemList;
        #endregion
        
        #region Event

        /// <summary>
        /// Both handlers return bool, and only a true result lets the toggle or selection take
        /// effect; with no subscriber the null-conditional invoke gives null, which counts as a
        /// refusal.
        /// </summary>
        internal delegate bool MenuNodeSelectedEventHandler(object nodeModel);
        internal event MenuNodeSelectedEventHandler OnMenuNodeSelected;

        internal delegate bool MenuItemSelectedEventHandler(object itemModel, int sideMenuItemIndex);
        internal event MenuItemSelectedEventHandler OnMenuItemSelected;
        #endregion

        public SideMenuNodeControl() {
            InitializeComponent();
            _sideMenuItemList = new ObservableCollection<SideMenuItemModel>();
            SideMenuItemListBox.ItemsSource = _sideMenuItemList;
            // Starting at zero height marks the node as closed, which is the state the show and
            // hide logic reads.
            SideMenuItemViewBox.Height = 0;        
        }

        
        /// <summary>
        /// Items are appended in order, and an item's position becomes the index passed to
        /// OnMenuItemSelected.
        /// </summary>
        public void AddMenuItem(ImageSource icon, string text, object itemModel = null, uint guid = 0) {
            SideMenuItemModel sideMenuItem = new SideMenuItemModel {
                MenuIcon = icon,
                MenuText = text,
                ItemModel = itemModel,
                Guid = guid,
            };

            _sideMenuItemList.Add(sideMenuItem);
        }

        public void HideMenuItems() {
            // If Menu is alreay hidden, do nothing
            if (SideMenuItemViewBox.Height == 0)
                return;

            // Animate Hiding Menu
            DoubleAnimation itemAnimateHide = new DoubleAnimation {
                AutoReverse = false,
                From = SideMenuItemViewBox.Height,
                To = 0,
                Duration = new Duration(TimeSpan.FromMilliseconds(100))
            };

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(itemAnimateHide);
            Storyboard.SetTargetName(itemAnimateHide, SideMenuItemViewBox.Name);
            Storyboard.SetTargetProperty(itemAnimateHide, new PropertyPath(FrameworkElement.HeightProperty));

            // Begin(this) resolves the target name in this control's namescope; the animation
            // holds its end value, so reading Height afterwards gives the animated result.
            storyboard.Begin(this);
        }

        /// <summary>
        /// The animation starts from the current height, so calling this while the node is open
        /// resizes it to the current item count; UpdateOpenSideMenuNodeHeight relies on this.
        /// </summary>
        private void ShowMenuItems(int selectedIndex = 0) {
            // If Model isn't ready, skip opening
            if (_sideMenuItemList.Count < 1)
                return;

            // Animate Showing Menu
            DoubleAnimation itemAnimateShow = new DoubleAnimation {
                AutoReverse = false,
                From = SideMenuItemViewBox.Height,
                To = BarItemHeight * _sideMenuItemList.Count,
                Duration = new Duration(TimeSpan.FromMilliseconds(300))
            };

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(itemAnimateShow);
            Storyboard.SetTargetName(itemAnimateShow, SideMenuItemViewBox.Name);
            Storyboard.SetTargetProperty(itemAnimateShow, new PropertyPath(FrameworkElement.HeightProperty));

            storyboard.Begin(this);
            
            if (_sideMenuItemList.Count > selectedIndex) {
                // Clearing the selection before setting the index makes the assignment count as a
                // change, so the selection handler runs even if that index was already selected;
                // an out-of-range index skips selection entirely.
                SideMenuItemListBox.SelectedValue = null;
                SideMenuItemListBox.SelectedIndex = selectedIndex;
                SideMenuItemListBox.SelectedValue = _sideMenuItemList.ElementAt(selectedIndex);
            }
                
     
        }
        private void SideMenuNodeSelected(object sender, MouseButtonEventArgs e) {
            if (OnMenuNodeSelected?.Invoke(NodeModel) == true) {
                // A height below 1 counts as closed, so a click toggles the node, but only when
                // the subscriber returned true.
                if(SideMenuItemViewBox.Height <1) 
                    ShowMenuItems();                
                else {
                    HideMenuItems();                    
                }
            }
        }

        public void OpenSideMenuNode() {
            // This only opens the node; if the node is already open, the call does nothing, and
            // the handler ignores the null sender and arguments.
            if (SideMenuItemViewBox.Height < 1)
                SideMenuNodeSelected(null, null);
        }

        public void UpdateOpenSideMenuNodeHeight(int selectedIndex = 0) {
            ShowMenuItems(selectedIndex);
        }

        /// <summary>
        /// Index to switch back to after a veto; it is set by SelectSideMenuItem and cleared by the
        /// next selection change.
        /// </summary>
        private int? _menuItemSelectionCanceledCurrentIndex;
        private void SideMenuItemSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!(e.Source is ListBox senderListBox))
                return;

            int selectedIndex = senderListBox.SelectedIndex;
            if (selectedIndex > -1) {
                if (_menuItemSelectionCanceledCurrentIndex != null) {
                    // When the list box fires again because of the switch back, the index matches
                    // the cached one, and returning here keeps the subscriber from being asked a
                    // second time.
                    bool isRestoring = _menuItemSelectionCanceledCurrentIndex == selectedIndex;
                    _menuItemSelectionCanceledCurrentIndex = null;
                    if (isRestoring)
                        return;
                }

                // After a veto, setting the cached index re-enters this handler, which stops at
                // the check above; if no item was selected before, nothing is cached and the list
                // box keeps the new selection.
                if (!SelectSideMenuItem(_sideMenuItemList[selectedIndex], selectedIndex))
                    if (_menuItemSelectionCanceledCurrentIndex != null)
                        senderListBox.SelectedIndex = (int)_menuItemSelectionCanceledCurrentIndex;
            }
            
        }


        /// <summary>
        /// Returns true for a null item or an approved selection, and false after a veto; on
        /// approval exactly one item ends up with Selected set.
        /// </summary>
        public bool SelectSideMenuItem(SideMenuItemModel sideMenuItem,int sideMenuItemIndex) {
            if (sideMenuItem != null) {

                // If it isn't a valid item it won't execute the callback and just return true
                if (OnMenuItemSelected?.Invoke(sideMenuItem.ItemModel, sideMenuItemIndex) == true) {
                    foreach (var sideMenuBaseModel in _sideMenuItemList) 
                        sideMenuBaseModel.Selected = false;
                    
                    sideMenuItem.Selected = true;
                    return true;
                }

                // Temporarily cached for returning to the previous selction when user click Cancel message box 
                for(int i=0; i< _sideMenuItemList.Count;i++)
                    if (_sideMenuItemList[i].Selected)
                        _menuItemSelectionCanceledCurrentIndex = i;

                return false;
            }

            return true;
        }

        /// <summary>
        ///     This handler is to fix the bugs passing mousewheel message to the non-visible scrolling parent
        /// </summary>
        private void SideMenuItemPreviewMouseWheelHandler(object sender, MouseWheelEventArgs e) {
            // The event is marked handled and raised again as MouseWheel on the sender's parent;
            // sender must be a Control whose Parent is a UIElement.
            if (e.Handled == false) {
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                };

                (((Control)sender).Parent as UIElement).RaiseEvent(eventArg);
            }
        }
    }
}
