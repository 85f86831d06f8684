/*
 * Builds a main menu from a list of MenuItemString entries placed in MenuSelector. Each entry's
 * main-click event is routed to MainMenuSelected, which collapses every entry and then expands the
 * one at the reported index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.Controls.CustomWpf
{
    /// <summary>
    /// Interaction logic for MenuString.xaml
    /// </summary>
    public partial class MenuString : UserControl
    {
        /// <summary>
        /// The registered name matches the CLR property name, so XAML and bindings set the same
        /// property.
        /// </summary>
        public static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("menuItems", typeof(List<MenuItemString>), typeof(MenuString), new UIPropertyMetadata(MenuChanged));

        public MenuString()
        {
            InitializeComponent();
        }

        private static void MenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MenuString).MenuChanged(e);
        }

        /// <summary>
        /// Each new list replaces the panel's children and subscribes every entry to main-click
        /// selection.
        /// </summary>
        private void MenuChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            MenuSelector.Children.Clear();
            foreach (MenuItemString item in menuItems)
            {
                item.OnMenuItemSelect += MainMenuSelected;
                MenuSelector.Children.Add(item);
            }
        }

        public List<MenuItemString> menuItems
        {
            private get { return (List<MenuItemString>) GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }

        private void MainMenuSelected(int aIndex)
        {
            SubMenuClear();
            // The reported index is used as the panel position, so each entry's Index must equal
            // its position in menuItems.
            MenuItemString item = MenuSelector.Children[aIndex] as MenuItemString;
            if (item != null)
            {
                item.IsSelected(true);
            }
        }
        private void SubMenuClear()
        {
            // Every child is cast to MenuItemString, so any other child type would throw here.
            foreach (MenuItemString subItem in MenuSelector.Children)
            {
                subItem.IsSelected(false);
            }
        }
    }
}
