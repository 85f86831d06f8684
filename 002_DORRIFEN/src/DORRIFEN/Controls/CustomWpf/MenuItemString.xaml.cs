/*
 * A menu entry control with a collapsible submenu list. The owner sets Index, and clicking the
 * main entry raises OnMenuItemSelect with that index. SubItemsShow and SubItemsHide animate
 * SubmenuHolder's height between zero and one row per MenuSource entry. Selecting in the submenu
 * list keeps exactly the latest chosen model's Selected flag true and raises OnSubMenuItemSelect
 * with its position.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DORRIFEN.Controls.DataModel;
using SubmenuItemModel = DORRIFEN.Controls.DataModel.SideMenuItemModel;

namespace DORRIFEN.Controls.CustomWpf
{
    /// <summary>
    /// Interaction logic for MenuItemString.xaml
    /// </summary>
    public partial class MenuItemString : UserControl
    {
        public event MenuItemEvent OnMenuItemSelect;
        public event MenuItemEvent OnSubMenuItemSelect;

        /// <summary>
        /// The change callback forwards to an instance handler that does nothing.
        /// </summary>
        public static readonly DependencyProperty MenuSourceProperty = DependencyProperty.Register("MenuSource", typeof(ObservableCollection<SubmenuItemModel>), typeof(MenuItemString), new PropertyMetadata(MenuSourceChanged));
        /// <summary>
        /// When false, showing the submenu also preselects its first entry.
        /// </summary>
        public static readonly DependencyProperty IsIndependentProperty = DependencyProperty.Register("IsIndependent",typeof (bool), typeof (MenuItemString), new PropertyMetadata(false));
        public static readonly DependencyProperty MenuItemNameProperty = DependencyProperty.Register("MenuItemName",typeof (string), typeof (MenuItemString));

        /// <summary>
        /// Row height in pixels; each row also takes a 2-pixel gap.
        /// </summary>
        private const int SubMenuSize = 50;

        /// <summary>
        /// Write-only through Index and only passed back in OnMenuItemSelect.
        /// </summary>
        private int _index;

        /// <summary>
        /// Kept so the previous model's Selected flag can be cleared when another entry is chosen.
        /// </summary>
        private SubmenuItemModel _lastSelectedItem;

        public MenuItemString()
        {
            InitializeComponent();
            // Starts collapsed, so the first show grows from zero.
            SubmenuHolder.Height = 0;
        }

        private static void MenuSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MenuItemString).MenuSourceChanged(e);
        }

        private void MenuSourceChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }
        public ObservableCollection<SubmenuItemModel> MenuSource
        {
            get { return (ObservableCollection<SubmenuItemModel>)GetValue(MenuSourceProperty); }
            set { SetValue(MenuSourceProperty, value); }
        }

        public bool IsIndependent
        {
            get { return (bool) GetValue(IsIndependentProperty); }
            set { SetValue(IsIndependentProperty,value); }
        }

        public string MenuItemName
        {
            get { return (string) GetValue(MenuItemNameProperty); }
            set { SetValue(MenuItemNameProperty,value); }
        }

        public int Index
        {
            set { _index = value; }
        }

        private void MainMenuItemSelected(object sender, MouseButtonEventArgs e)
        {
            OnMenuItemSelect?.Invoke(_index);
        }

        private void SubmenuOnSelected(object sender, RoutedEventArgs e)
        {
            // Only selection events coming from a ListBox are handled.
            ListBox menu = e.Source as ListBox;

            if (menu != null)
            {
                if (_lastSelectedItem != null)
                {
                    _lastSelectedItem.Selected = false;
                }

                _lastSelectedItem = (SubmenuItemModel)menu.SelectedItem;

                if (_lastSelectedItem != null)
                {
                    _lastSelectedItem.Selected = true;
                }

                // SelectedIndex is -1 when the selection was cleared, and no event is raised then.
                int index = menu.SelectedIndex;

                if (index != -1)
                {
                    OnSubMenuItemSelect?.Invoke(index);
                }
            }
        }

        public DoubleAnimation SubItemsHide()
        {
            // An already collapsed submenu is not animated, and null is returned.
            if (SubmenuHolder.Height != 0)
            {
                var heightAnimation = new DoubleAnimation
                {
                    AutoReverse = false,
                    From = SubmenuHolder.Height,
                    To = 0,
                    Duration = new Duration(System.TimeSpan.FromMilliseconds(100))
                };

                var storyBoard = new Storyboard();
                storyBoard.Children.Add(heightAnimation);
                // The target name is resolved in this control's name scope because Begin is given
                // this.
                Storyboard.SetTargetName(heightAnimation, SubmenuHolder.Name);
                Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(HeightProperty));
                storyBoard.Begin(this);
                return heightAnimation;
            }

            return null;
        }

        public DoubleAnimation SubItemsShow()
        {
            // Without a source there is nothing to size, so nothing is animated.
            if (MenuSource == null)
            {
                return null;
            }
            // Target height is 52 per entry, so 3 entries give 156 and an empty source gives 0.
            var heightAnimation = new DoubleAnimation
            {
                AutoReverse = false,
                From = SubmenuHolder.Height,
                To = (SubMenuSize + 2) * MenuSource.Count,
                Duration = new Duration(System.TimeSpan.FromMilliseconds(300))
            };

            var storyBoard = new Storyboard();
            storyBoard.Children.Add(heightAnimation);
            Storyboard.SetTargetName(heightAnimation, SubmenuHolder.Name);
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(HeightProperty));
            storyBoard.Begin(this);

            if (MenuSource.Count != 0)
            {
                // Clearing first means assigning the first entry below always changes the
                // selection, even if it was already selected.
                DetailDock.SelectedValue = null;

                if (MenuSource.Count > 0 && IsIndependent == false)
                {
                    DetailDock.SelectedIndex = 0;
                    DetailDock.SelectedValue = MenuSource.ElementAt(0);
                }
            }

            return heightAnimation;
        }

        /// <summary>
        /// Used by the owning menu to expand the chosen entry and collapse the others.
        /// </summary>
        public void IsSelected(bool isSelected)
        {
            if (isSelected)
            {
                SubItemsShow();
            }
            else
            {
                SubItemsHide();
            }
        }
    }
}
