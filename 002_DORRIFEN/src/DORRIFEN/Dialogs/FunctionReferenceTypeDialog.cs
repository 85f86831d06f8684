using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Lets the user pick one of the basic seat functions (the list of names given as DataContext)
    /// to add to a combined function; Selected is the position picked.
    /// </summary>
    public class FunctionReferenceTypeDialog : Window
    {
        private readonly ListBox _functions = new ListBox();

        public FunctionReferenceTypeDialog()
        {
            Width = 260;
            Height = 320;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            _functions.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            _functions.MouseDoubleClick += (sender, e) => Accept();
            var ok = new Button { Content = AppResources.Btn_OK, IsDefault = true, Margin = new Thickness(4) };
            ok.Click += (sender, e) => Accept();
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(_functions);
            Content = panel;
        }

        /// <summary>
        /// Position of the chosen function in the list.
        /// </summary>
        public int Selected { get; private set; } = -1;

        private void Accept()
        {
            if (_functions.SelectedIndex < 0)
            {
                return;
            }
            Selected = _functions.SelectedIndex;
            DialogResult = true;
        }
    }
}
