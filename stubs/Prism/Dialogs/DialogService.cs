// Stands in for Prism.Services.Dialogs (Prism.Wpf), which no registry here serves: written from the program's callers.
namespace Prism.Services.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Prism.Ioc;
    using Prism.Mvvm;

    public interface IDialogAware
    {
        event Action<IDialogResult> RequestClose;

        string Title { get; }

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    /// <summary>
    /// The window a dialog view is shown in.
    /// </summary>
    public interface IDialogWindow
    {
        event RoutedEventHandler Loaded;

        event EventHandler Closed;

        event CancelEventHandler Closing;

        object Content { get; set; }

        object DataContext { get; set; }

        Window Owner { get; set; }

        IDialogResult Result { get; set; }

        Style Style { get; set; }

        void Close();

        void Show();

        bool? ShowDialog();
    }

    public interface IDialogService
    {
        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName = null);

        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName = null);
    }

    /// <summary>
    /// The dialog window used when a dialog is shown without a window name.
    /// </summary>
    public class DialogWindow : Window, IDialogWindow
    {
        public DialogWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        public IDialogResult Result { get; set; }
    }

    /// <summary>
    /// Shows a dialog registered by name: builds its view and view model, hands the parameters to
    /// the view model, shows both in the registered window and returns the result to the callback
    /// when the view model asks to close.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerExtension _container;

        public DialogService(IContainerExtension container)
        {
            _container = container;
        }

        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName = null)
        {
            ShowDialogWindow(name, parameters, callback, windowName, false);
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName = null)
        {
            ShowDialogWindow(name, parameters, callback, windowName, true);
        }

        private void ShowDialogWindow(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName, bool modal)
        {
            // A view that is not a FrameworkElement throws InvalidOperationException here, where
            // Prism throws a NullReferenceException.
            var view = _container.Resolve(typeof(object), name) as FrameworkElement
                ?? throw new InvalidOperationException($"The dialog '{name}' is not a FrameworkElement.");
            if (view.DataContext == null)
            {
                var viewModelType = ViewModelLocationProvider.GetViewModelType(view.GetType());
                if (viewModelType != null)
                {
                    view.DataContext = _container.Resolve(viewModelType);
                }
            }

            var viewModel = view.DataContext as IDialogAware
                ?? throw new InvalidOperationException($"The view model of dialog '{name}' does not implement IDialogAware.");

            var window = (IDialogWindow)(windowName == null
                ? _container.Resolve(typeof(IDialogWindow))
                : _container.Resolve(typeof(IDialogWindow), windowName));

            Action<IDialogResult> requestClose = result =>
            {
                window.Result = result;
                window.Close();
            };
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                window.Loaded -= loaded;
                viewModel.RequestClose += requestClose;
            };
            CancelEventHandler closing = (s, e) => e.Cancel = !viewModel.CanCloseDialog();
            EventHandler closed = null;
            closed = (s, e) =>
            {
                window.Closing -= closing;
                window.Closed -= closed;
                viewModel.RequestClose -= requestClose;
                viewModel.OnDialogClosed();
                callback?.Invoke(window.Result ?? new DialogResult(ButtonResult.None));
                window.DataContext = null;
                window.Content = null;
            };
            window.Loaded += loaded;
            window.Closing += closing;
            window.Closed += closed;

            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            // Nothing here reads the view's Dialog.WindowStyle or Dialog.WindowStartupLocation, so
            // the window keeps its own style and startup location; Prism copies those attached
            // values from the view to the window.
            window.Content = view;
            window.DataContext = viewModel;
            if (window is Window shown)
            {
                shown.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)));
            }

            if (window.Owner == null)
            {
                window.Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && !ReferenceEquals(w, window));
            }

            if (modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
