using System.Windows.Controls;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// One entry of a side menu's sub-menu list (a SideMenuItemModel as DataContext); hidden
    /// entries collapse, so a list of them is SubMenuSize times its visible entries high.
    /// </summary>
    public partial class SubMenuItemControl : UserControl
    {
        public const int SubMenuSize = 50;

        public SubMenuItemControl()
        {
            InitializeComponent();
            Height = SubMenuSize;
        }
    }
}
