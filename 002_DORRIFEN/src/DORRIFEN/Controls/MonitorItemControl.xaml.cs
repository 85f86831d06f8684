/*
 * A side-menu entry that shows one main monitor node with its header text, icon and automation ID,
 * and lists the node's sub-entries in a collapsible panel. Assigning SetMainMenuItem builds
 * SubMenuList, and DetailDock displays that list. SubItemsShow and SubItemsHide animate the height
 * of SubmenuHolder. Clicking the header raises OnMonitorItemSelect. Choosing a sub-entry raises
 * OnSubMonitorItemSelect with the matching node. Both events carry the index given through
 * SetIndex.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DORRIFEN.Logic;
using System.Windows.Media.Animation;
using DORRIFEN.Controls.DataModel;
using SubmenuItemModel = DORRIFEN.Controls.DataModel.SideMenuItemModel;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls
{
    internal delegate void MonitorItemEvent(MonitorModelEntry monitorEntry, int index);

    public partial class MonitorItemControl
    {
        internal event MonitorItemEvent OnMonitorItemSelect;

        internal event MonitorItemEvent OnSubMonitorItemSelect;

        /// <summary>
        /// Write-only: the value swaps the border brush between two resources and is not stored.
        /// </summary>
        public bool Highlighted
        {
            set
            {
                Border.Background = value ? (Brush) FindResource("ActiveHeadingColor") : (Brush) FindResource("CatagoryPaneColor");
            }
        }
        
        private readonly ObservableCollection<SubmenuItemModel> _SubMenuList = new ObservableCollection<SubmenuItemModel>();
        public ObservableCollection<SubmenuItemModel> SubMenuList { get { return _SubMenuList;}}
        
        public int SetIndex { set { _index = value; } }

        public string Title { set { Header.Text = value; } }

        internal MonitorModelNode SetMainMenuItem
        {
            set
            {
                _mainMenuNode = value;
                // The automation ID is the node's Guid formatted with the invariant culture, so it
                // reads the same in every UI language.
                TheMainControl.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, _mainMenuNode.Guid.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Header.Text = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(value.TextGuid);
                MainMenuIcon.Source = MenuIconProvider.GetBitmapImage(value.IconGuid);
               
                if (null == _mainMenuNode) 
                    return;
                
                // Clearing first stops a reassigned node from adding its entries after the old
                // ones.
                SubMenuList.Clear();

                // A node with null SubEntries leaves the list empty, and SubItemsShow then returns
                // early for it.
                if (_mainMenuNode.SubEntries != null)
                {
                    foreach (MonitorModelNode aX1MenuNode in _mainMenuNode.SubEntries)
                    {
                        AddSubMenu(aX1MenuNode, MenuIconProvider.GetBitmapImage(aX1MenuNode.IconGuid));
                    }
                }
            }
        }
        
        public MonitorItemControl()
        {
            InitializeComponent();
            DetailDock.ItemsSource = SubMenuList;
            // The panel starts collapsed. The show and hide methods read this height to decide
            // what to animate.
            SubmenuHolder.Height = 0;
        }

        /// <summary>
        /// Entries are added in SubEntries order. SubmenuOnSelected relies on this, because it maps
        /// a list position straight back to SubEntries.
        /// </summary>
        private void AddSubMenu(MonitorModelNode aX1MenuNode, ImageSource aSubIcon)
        {
            SubmenuItemModel aEconItem = new SubmenuItemModel();
            aEconItem.Guid = aX1MenuNode.Guid;
            aEconItem.MenuIcon = aSubIcon;
            aEconItem.MenuText = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aX1MenuNode.TextGuid); 
            // Indices go up from _SubIndex. Only SubItemsHide resets the counter to 0.
            aEconItem.Index = _SubIndex;
            _SubIndex++;
            _SubMenuList.Add(aEconItem);
        }

        private MonitorModelNode _mainMenuNode;
        private int _index;
        
        private void MainMenuItemSelected(object sender, MouseButtonEventArgs e)
        {
            if (OnMonitorItemSelect != null)
                OnMonitorItemSelect(_mainMenuNode, _index);
        }
        
        private int _SubIndex;

        public void SubItemsHide()
        {
            _SubIndex = 0;
            
            if (SubmenuHolder.Height != 0)
            {
                DoubleAnimation aAnimation = new DoubleAnimation {AutoReverse = false, From = SubmenuHolder.Height, To = 0, Duration = new Duration(TimeSpan.FromMilliseconds(100))};
    
                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(aAnimation);
                Storyboard.SetTargetName(aAnimation, SubmenuHolder.Name);
                Storyboard.SetTargetProperty(aAnimation, new PropertyPath(HeightProperty));
                
                // Begin(this) resolves SubmenuHolder.Name in this control's name scope. The
                // animated height stays after the 100 ms run, so later reads of Height see 0.
                storyboard.Begin(this);
            }
        }

        public void SubItemsShow(int selectedIndex = 0, bool aDoNotHide = false)
        {
            if (_mainMenuNode.SubEntries == null) 
                return;

            if (aDoNotHide)
                SubmenuHolder.Height = 0;

            DoubleAnimation aAnimation;

            if (aDoNotHide)
            {
                aAnimation = new DoubleAnimation
                {
                    AutoReverse = false, From = SubmenuHolder.Height,
                    To = SubMenuItemControl.SubMenuSize*SubMenuList.Count,
                    Duration = new Duration(TimeSpan.FromMilliseconds(300))
                };
            }
            else
            {
                // Toggle. A closed panel (height 0) opens from 0 to SubMenuSize × Count, so 4
                // entries give 4 × SubMenuSize. An open panel animates from 0 to 0, which
                // collapses it.
                aAnimation = new DoubleAnimation
                {
                    AutoReverse = false, From = SubmenuHolder.Height == 0 ? SubmenuHolder.Height : 0,
                    To = SubmenuHolder.Height == 0 ? SubMenuItemControl.SubMenuSize * SubMenuList.Count : 0,
                    Duration = new Duration(TimeSpan.FromMilliseconds(300))
                };
            }

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(aAnimation);
            Storyboard.SetTargetName(aAnimation, SubmenuHolder.Name);
            Storyboard.SetTargetProperty(aAnimation, new PropertyPath(HeightProperty));

            storyboard.Begin(this);

            if (SubMenuList.Count > selectedIndex)
            {
                // Clearing the selection first makes setting the index raise SelectionChanged even
                // when that index was already selected. The cleared state reaches
                // SubmenuOnSelected as -1, which the handler ignores.
                DetailDock.SelectedValue = null;
                DetailDock.SelectedIndex = selectedIndex;
                DetailDock.SelectedValue = SubMenuList.ElementAt(selectedIndex);
            }
        }

        private void SubmenuOnSelected(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListBox aListBox = e.Source as System.Windows.Controls.ListBox;
            if (aListBox != null)
            {
                int aIndex = aListBox.SelectedIndex;
                // -1 means no selection, for example during the reset in SubItemsShow, so no event
                // is raised.
                if (aIndex != -1)
                {
                    MonitorModelNode aX1MenuNode = _mainMenuNode.SubEntries.ElementAt(aIndex) as MonitorModelNode;
                    if (OnSubMonitorItemSelect != null)
                        OnSubMonitorItemSelect(aX1MenuNode, _index);
                }
            }
        }
    }
}
