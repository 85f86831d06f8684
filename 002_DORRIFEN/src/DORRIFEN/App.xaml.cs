using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.Composite;
using DORRIFEN.Models.Settings;
using DORRIFEN.Utilities.SingleInstance;
using DORRIFEN.ViewModels.BaseDialog;
using DORRIFEN.ViewModels.DisclaimerDialog;
using DORRIFEN.ViewModels.RemoteConnection;
using DORRIFEN.ViewModels.Notification;
using DORRIFEN.ViewModels.SplashScreen;
using DORRIFEN.ViewModels.BatteryStatistics;
using DORRIFEN.ViewModels.Main;
using DORRIFEN.ViewModels.PhotoAlbum;
using DORRIFEN.ViewModels.SystemConfigurations;
using DORRIFEN.ViewModels.WebUpdate;
using DORRIFEN.Views;
using DORRIFEN.Views.Main;
using DORRIFEN.Views.BaseDialog;
using DORRIFEN.Views.DisclaimerDialog;
using DORRIFEN.Views.RemoteConnection;
using MessageHandler;
using Prism;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace DORRIFEN
{
    /// <summary>
    /// The program's start: builds the container with the program's registrations and the dialogs,
    /// and gives the program's classes their access to it.
    /// </summary>
    public partial class App : PrismApplication, ISingleInstanceApp
    {
        /// <summary>
        /// The old message bus: every message sent through MessageProviderBase reaches its subscribers.
        /// </summary>
        public static MessageDistributer GlobalMessageDistributer { get; } = CreateGlobalMessageDistributer();

        public static string Title => EconEnvironment.GetApplicationInfo;

        public static IEventAggregator ResolveEventAggregator => ResolveInstance<IEventAggregator>();

        public static IDialogService DialogService => ResolveInstance<IDialogService>();

        /// <summary>
        /// Resolves a type from the container of the running app; default when no app runs.
        /// </summary>
        public static T ResolveInstance<T>()
        {
            return Current is App app ? (T)app.Container.Resolve(typeof(T)) : default;
        }

        /// <summary>
        /// Builds the view of the given type for the caller that shows it.
        /// </summary>
        public static UIElement ResolveInstance(object caller, Type type)
        {
            return Current is App app ? app.Container.Resolve(type) as UIElement : null;
        }

        /// <summary>
        /// A later start of the program hands its command line here: its files open in this instance.
        /// </summary>
        public Task<bool> SignalExternalCommandLineArgs(IList<string> args)
        {
            MainWindow?.Activate();
            return (MainWindow as IEconMainWindow)?.ProcessCommandLineArgs(args) ?? Task.FromResult(true);
        }

        /// <summary>
        /// A second start hands its command line to the first and ends. The splash screen shows
        /// while the container and the shell are built; it must not become the main window.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (!SingleInstance.InitializeAsFirstInstance(this, "DORRIFEN", Environment.GetCommandLineArgs()))
            {
                Shutdown();
                return;
            }

            var splashScreen = new EconSplashScreen { DataContext = new EconSplashScreenViewModel() };
            MainWindow = null;
            splashScreen.Show();
            base.OnStartup(e);
            splashScreen.Close();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            ApplicationStettingsProvider.ApplicationConfigSave();
            SingleInstance.Cleanup();
            base.OnExit(e);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            AppRegistrations.RegisterTypes(containerRegistry);
            containerRegistry.RegisterSingleton<ICompositeService, CompositeService>();
            containerRegistry.RegisterSingleton<DORRIFEN.Logic.CloudService.IUICloudService, DORRIFEN.Logic.CloudService.UICloudService>();
            // One main window view model, which the screens' view models share.
            containerRegistry.RegisterSingleton<MainWindowViewModel>();

            containerRegistry.RegisterDialog<NotificationDialog, NotificationDialogViewModel>("NotificationDialog");
            containerRegistry.RegisterDialog<DisclaimerDialogView, DisclaimerDialogViewModel>("DisclaimerDialogView");
            containerRegistry.RegisterDialog<BaseDialogView, BaseDialogViewModel>("BaseDialogView");
            containerRegistry.RegisterDialog<RemoteConnectionDialogView, RemoteConnectionDialogViewModel>("RemoteConnectionDialogView");
            containerRegistry.RegisterDialogWindow<NotificationDialogWindow>("NotificationDialogWindow");

            // Views whose view model lives in a namespace of its own.
            ViewModelLocationProvider.Register(typeof(PhotoAlbumManagerView), typeof(PhotoAlbumManagerViewModel));
            ViewModelLocationProvider.Register(typeof(BatteryStatisticsView), typeof(BatteryStatisticsViewModel));
            ViewModelLocationProvider.Register(typeof(SystemConfigurationsView), typeof(SystemConfigurationsViewModel));
            ViewModelLocationProvider.Register(typeof(WebUpdateView), typeof(WebUpdateViewModel));

            // The stored settings are loaded before the shell is built, with the services their
            // access levels come from.
            containerRegistry.RegisterInstance(ApplicationStettingsProvider.ApplicationConfigLoad(
                Container.Resolve<IEventAggregator>(), Container.Resolve<IBrandAccessLevelService>()));
        }

        /// <summary>
        /// The main window is built before its view model, so that it is the application's main
        /// window when the view model takes it (InitViewModel).
        /// </summary>
        protected override Window CreateShell()
        {
            var shell = new MainWindow();
            shell.DataContext = Container.Resolve<MainWindowViewModel>();
            return shell;
        }

        private static MessageDistributer CreateGlobalMessageDistributer()
        {
            var distributer = new MessageDistributer();
            MessageProviderBase.RegisterMessageReceiver(distributer);
            return distributer;
        }
    }
}
