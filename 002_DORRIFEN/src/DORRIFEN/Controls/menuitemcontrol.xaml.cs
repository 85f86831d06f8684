/*
 * Renders one main menu entry with a collapsible list of sub-entries built from a menu model node.
 * MainMenuItem supplies the model root that CreateSubMenuStructure uses to decide each sub-entry's
 * visibility while it fills SubMenuList; SubItemsShow and SubItemsHide then animate the holder
 * open or closed. Clicks on the header or on a sub-entry first ask OnCheckMenuActive whether
 * switching is allowed, show a warning if not, and otherwise raise OnMenuItemSelect or
 * OnSubMenuItemSelect for the host. Positions in SubMenuList match positions in the node's
 * SubEntries, which is how a selected list index is mapped back to its node.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using jalvetia.x1menutree.v00;
using DORRIFEN.Logic;
using System.Collections.ObjectModel;
using DORRIFEN.Controls.DataModel;
using SubmenuItemModel = DORRIFEN.Controls.DataModel.SideMenuItemModel;
using jalvetia.parameterdb.v00;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// Raised on a main entry click with the main node as sender, the index set through SetIndex,
    /// and false as the last flag.
    /// </summary>
    public delegate void MenuItemEvent(object sender, int index, bool Initialize);
    public partial class MenuItemControl : UserControl
    {
        /// <summary>
        /// The default collection in the metadata is one object shared by every instance, so the
        /// constructor gives each control its own collection.
        /// </summary>
        public static readonly DependencyProperty SubMenuListProperty =
            DependencyProperty.Register("SubMenuList", typeof(ObservableCollection<SubmenuItemModel>), typeof(MenuItemControl), new PropertyMetadata(new ObservableCollection<SubmenuItemModel>()));

        #region Properties

        public ObservableCollection<SubmenuItemModel> SubMenuList
        {
            get { return (ObservableCollection<SubmenuItemModel>)GetValue(SubMenuListProperty); }
            set { SetValue(SubMenuListProperty, value); }
        }

        /// <summary>
        /// Selecting by index raises OnSubMenuItemSelect for that sub-entry without touching the
        /// list's selection or Selected flags; -1 and indexes past the end of SubEntries are
        /// ignored. Example: with 4 sub-entries, setting 4 returns, and setting 2 reports the third
        /// node.
        /// </summary>
        public int SubMenuItemIndex
        {
            set
            {
                int selectedIndex = value;
                if (selectedIndex != -1)
                {
                    if (_mainMenuNode.SubEntries.Count <= selectedIndex)
                        return;

                    var selectedNode = _mainMenuNode.SubEntries.ElementAt(selectedIndex) as MenuModelNode;
                    
                    if (OnSubMenuItemSelect != null)
                        OnSubMenuItemSelect(selectedNode, selectedIndex);
                    
                }
            }
        }

        public int SetIndex
        {
            set { _index = value; }
        }

        internal MenuModelNode GetMenubase
        {
            get { return _mainMenuNodeBase; }
        }

        internal event MenuItemEvent OnMenuItemSelect;
        internal event MenuSubItemEvent OnSubMenuItemSelect;
        internal event CheckMenuActiveEvent OnCheckMenuActive;
        #endregion

        #region Members

        /// <summary>
        /// Defines the main node
        /// </summary>
        private MenuModelNode _mainMenuNode;

        /// <summary>
        /// Set together with _mainMenuNode in CreateSubMenuStructure and exposed only through
        /// GetMenubase.
        /// </summary>
        private MenuModelNode _mainMenuNodeBase;
        /// <summary>
        /// Defines the modelRoot of the parameter tree
        /// </summary>
        private ModelRoot _ModelRoot;

        /// <summary>
        /// Index of the main entry (0 -> N)
        /// </summary>
        private int _index;

        /// <summary>
        /// index of the sub entries
        /// </summary>
        private int _SubIndex;

        /// <summary>
        /// Set by SubItemsShow and cleared by SubItemsHide; it records the state and does not by
        /// itself change the layout.
        /// </summary>
        private bool _IsActive;

        /// <summary>
        /// Set just before SubmenuOnSelected reverts the selection, so that the SelectionChanged
        /// event the revert triggers is swallowed once.
        /// </summary>
        private bool _ignoreSelected;
        #endregion

        #region Constructor

        public MenuItemControl()
        {
            InitializeComponent();
            // Starts collapsed; SubItemsShow animates the height open.
            SubmenuHolder.Height = 0;
            SubMenuList = new ObservableCollection<SubmenuItemModel>();
        }
        #endregion

        #region Public method

        /// <summary>
        /// Call this before CreateSubMenuStructure, because its visibility checks read this model
        /// root.
        /// </summary>
        public void MainMenuItem(ModelRoot aModelRoot)
        {
            _ModelRoot = aModelRoot;
        }

        public string Title
        {
            set
            {
                Header.Text = value;
            }
        }

        /// <summary>
        /// Is the current main Menu active
        /// </summary>
        public bool IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }

        /// <summary>
        /// Stores the node and sets the automation id from its Guid, the header text and the icon.
        /// It then rebuilds SubMenuList from SubEntries in order. SubMenuList is cleared, but the
        /// running _SubIndex is not reset here, so list indexes start at 0 only after SubItemsHide
        /// or on a fresh control.
        /// </summary>
        internal void CreateSubMenuStructure(MenuModelNode aMenuModelNode)
        {
            _mainMenuNode = aMenuModelNode;
            _mainMenuNodeBase = aMenuModelNode;
            TheMainControl.SetValue(AutomationProperties.AutomationIdProperty, ((MenuModelEntry)aMenuModelNode).Guid.ToString());
            Header.Text = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aMenuModelNode.TextGuid);
            MainMenuIcon.Source = MenuIconProvider.GetBitmapImage(aMenuModelNode.IconGuid);

            if (_mainMenuNode != null)
            {
                SubMenuList.Clear();

                if (_mainMenuNode.SubEntries == null)
                    return;

                foreach (MenuModelNode iNode in _mainMenuNode.SubEntries)
                {
                    // A sub-entry is visible if its own rule does not hide it and, when it has a
                    // Leafs collection, at least one leaf parameter is visible. Example: a node
                    // with three leaves that are all hidden is set invisible even if its own rule
                    // shows it. An empty Leafs collection also hides it, since notHide stays
                    // false.
                    iNode.IsVisible = !ParameterVisibilityHandler.IsHidden(iNode, _ModelRoot);

                    if (iNode.Leafs != null)
                    {
                        var notHide = false;

                        foreach (MenuModelParam iParam in  iNode.Leafs)
                        {

                            if (ParameterVisibilityHandler.IsHidden(iParam.VisibleReference,iParam.VisibleValue, iParam.EqualCondition, _ModelRoot) ==  false)
                            {
                                notHide = true;
                                break;
                            }
                            
                        }
                        if (notHide == false)
                        {
                            iNode.IsVisible = false;
                        }
                    }

                    // Hidden entries are still added to SubMenuList with IsVisible false, so list
                    // positions keep matching SubEntries positions.
                    AddSubMenu(iNode, MenuIconProvider.GetBitmapImage(iNode.IconGuid));
                }
            }
        }


        /// <summary>
        /// Builds a new node whose sub-entries are cloned recursively, while Leafs and HiddenNodes
        /// are assigned from the source node rather than cloned. A null SubEntries becomes an empty
        /// collection in the copy.
        /// </summary>
        private MenuModelNode Clone(MenuModelNode aMenuModelNode)
        {
            MenuModelNode node = new MenuModelNode();
            node.Leafs = aMenuModelNode.Leafs;
            ObservableCollection<MenuModelEntry> subEntries = new ObservableCollection<MenuModelEntry>();
            if (aMenuModelNode.SubEntries != null)
            {
                foreach (MenuModelNode iSubnode in aMenuModelNode.SubEntries)
                {
                    MenuModelNode cloned = Clone(iSubnode);
                    subEntries.Add(cloned);
                }
            }
            node.SubEntries = subEntries;
            node.AsTable = aMenuModelNode.AsTable;
            node.HiddenNodes = aMenuModelNode.HiddenNodes;
            node.HideIfNotPresentGuid = aMenuModelNode.HideIfNotPresentGuid;
            node.TextGuid = aMenuModelNode.TextGuid;
            node.Order = aMenuModelNode.Order;
            node.IconGuid = aMenuModelNode.IconGuid;
            node.VisibleReference = aMenuModelNode.VisibleReference;
            node.VisibleValue = aMenuModelNode.VisibleValue;
            node.EqualCondition = aMenuModelNode.EqualCondition;
            node.Refresh = aMenuModelNode.Refresh;
            return node;
        }

        #endregion

        #region Private methods 

        /// <summary>
        /// Defines the list of Submenu
        /// </summary>
        private void AddSubMenu(MenuModelNode aX1MenuNode, ImageSource aSubIcon)
        {
            // Index takes the running _SubIndex, which SubmenuOnSelected later uses to restore
            // this entry's position in the list; the counter advances once per added entry.
            SubmenuItemModel submenuItemModel = new SubmenuItemModel()
            {
                Guid = aX1MenuNode.Guid,
                MenuIcon = aSubIcon,
                MenuText = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aX1MenuNode.TextGuid),
                Index = _SubIndex,
                IsVisible = aX1MenuNode.IsVisible
            };_SubIndex = _SubIndex + 1;SubMenuList.Add(submenuItemModel);

        }

        /// <summary>
        /// Selects the main menu item
        /// </summary>
        private void MainMenuItemSelected(object sender, MouseButtonEventArgs e)
        {
            // If no OnCheckMenuActive handler is attached the click goes through; only an explicit
            // false blocks it with the warning.
            if (OnCheckMenuActive != null && OnCheckMenuActive() == false)
            {
                MessageBox.Show(Jalvetia.Econ.Resource.Localization.AppResources.Msg_SystemFunctionRunning, "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The last argument is false for clicks coming from this handler.
            if (OnMenuItemSelect != null)
                OnMenuItemSelect(_mainMenuNode, _index, false);
        }

        public void SubItemsHide()
        {
            // Resetting the counter lets the next CreateSubMenuStructure number its entries from 0
            // again.
            _SubIndex = 0;
            _IsActive = false;
            // Collapses over 100 ms from the current height; a holder that is already collapsed
            // gets no animation.
            if (SubmenuHolder.Height != 0)
            {
                DoubleAnimation AnimationDouble = new DoubleAnimation
                {
                    AutoReverse = false,
                    From = SubmenuHolder.Height,
                    To = 0,
                    Duration = new Duration(TimeSpan.FromMilliseconds(100))
                };

                Storyboard str = new Storyboard();
                str.Children.Add(AnimationDouble);
                Storyboard.SetTargetName(AnimationDouble, SubmenuHolder.Name);
                Storyboard.SetTargetProperty(AnimationDouble,
                                             new PropertyPath(HeightProperty));
                // Begin(this) resolves SubmenuHolder by name within this control's name scope.
                str.Begin(this);
            }
        }

        /// <summary>
        /// Marks only the entry at aIndex as Selected after clearing the rest; an index at or past
        /// the end leaves every flag unchanged. It neither changes the list's selected index nor
        /// raises any event.
        /// </summary>
        public void SelectSubItem(int aIndex)
        {
            if (_mainMenuNode.SubEntries == null)
                return;

            if (SubMenuList.Count <= aIndex)
                return;

            if (SubMenuList != null && SubMenuList.Count > 0)
            {
                foreach (var iSubMenuItem in SubMenuList)
                {
                    iSubMenuItem.Selected = false;
                }
            }

            SubMenuList[aIndex].Selected = true;
        }

        /// <summary>
        /// Opens the sub-menu and, unless skipSelection is set, selects its first visible entry.
        /// The target height is SubMenuItemControl.SubMenuSize times the number of visible entries,
        /// so hidden entries take no space.
        /// </summary>
        public void SubItemsShow(bool aDoNotHide, bool skipSelection = false)
        {
            IsActive = true;
            if (_mainMenuNode.SubEntries == null)
                return;
            // With aDoNotHide the holder restarts from 0 and always opens.
            if (aDoNotHide == true)
            {
                SubmenuHolder.Height = 0;
            }
            int Count = 0;
            foreach (var iSubMenuItem in SubMenuList)
            {
                if (iSubMenuItem.IsVisible == true)
                {
                    Count++;
                }
            }
            DoubleAnimation AnimationDouble;
            if (aDoNotHide == true)
            {
                AnimationDouble = new DoubleAnimation
                {
                    AutoReverse = false,
                    From = SubmenuHolder.Height,
                    To = SubMenuItemControl.SubMenuSize * Count,
                    Duration = new Duration(TimeSpan.FromMilliseconds(300))
                };
            }
            else
            {
                // Without aDoNotHide the call toggles: a collapsed holder animates from 0 to the
                // full height, and any other height animates to 0. Example: with 3 visible entries
                // and height 0 the target is 3 × SubMenuSize; called while open, From and To are
                // both 0, which closes it.
                AnimationDouble = new DoubleAnimation
                {
                    AutoReverse = false,
                    From = (SubmenuHolder.Height == 0) ? SubmenuHolder.Height : 0,
                    To = (SubmenuHolder.Height == 0) ? SubMenuItemControl.SubMenuSize * Count : 0,
                    Duration = new Duration(TimeSpan.FromMilliseconds(300))
                };
            }


            Storyboard str = new Storyboard();
            str.Children.Add(AnimationDouble);
            Storyboard.SetTargetName(AnimationDouble, SubmenuHolder.Name);
            Storyboard.SetTargetProperty(AnimationDouble,
                                         new PropertyPath(HeightProperty));
            str.Begin(this);

            // Exit before Selection 
            if (skipSelection)
                return;

            // Select first Visible.
            if (SubMenuList.Count != 0)
            {
                // Clears the list selection first, then walks forward to the first entry whose
                // IsVisible is true and selects it; if no entry is visible, the selection stays
                // cleared.
                int i = 0;
                bool found = false;
                DetailDock.SelectedValue = null;
                while (i < SubMenuList.Count && !found)
                {
                    found = SubMenuList.ElementAt(i).IsVisible;
                    if (found)
                    {
                        DetailDock.SelectedIndex = i;
                        DetailDock.SelectedValue = SubMenuList.ElementAt(i);
                    }
                    i++;
                }
            }

            // The Selected flag is set on entry 0, independent of the visibility loop above.
            if (SubMenuList != null && SubMenuList.Count > 0)
            {
                SubMenuList[0].Selected = true;
            }
        }
        /// <summary>
        /// Event of the submenu is selected
        /// </summary>
        private void SubmenuOnSelected(object sender, SelectionChangedEventArgs e)
        {
            // Consumes the flag so that only the single event caused by reverting the selection is
            // skipped.
            if (_ignoreSelected)
            {
                _ignoreSelected = false;
                return;
            }

            var lSender = (e.Source as ListBox);

            // When switching is refused, the previously selected entry is taken from RemovedItems
            // and re-selected by its stored Index. _ignoreSelected is set first so the
            // re-selection does not run this logic again, and then the warning is shown.
            if (OnCheckMenuActive != null && OnCheckMenuActive() == false)
            {
               
                var subMenu = e.RemovedItems.Count > 0 ? e.RemovedItems[0] as SubmenuItemModel : null;
                if (subMenu != null)
                {
                    _ignoreSelected = true;
                    DetailDock.SelectedIndex = subMenu.Index;
                }
                MessageBox.Show(Jalvetia.Econ.Resource.Localization.AppResources.Msg_SystemFunctionRunning, "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            
            // All Selected flags are cleared before the new one is set, so at most one entry
            // carries the flag after this handler.
            foreach (var iSubMenuItem in SubMenuList)
            {
                iSubMenuItem.Selected = false;
            }

            if (lSender != null)
            {
                int selectedIndex = lSender.SelectedIndex;

                if (selectedIndex != -1)
                {
                    SubMenuList[selectedIndex].Selected = true;
                    // The list index maps straight to SubEntries because CreateSubMenuStructure
                    // added one list entry per sub-entry in the same order.
                    var selectedNode = _mainMenuNode.SubEntries.ElementAt(selectedIndex) as MenuModelNode;
                    
                    if (selectedNode != null)
                    {
                        if (selectedNode.Leafs != null)
                        {
                            // The selected node's visibility is pushed down to its leaf
                            // parameters, to each of its hidden nodes and to their leaves, so all
                            // of them follow the computed visibility before the host is told of
                            // the selection.
                            foreach (MenuModelParam iParam in selectedNode.Leafs)
                            {
                                iParam.IsVisible = selectedNode.IsVisible;
                            }
                        }

                        if (selectedNode.HiddenNodes!= null)
                        {
                            foreach (MenuModelNode iNode in selectedNode.HiddenNodes)
                            {
                                iNode.IsVisible = selectedNode.IsVisible;
                                if (iNode.Leafs != null)
                                {
                                    foreach (MenuModelParam iParam in iNode.Leafs)
                                    {
                                        iParam.IsVisible = selectedNode.IsVisible;
                                    }
                                }
                            }
                        }

                        if (OnSubMenuItemSelect != null)
                            OnSubMenuItemSelect(selectedNode, selectedIndex);

                    }
                    

                }

            }
           
        }
        #endregion

    }
}
