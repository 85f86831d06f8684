// Stands in for Prism's application base (Prism.Wpf PrismApplicationBase), which no registry here serves.
namespace Prism
{
    using System.Windows;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Mvvm;
    using Prism.Regions;
    using Prism.Services.Dialogs;

    /// <summary>
    /// Application that builds the container at start-up: Prism's own services, then the program's
    /// registrations, then the shell, which becomes the main window.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        private IContainerExtension _containerExtension;

        public IContainerProvider Container => _containerExtension;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _containerExtension = new UnityContainerExtension();
            _containerExtension.RegisterInstance(typeof(IContainerExtension), _containerExtension);
            _containerExtension.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            _containerExtension.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            _containerExtension.RegisterSingleton(typeof(IRegionManager), typeof(RegionManager));
            _containerExtension.RegisterSingleton(typeof(IDialogService), typeof(DialogService));
            _containerExtension.Register(typeof(IDialogWindow), typeof(DialogWindow));
            ViewModelLocationProvider.SetDefaultViewModelFactory(_containerExtension.Resolve);
            RegisterTypes(_containerExtension);

            var shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                OnInitialized();
            }
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
