/*
 * Implements one entry of a collapsible menu: a header whose click reports the entry's Index
 * through OnMenuItemSelect, and a submenu held in SubmenuHolder whose height is animated open or
 * shut. The owning menu calls IsSelected to show or hide the submenu. Showing sizes it from the
 * MenuSource count and, unless IsIndependent is set, preselects the first string in DetailDock.
 * Choosing a submenu entry reports its position through OnSubMenuItemSelect.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Timeline = System.Windows.Media.Animation.Timeline;

namespace DORRIFEN.CustomWpfControlls
{
    /// <summary>
    /// Interaction logic for MenuItemString.xaml
    /// </summary>
    public partial class MenuItemString
    {
        public static readonly DependencyProperty MenuSourceProperty = DependencyProperty.Register("MenuSource", typeof(ObservableCollection<string>), typeof(MenuItemString),
                                                                                                   new PropertyMetadata(new PropertyChangedCallback(MenuSourceChanged)));

        /// <summary>
        /// Submenu strings. Their count sets the open height in SubItemsShow, and a null source
        /// keeps the submenu from opening.
        /// </summary>
        public ObservableCollection<string> MenuSource
        {
            get { return (ObservableCollection<string>)GetValue(MenuSourceProperty); }
            set
            {
                SetValue(MenuSourceProperty, value);
            }
        }

        /// <summary>
        /// When false (the default), opening the submenu selects its first entry; when true,
        /// opening leaves nothing selected.
        /// </summary>
        public static readonly DependencyProperty IsIndependentProperty = DependencyProperty.Register("IsIndependent", typeof(bool), typeof(MenuItemString),
                                                                                                   new PropertyMetadata(false));

        public bool IsIndependent
        {
            get { return (bool)GetValue(IsIndependentProperty); }
            set
            {
                SetValue(IsIndependentProperty, value);
            }
        }

        public static readonly DependencyProperty MenuItemNameProperty = DependencyProperty.Register("MenuItemName", typeof(string), typeof(MenuItemString));

        public string MenuItemName
        {
            get { return (string)GetValue(MenuItemNameProperty); }
            set
            {
                SetValue(MenuItemNameProperty, value);
            }
        }

        /// <summary>
        /// Set by the owner and passed back through OnMenuItemSelect, so it must equal this entry's
        /// position among the owning menu's children.
        /// </summary>
        private int _Index;
        public int Index { set { _Index = value; } }

        public event MenuItemEvent OnMenuItemSelect;
        public event MenuItemEvent OnSubMenuItemSelect;

        /// <summary>
        /// Height of one submenu row in layout units; each row adds 2 more units of spacing to the
        /// open height.
        /// </summary>
        private const int SubMenuSize = 50;

        public MenuItemString()
        {
            InitializeComponent();
            // Starts collapsed. SubItemsHide treats any nonzero Height, including one held by an
            // earlier animation, as open.
            SubmenuHolder.Height = 0;
        }

        #region Property Logic
        private static void MenuSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MenuItemString).MenuSourceChanged(e);
        }

        private void MenuSourceChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }
        #endregion Property Login

        private void MainMenuItemSelected(object sender, MouseButtonEventArgs e)
        {
            if (OnMenuItemSelect != null)
                OnMenuItemSelect(_Index);
        }

        private void SubmenuOnSelected(object sender, RoutedEventArgs e)
        {
            var aListBox = e.Source as ListBox;
            if(aListBox != null)
            {
                // SelectedIndex is -1 when the selection is cleared, as SubItemsShow does by
                // resetting SelectedValue, so that change is not reported.
                int aCurrentIndex = aListBox.SelectedIndex;
                if (aCurrentIndex != -1)
                    if(OnSubMenuItemSelect != null)
                        OnSubMenuItemSelect(aCurrentIndex);
            }
        }

        public DoubleAnimation SubItemsHide()
        {
            if(SubmenuHolder.Height != 0)
            { 
                var Anim = new DoubleAnimation
                {
                    AutoReverse = false,
                    From = SubmenuHolder.Height,
                    To = 0,
                    Duration = new Duration(System.TimeSpan.FromMilliseconds(100))
                };

                var storyboard = new Storyboard();
                storyboard.Children.Add(Anim);

                // Targeting by name needs SubmenuHolder to be registered in this control's name
                // scope, which Begin(this) searches.
                Storyboard.SetTargetName(Anim, SubmenuHolder.Name);
                Storyboard.SetTargetProperty(Anim, new PropertyPath(HeightProperty));
                storyboard.Begin(this);

                return Anim;
            }
            return null;
        }

        public DoubleAnimation SubItemsShow()
        {
            if(MenuSource == null)
                return null;

            var Anim = new DoubleAnimation
            {
                AutoReverse = false,
                From = SubmenuHolder.Height,
                To = MenuSource.Count * SubMenuSize + MenuSource.Count*2,
                Duration = new Duration(System.TimeSpan.FromMilliseconds(300))
            };

            var storyboard = new Storyboard();
            storyboard.Children.Add(Anim);
          
            Storyboard.SetTargetName(Anim, SubmenuHolder.Name);
            Storyboard.SetTargetProperty(Anim, new PropertyPath(HeightProperty));
            storyboard.Begin(this);

            if (MenuSource.Count != 0)
            {
                // Clearing first means that selecting index 0 raises a selection change even if it
                // was already selected; with IsIndependent set, the submenu is left with no
                // selection.
                DetailDock.SelectedValue = null;
                if (MenuSource.Count > 0 && IsIndependent == false)
                {
                    DetailDock.SelectedIndex = 0;
                    DetailDock.SelectedValue = MenuSource.ElementAt(0);
                }
            }


            return Anim;
        }

        public void IsSelected(bool isSelected)
        {
            if (isSelected == true)
                SubItemsShow();
            else
                SubItemsHide();          
        }
    }  
}
