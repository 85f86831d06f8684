/*
 * Builds a collapsible menu from a list of MenuItemString entries. Assigning menuItems replaces
 * the children of MenuSelector and subscribes to each entry's header click. A click collapses
 * every entry and then opens the one at the index the entry reports.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DORRIFEN.CustomWpfControlls
{
    /// <summary>
    /// Interaction logic for MenuString.xaml
    /// </summary>
    public partial class MenuString
    {
        #region Menu Property
        public static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("MioMeta", typeof(List<MenuItemString>), typeof(MenuString),
                                                                                                    new UIPropertyMetadata(new PropertyChangedCallback(MenuChanged)));
        public List<MenuItemString> menuItems
        {
            private get { return (List<MenuItemString>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }
        #endregion Menu Property

        public MenuString()
        {
            InitializeComponent();           
        }

        #region Property Logic
        private static void MenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MenuString).MenuChanged(e);
        }

        private void MenuChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            MenuSelector.Children.Clear();
            // Entries become children in list order, so each entry's Index must equal its position
            // in the list for the right child to open.
            foreach (var aItem in menuItems)
            {
                aItem.OnMenuItemSelect += MainMenuSelected;
                MenuSelector.Children.Add(aItem);
            }
        }
        #endregion Property Login

        private void MainMenuSelected(int aIndex)
        {
            // Every entry is collapsed first, the clicked one included; its later show animation
            // replaces that hide, so only the clicked entry ends open.
            SubMenuClear();
            MenuItemString aMenu = MenuSelector.Children[aIndex] as MenuItemString;
            if(aMenu != null)
                aMenu.IsSelected(true);
        }

        private void SubMenuClear()
        {
            foreach (MenuItemString aChild in MenuSelector.Children)
                aChild.IsSelected(false);
        }
    }
}
