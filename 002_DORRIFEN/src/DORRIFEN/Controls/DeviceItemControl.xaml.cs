/*
 * Device item user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace DORRIFEN.Controls
{
    public partial class DeviceItemControl : UserControl
    {
        public DeviceItemControl()
        {
            InitializeComponent();
        }
    }
}
