using System.Windows;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// The window that the program's own dialogs derive from: centred on its owner, not in the task bar.
    /// </summary>
    public class BaseDialogWindow : Window
    {
        public BaseDialogWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }
    }
}
