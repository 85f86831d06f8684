using System.Windows;

namespace DORRIFEN.Utilities
{
    /// <summary>
    /// Turns a feature rule's answer into a WPF visibility
    /// </summary>
    public static class VisibilityExtensions
    {
        public static Visibility ToWpfVisibility(this bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
