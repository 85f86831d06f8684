/*
 * One search match: its node, plus the matched item and index for item matches.
 */
using DORRIFEN.Controls.DataModel;

namespace DORRIFEN.Controls.SideMenu
{
    internal class SideMenuSearchHit
    {
        public SideMenuNodeControl SideMenuNode { get; set; }

        public SideMenuItemModel SideMenuItem { get; set; }

        public int SideMenuItemIndex { get; set; }
    }
}
