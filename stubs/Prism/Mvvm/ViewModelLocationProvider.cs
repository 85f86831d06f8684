// Stands in for Prism.Mvvm.ViewModelLocationProvider (Prism.Core), which no registry here serves.
namespace Prism.Mvvm
{
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    /// Knows which view model type belongs to a view type: one registered (by RegisterDialog) or,
    /// by convention, the type named like the view with ".Views." as ".ViewModels." and "Model"
    /// added; and builds it with the factory the application sets.
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static readonly ConcurrentDictionary<Type, Type> ViewModels = new ConcurrentDictionary<Type, Type>();
        private static Func<Type, object> _viewModelFactory = Activator.CreateInstance;

        public static void Register(Type viewType, Type viewModelType)
        {
            ViewModels[viewType] = viewModelType;
        }

        public static Type GetViewModelType(Type viewType)
        {
            return ViewModels.TryGetValue(viewType, out var viewModelType) ? viewModelType : null;
        }

        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Builds the view model of the view type; null when there is none.
        /// </summary>
        public static object CreateViewModel(Type viewType)
        {
            var viewModelType = GetViewModelType(viewType)
                ?? viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model");
            return viewModelType == null ? null : _viewModelFactory(viewModelType);
        }
    }
}
