// Stands in for Prism.Mvvm.ViewModelLocator (Prism.Wpf), which no registry here serves.
namespace Prism.Mvvm
{
    using System.Windows;

    /// <summary>
    /// The attached property AutoWireViewModel: set true in a view's XAML, it sets the view's
    /// DataContext to its view model, built by ViewModelLocationProvider.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, OnAutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject element) => (bool)element.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject element, bool value) => element.SetValue(AutoWireViewModelProperty, value);

        private static void OnAutoWireViewModelChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is true && element is FrameworkElement view)
            {
                view.DataContext = ViewModelLocationProvider.CreateViewModel(view.GetType());
            }
        }
    }
}
