using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// The icons of the menu and monitor trees, kept as images in the EconResource assembly
    /// under Images/Menu, one file per icon guid.
    /// </summary>
    public static class MenuIconProvider
    {
        /// <summary>
        /// The icon of the guid, or null (no icon shown) when the resources hold none.
        /// </summary>
        public static BitmapImage GetBitmapImage(uint iconGuid)
        {
            try
            {
                return new BitmapImage(new Uri("pack://application:,,,/EconResource;component/Images/Menu/" + iconGuid + ".png"));
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
