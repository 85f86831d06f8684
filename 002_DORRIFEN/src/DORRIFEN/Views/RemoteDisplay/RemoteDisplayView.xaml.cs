using System;
using System.Windows;
using DORRIFEN.ViewModels.RemoteDisplay;

namespace DORRIFEN.Views.RemoteDisplay
{
    /// <summary>
    /// The window that mirrors the connected system's display; its view model runs the display
    /// simulator in a window owned by this one.
    /// </summary>
    public partial class RemoteDisplayView : Window
    {
        public RemoteDisplayView()
        {
            InitializeComponent();
        }

        public static bool IsShown => RemoteDisplayViewModel.IsShown;

        private RemoteDisplayViewModel ViewModel => DataContext as RemoteDisplayViewModel;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.WindowPositionLeft = Left;
                ViewModel.WindowPositionTop = Top;
                ViewModel.ShowDisplaySimulatorWindow(this);
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            ViewModel?.CloseWindow(null);
        }
    }
}
