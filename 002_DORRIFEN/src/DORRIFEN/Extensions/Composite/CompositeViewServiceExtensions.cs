namespace DORRIFEN.Extensions.Composite
{
    using DORRIFEN.DataTypes.Interfaces.Composite;
    using DORRIFEN.Views.Fullscreen;

    /// <summary>
    /// Composite View Service Extensions
    /// </summary>
    public static class CompositeViewServiceExtensions
    {
        /// <summary>
        /// Shows as full screen.
        /// </summary>
        /// <typeparam name="TChildView">The type of the child view.</typeparam>
        /// <param name="compositeService">The composite service.</param>
        /// <param name="regionName">Name of the region.</param>
        public static void ShowAsFullscreen<TChildView>(this ICompositeService compositeService, string regionName) where TChildView : ICompositeView
        {
            // The child view is always hosted inside ParentFullscreenView; region placement and
            // close-button default are left to the composite service.
            compositeService.ShowCompositeViews<ParentFullscreenView, TChildView>(regionName);
        }

        /// <summary>
        /// Shows as full screen.
        /// </summary>
        /// <typeparam name="TChildView">The type of the t child view.</typeparam>
        /// <param name="compositeService">The composite service.</param>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="isCloseVisible">A value indicating whether the close button is visible.</param>
        public static void ShowAsFullscreen<TChildView>(this ICompositeService compositeService, string regionName, bool isCloseVisible) where TChildView : ICompositeView
        {
            // Same as the overload above, but the caller decides whether the fullscreen parent
            // shows its close button.
            compositeService.ShowCompositeViews<ParentFullscreenView, TChildView>(regionName, isCloseVisible);
        }
    }
}
