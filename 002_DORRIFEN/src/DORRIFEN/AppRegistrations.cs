using System.Windows;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Logic.VarType;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.ViewModels.DeviceList;
using DORRIFEN.ViewModels.Features;
using DORRIFEN.Models.WebUpdate;
using DORRIFEN.ViewModels.Fullscreen;
using DORRIFEN.ViewModels.Fullscreen.Settings;
using DORRIFEN.ViewModels.Main;
using DORRIFEN.ViewModels.WebUpdate;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Feature;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Services;
using Jalvetia.Econ.Cloud.Services.OidcClientService;
using Jalvetia.Econ.Core.Utilities.Caching;
using Prism.Ioc;
using Prism.Regions;

namespace DORRIFEN
{
    /// <summary>
    /// The program's services and view models in the container; the App adds the ones bound to WPF types, its views and dialogs.
    /// </summary>
    public static class AppRegistrations
    {
        public static void RegisterTypes(IContainerRegistry containerRegistry)
        {
            var usersStorage = new UsersStorageWrapper();
            containerRegistry.RegisterInstance<IUsersStorageWrapper>(usersStorage);
            containerRegistry.RegisterInstance<ICloudService>(new LegacyCloudService(usersStorage));
            containerRegistry.RegisterInstance<IOidcClientService>(new StandInOidcClientService(usersStorage));

            containerRegistry.RegisterSingleton<MainWindowCommandParam>();
            containerRegistry.RegisterSingleton<IMainToolBarViewModel, MainToolBarViewModel>();
            containerRegistry.RegisterSingleton<SearchPanelViewModel>();
            containerRegistry.RegisterSingleton<IEconCaching, EconCaching>();
            containerRegistry.RegisterSingleton<INotificationDialogService, NotificationDialogService>();
            containerRegistry.RegisterSingleton<ISystemFileAccessService, SystemSystemFileAccessService>();
            containerRegistry.RegisterSingleton<ICloudServiceProvider, CloudServiceProvider>();
            containerRegistry.RegisterSingleton<IOidcServiceProvider, OidcServiceProvider>();
            containerRegistry.RegisterSingleton<AccessLevelModel>();
            containerRegistry.RegisterSingleton<ProcessManager>();
            containerRegistry.RegisterSingleton<IBrandAccessLevelService, BrandManager>();
            // ParameterOverviewControl and ImportCloneDialog resolve BrandManager itself: the same instance.
            containerRegistry.RegisterSingleton<BrandManager>();
            containerRegistry.RegisterSingleton<IVarTypeService, VarTypeService>();
            containerRegistry.RegisterSingleton<IFeatureVisibilityService, FeatureVisibilityService>();
            containerRegistry.RegisterSingleton<ICloudFeatureVisibilityService, CloudFeatureVisibilityService>();
            // One translator of each kind, as their static Instance: the screens and checks share them.
            containerRegistry.RegisterSingleton<FeatureVisibilityTranslator>();
            containerRegistry.RegisterSingleton<FeatureVisibilityTranslatorCollapsed>();
            containerRegistry.RegisterSingleton<FeatureEnabledTranslator>();
            // The device list screen resolves its view model, fills it, then its layout, which takes the same one.
            containerRegistry.RegisterSingleton<DeviceListViewModel>();
            containerRegistry.RegisterSingleton<MainSeatFeaturesEvaluations>();
            containerRegistry.RegisterSingleton<SpecificSeatFeaturesEvaluations>();
            containerRegistry.RegisterSingleton<FeaturesViewModel>();
            // The main window and each clock dialog get their own: the main window stops its one's chair-clock reading.
            containerRegistry.Register<SystemClockSettingsViewModel, SystemClockSettingsViewModel>();
            containerRegistry.RegisterSingleton<WebUpdateModel>();

            containerRegistry.Register<ParentFullscreenViewModel, ParentFullscreenViewModel>();
            containerRegistry.Register(typeof(ICompositeParent), CurrentCompositeParent);
        }

        /// <summary>
        /// The view model of the full-screen parent now shown, which the child views shown in it
        /// get; a new one when no full-screen view is open.
        /// </summary>
        private static object CurrentCompositeParent(IContainerProvider container)
        {
            var regionManager = container.Resolve<IRegionManager>();
            var parentView = regionManager.Regions.ContainsRegionWithName("FullscreenRegion")
                ? regionManager.Regions["FullscreenRegion"].GetView("ParentView") as FrameworkElement
                : null;
            return parentView?.DataContext as ICompositeParent ?? container.Resolve<ParentFullscreenViewModel>();
        }
    }
}
