// Stands in for Prism.Mvvm.ViewModelLocationProvider (Prism.Core), which no registry here serves.
namespace Prism.Mvvm
{
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    /// Remembers which view model type belongs to a view type (filled by RegisterDialog).
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static readonly ConcurrentDictionary<Type, Type> ViewModels = new ConcurrentDictionary<Type, Type>();

        public static void Register(Type viewType, Type viewModelType)
        {
            ViewModels[viewType] = viewModelType;
        }

        public static Type GetViewModelType(Type viewType)
        {
            return ViewModels.TryGetValue(viewType, out var viewModelType) ? viewModelType : null;
        }
    }
}
