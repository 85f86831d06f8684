// Stands in for Prism's dialog registrations (Prism.Wpf), which no registry here serves.
namespace Prism.Ioc
{
    using Prism.Mvvm;
    using Prism.Services.Dialogs;

    public static class DialogRegistration
    {
        /// <summary>
        /// Registers a dialog view under a name, with the view model it is shown with.
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name)
            where TViewModel : IDialogAware
        {
            ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
            return registry.Register(typeof(object), typeof(TView), name);
        }

        /// <summary>
        /// Registers the window that dialogs shown with this window name appear in.
        /// </summary>
        public static IContainerRegistry RegisterDialogWindow<TWindow>(this IContainerRegistry registry, string name)
            where TWindow : IDialogWindow
        {
            return registry.Register(typeof(IDialogWindow), typeof(TWindow), name);
        }
    }
}
