/*
 * Extends ImageData with a WPF image source and a converted Image control, both plain settable
 * properties.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Jalvetia.Econ.Core.Logic
{
    public class EconImageData : ImageData
    {
        public ImageSource ImageItem { get; set; }

        public Image ConvertedImage { get; set; }
    }
}
