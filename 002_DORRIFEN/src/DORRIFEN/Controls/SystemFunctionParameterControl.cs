using System.Windows.Controls;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// The input area of a system function tile (SystemFunctionControl.xaml); it inherits the tile's
    /// current step as its DataContext.
    /// </summary>
    public class SystemFunctionParameterControl : UserControl
    {
    }
}
