using System.Windows.Media;
using DORRIFEN.Models;

namespace DORRIFEN.Controls.DataModel
{
    /// <summary>
    /// Model for the SideMenuItem
    /// </summary>
    public class SideMenuItemModel : BaseModel
    {
        /// <summary>
        /// Backing field for <see cref="MenuIcon"/>
        /// </summary>
        private ImageSource _menuIcon;

        /// <summary>
        /// Backing field for <see cref="MenuText"/>
        /// </summary>
        private string _menuText;

        /// <summary>
        /// Backing field for <see cref="Selected"/>
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Default false, so a new item stays hidden until IsVisible is set.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Gets or sets the index paremeter of this menu item
        /// </summary>
        public uint Guid { get; set; }

        /// <summary>
        /// used list index to handle SetMenuItem
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the recently added object to a SideMenuItem
        /// </summary>
        public object ItemModel { get; set; }

        /// <summary>
        /// gets/sets the <see cref="_menuIcon"/>
        /// </summary>
        public ImageSource MenuIcon
        {
            get
            {
                return _menuIcon;
            }

            set
            {
                SetProperty(ref _menuIcon, value, "MenuIcon");
            }
        }

        /// <summary>
        /// gets/sets the <see cref="_menuText"/>
        /// </summary>
        public string MenuText
        {
            get
            {
                return _menuText;
            }

            set
            {
                SetProperty(ref _menuText, value, "MenuText");
            }
        }

        /// <summary>
        /// Gets or sets the _Selected state
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                SetProperty(ref _selected, value, "Selected");
            }
        }

        public bool IsVisible
        {
            get
            {
                return _visible;
            }

            set
            {
                SetProperty(ref _visible, value, "IsVisible");
            }
        }
    }
}
