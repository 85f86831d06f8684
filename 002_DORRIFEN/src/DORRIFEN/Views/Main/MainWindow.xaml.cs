/*
 * Code-behind for the main window, which exposes the window to the rest of the program through
 * IEconMainWindow: the title, the busy cursor, the detail content area and the menu holder. Work
 * such as opening, saving, searching and selecting XPA files is forwarded to the
 * MainWindowViewModel held in DataContext. The window restores its placement once its handle
 * exists. On closing, it stores that placement, saves application settings, attempts to save each
 * loaded XPA file and then disposes the view model. It also turns the keypad decimal key into the
 * current culture's decimal separator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DORRIFEN.Controls;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Utilities;
using DORRIFEN.ViewModels.Main;
using Prism.Events;

namespace DORRIFEN.Views.Main
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// </summary>
    public partial class MainWindow : Window, IEconMainWindow
    {
        public MainWindow()
        {
            InitializeComponent();

            ShowTitle(string.Empty);

            // OnClose never sets Cancel, so closing always continues after it has run.
            Closing += this.OnClose;
            PreviewKeyDown += this.MainWindow_PreviewKeyDown;
        }

        private MainWindowViewModel ViewModel
        {
            get
            {
                // A DataContext of another type throws InvalidCastException, while a null
                // DataContext yields null.
                return (MainWindowViewModel)DataContext;
            }
        }

        /// <summary>
        /// Gets dispatcher associated with the current window. This dispatcher is used to dispatch messages to the GUI oriented action.
        /// </summary>
        public System.Windows.Threading.Dispatcher ApplicationDispatcher
        {
            get
            {
                return this.Dispatcher;
            }
        }

        /// <summary>
        /// Sets the XNet device type text.
        /// </summary>
        public string X1NetTopoDeviceInfo
        {
            set
            {
                this.TopoDeviceInfo.Text = value;
            }
        }

        /// <summary>
        /// Gets the main window.
        /// </summary>
        public Window CurrentWindow
        {
            get
            {
                return this;
            }
        }

        public bool ShowBusyState
        {
            set
            {
                // Sets the cursor for the whole application, not only this window. Passing false
                // clears the override and restores normal cursors.
                Mouse.OverrideCursor = value == true ? Cursors.Wait : null;
            }
        }

        /// <summary>
        /// Gets hodler for menu tree viewer.
        /// </summary>
        public ContentControl MenuTreeViewerHolder
        {
            get
            {
                return this.MenuItemsListHolder;
            }
        }

        public void DisplayInDetailScreen(FrameworkElement guiElement)
        {
            if (guiElement != null && ParameterDetailViewer != null)
            {
                // Content is only replaced when it differs from what is shown. A null element is
                // ignored, so ClearScreen is the way to empty the area.
                if (!object.Equals(ParameterDetailViewer?.Content, guiElement))
                {
                    this.ParameterDetailViewer.Content = guiElement;
                }
            }
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Decimal)
            {
                // The original key is always swallowed. When the culture defines a separator, that
                // separator is sent as text input to the focused element, so in a culture that
                // uses a comma the keypad key types ','.
                keyEventArgs.Handled = true;
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Length > 0)
                {
                    Keyboard.FocusedElement.RaiseEvent(new TextCompositionEventArgs(InputManager.Current.PrimaryKeyboardDevice, new TextComposition(InputManager.Current, Keyboard.FocusedElement, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) { RoutedEvent = TextCompositionManager.TextInputEvent });
                }
            }
        }

        public void ClearScreen()
        {
            this.ShowTitle(string.Empty);
            this.ParameterDetailViewer.Content = null;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Runs once the window handle exists, before the window is shown. It uses the same
            // "MainWindow" key under which OnClose stores the placement.
            WindowPlacement.RestorePlacement("MainWindow", this);
        }

        public void ShowTitle(string aAdditionalInfo)
        {
            this.Dispatcher.InvokeAsync(() =>
            {
                // InvokeAsync lets callers on any thread set the title, and the update runs later
                // on the UI thread. The title is the application info, a space and the extra text,
                // so an empty argument leaves a trailing space.
                this.Title = EconEnvironment.GetApplicationInfo + " " + aAdditionalInfo;
            });
        }

        public void Terminate()
        {
            this.Close();
        }

        public async Task<bool> ProcessCommandLineArgs(IList<string> args)
        {
            if (args == null || args.Count == 0)
            {
                return true;
            }
            // Only the second argument is opened as an XPA file. The first argument and any after
            // the second are ignored, and the result is true in every case.
            if (args.Count > 1)
            {
                await ViewModel.OpenXpaFile(args[1]);
            }

            return true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnClose(object sender, CancelEventArgs e)
        {
            // Placement and settings are written first. Each loaded file then gets a save attempt
            // through the view model, which is switched to normal mode and only then disposed,
            // since every earlier step still uses it.
            WindowPlacement.StorePlacement(this, "MainWindow");
            ApplicationStettingsProvider.ApplicationConfigSave();

            if (this.ViewModel.LoadedXpaFiles != null)
            {
                foreach (var xpaTab in this.ViewModel.LoadedXpaFiles)
                {
                    this.ViewModel.TrySaveXpa(xpaTab.FileName);
                }
            }

            this.ViewModel.SwitchToNormalMode();

            this.ViewModel.Dispose();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change writes the static Url shared by CloudServiceClientBase, so partly
            // typed text is in effect while the user types.
            Jalvetia.Econ.Core.Logic.CloudClient.CloudServiceClientBase.Url = this.Address.Text;
        }

        private void ClearSearchControl(object sender, MouseButtonEventArgs e)
        {
            this.ViewModel.ClearSearch();
        }

        private void SelectXpaItem(object sender, EventArgs e)
        {
            // The sender carries the tab name as a string; a sender of any other type passes null
            // instead.
            this.ViewModel.SelectNewXPATab(sender as string, false);
        }

        private void DeleteXpaItem(object sender, EventArgs e)
        {
            this.ViewModel.DeleteXPATab(sender as string);
        }

        private async void DoSelectRecentFile(object sender, MouseButtonEventArgs e)
        {
            // The clicked menu item's header text is passed to the view model as the recent file
            // to load.
            await this.ViewModel.LoadRecentFile((sender as MenuItem).Header.ToString());
        }

        private void AccessLevelTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock tb)
            {
                // Opens the menu on a left click only when a menu exists and is closed. The
                // DataContext is copied because a context menu does not inherit it from the
                // element it belongs to.
                if (tb.ContextMenu?.IsOpen == false)
                {
                    tb.ContextMenu.DataContext = this.DataContext;
                    tb.ContextMenu.IsOpen = true;
                }
            }
        }
    }
}
