/*
 * Places a parent view and its composite child into Prism regions. It removes any existing view of
 * the parent type from the target region and resolves the parent from the container. If the
 * parent's DataContext is an ICompositeParent, it sets IsCloseVisible there. It then adds the
 * parent under the name "ParentView", resolves the child and adds it to "ChildViewRegion", and
 * publishes FullscreenOpenedEvent. The overload without the flag passes true.
 */
using System;
using DORRIFEN.DataTypes.Events.Notification;
using DORRIFEN.DataTypes.Interfaces.Composite;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using System.Linq;
using System.Windows.Controls;

namespace DORRIFEN.Logic.Composite
{
    public class CompositeService : ICompositeService
    {
        private readonly IContainerExtension _container;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;

        public CompositeService(IContainerExtension container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
        }

        public void ShowCompositeViews<TParentType, TChildType>(string regionName)
            where TParentType : UserControl
            where TChildType : ICompositeView
        {
            ShowCompositeViews<TParentType, TChildType>(regionName, true);
        }

        public void ShowCompositeViews<TParentType, TChildType>(string regionName, bool isCloseVisible)
            where TParentType : UserControl
            where TChildType : ICompositeView
        {
            // only one parent and content allowed in fullscreen
            CloseView(_regionManager.Regions[regionName], typeof(TParentType));

            var parentView = _container.Resolve<TParentType>();

            // A DataContext that is not an ICompositeParent is left alone, so the flag is silently
            // ignored.
            var parent = parentView.DataContext as ICompositeParent;
            if (parent != null)
            {
                parent.IsCloseVisible = isCloseVisible;
            }

            _regionManager.Regions[regionName].Add(parentView, "ParentView");
            var childView = _container.Resolve<TChildType>();
            // The child is placed by region name through the region manager, not into the parent
            // instance, so ChildViewRegion must already be registered by this point.
            _regionManager.AddToRegion("ChildViewRegion", childView);

            // The event is published only after both views have been added.
            _eventAggregator?.GetEvent<FullscreenOpenedEvent>()?.Publish(new FullscreenOpenedEventArgs());
        }

        /// <summary>
        /// Matches on the exact runtime type, so subclasses are not matched, and it removes only
        /// the first matching view.
        /// </summary>
        private void CloseView(IRegion region, Type viewType)
        {
            if (region.Views.Any(v => v.GetType() == viewType))
            {
                var view = region.Views.First(v => v.GetType() == viewType);
                region.Remove(view);
            }
        }
    }
}
