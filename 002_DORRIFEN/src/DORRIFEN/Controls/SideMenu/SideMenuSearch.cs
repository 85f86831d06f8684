/*
 * Steps through side menu matches one per call. Find with a new term rebuilds the hit list from
 * node labels and item texts that contain it, then each call with the same term opens and scrolls
 * to the next hit, selecting it if it is an item. After the last hit an end notice is shown and
 * the next call starts again at the first hit. A term with no hits shows a no-match notice once,
 * and later calls do nothing until the term changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;

namespace DORRIFEN.Controls.SideMenu
{
    internal class SideMenuSearch
    {
        public SideMenuSearch(ObservableCollection<SideMenuNodeControl> controls, INotificationDialogService service)
        {
            _sideMenuNodeControls = controls;
            _notificationDialogService = service;
        }

        private readonly ObservableCollection<SideMenuNodeControl> _sideMenuNodeControls;

        private readonly INotificationDialogService _notificationDialogService;

        /// <summary>
        /// -1 means the current term has no hits. Otherwise it is the next hit to show, and when it
        /// equals the hit count the list is exhausted.
        /// </summary>
        private int _searchIndex = -1;

        private string _searchTerm = string.Empty;

        private List<SideMenuSearchHit> _sideMenuSearchHitList = new List<SideMenuSearchHit>();

        public string SearchTerm
        {
            get
            {
                return _searchTerm;
            }
        }

        /// <summary>
        /// Hits are appended, so the caller clears the list first. A node comes before its items,
        /// and a node and its items can all match. The item index counts every item, not only
        /// matches.
        /// </summary>
        private void UpdateSideMenuSearchHitList(string text)
        {
            foreach (SideMenuNodeControl item in _sideMenuNodeControls)
            {
                if (item.SideMenuNodeLabel.Text.ToLower(CultureInfo.CurrentCulture).Contains(text.ToLower(CultureInfo.CurrentCulture)))
                {
                    var hit = new SideMenuSearchHit{ SideMenuNode = item };
                    _sideMenuSearchHitList.Add(hit);
                }

                int sideMenuItemIndex = 0;
                foreach (var subItem in item.SideMenuItemList)
                {
                    if (subItem.MenuText.ToLower(CultureInfo.CurrentCulture).Contains(text.ToLower(CultureInfo.CurrentCulture)))
                    {
                        var hit = new SideMenuSearchHit { SideMenuNode = item, SideMenuItem = subItem, SideMenuItemIndex = sideMenuItemIndex };
                        _sideMenuSearchHitList.Add(hit);
                    }
                    sideMenuItemIndex++;
                }
            }
        }

        public void Find(string searchTerm)
        {
            // Nothing to search for
            if (string.IsNullOrEmpty(searchTerm))
            {
                // Forgetting the term makes the same term entered again rebuild the hit list.
                _searchTerm = string.Empty;
                return;
            }

            // Case is ignored, so typing "Foo" after "foo" continues the same sequence instead of
            // restarting.
            if (!string.Equals(searchTerm, _searchTerm, System.StringComparison.OrdinalIgnoreCase))
            {
                _searchTerm = searchTerm;
                _sideMenuSearchHitList.Clear();
                UpdateSideMenuSearchHitList(searchTerm);
                _searchIndex = 0;
            }

            // no hit for this search term, nothing more to show
            if (_searchIndex < 0)
            {
                return;
            }

            // Example: with 2 hits, calls 1 and 2 show hits 0 and 1. Call 3 shows the end notice
            // and resets the index to 0, and call 4 shows hit 0 again.
            if (_searchIndex < _sideMenuSearchHitList.Count())
            {
                SideMenuSearchHit hit = _sideMenuSearchHitList.ElementAt(_searchIndex);

                // Open the node of the hit
                hit.SideMenuNode.OpenSideMenuNode();

                // Item found, make it visible
                hit.SideMenuNode.BringIntoView();

                // SideMenuItem given
                if (hit.SideMenuItem != null)
                {
                    // Select the right SideMenuItem in the SideMenuNode
                    hit.SideMenuNode.SelectSideMenuItem(hit.SideMenuItem, hit.SideMenuItemIndex);

                    // Show the selected SideMenuItem
                    hit.SideMenuNode.SideMenuItemListBox.ScrollIntoView(hit.SideMenuItem);
                }

                _searchIndex += 1;
            }
            else
            {
                string notification;
                // An index of 0 here means the list is empty, because any shown hit would have
                // raised it.
                if (_searchIndex > 0)
                {
                    // A missing resource text gives an empty notice.
                    notification = AppResources.Txt_SearchEnd ?? "";
                    _searchIndex = 0; // reset the index, so the next search starts again at the first hit
                } else
                {
                    // Notify the user, that there was no match
                    notification = AppResources.Txt_SearchNoHit + " \"" + searchTerm + "\"";
                    // Blocks further notices for this term through the early return above.
                    _searchIndex = -1;
                }

                // Inform the user
                _notificationDialogService.ShowNotificationDialog(NotificationType.Information, notification, NotificationDialogButton.Ok);
            }
        }
    }
}
