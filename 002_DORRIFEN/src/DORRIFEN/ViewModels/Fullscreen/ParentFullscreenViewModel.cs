/*
 * Full-screen host that closes either through its command or when a CloseFullscreenEvent arrives
 * on the event aggregator. Both paths run Close, which unsubscribes from that event and raises
 * RequestClose so child view models can react. It then removes the view named "ParentView" from
 * "FullscreenRegion", publishing FullscreenClosedEvent just before the removal.
 */
using System;
using System.Collections.Generic;
using DORRIFEN.DataTypes.Events.Notification;
using DORRIFEN.DataTypes.Interfaces.Composite;
using Prism.Commands;
using Prism.Regions;


namespace DORRIFEN.ViewModels.Fullscreen
{
    public class ParentFullscreenViewModel : BaseViewModel, ICompositeParent
    {
        private readonly IRegionManager _regionManager;
        private bool _isCloseVisible;


        public event Action RequestClose;
        public bool IsCloseVisible
        {
            get => _isCloseVisible;
            set => SetProperty(ref _isCloseVisible, value);
        }

        public DelegateCommand CloseCommand { get; }

        public ParentFullscreenViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;

            CloseCommand = new DelegateCommand(Close, CanClose);

            // When no aggregator is available, no subscription is made and only the command can
            // close this view.
            CurrentEventAggregator?.GetEvent<CloseFullscreenEvent>().Subscribe(OnCloseFullscreen);
        }

        public void Close()
        {
            // A closed parent stops listening, so it acts on no later close of another full screen.
            CurrentEventAggregator?.GetEvent<CloseFullscreenEvent>().Unsubscribe(OnCloseFullscreen);

            // Children are told first, before the view leaves the region.
            RequestClose?.Invoke();

            // If the region or the view is absent, RequestClose has still been raised but no
            // FullscreenClosedEvent is published.
            if (_regionManager.Regions.ContainsRegionWithName("FullscreenRegion"))
            {
                var region = _regionManager.Regions["FullscreenRegion"];
                var viewUnderStudy = region.GetView("ParentView");
                if (viewUnderStudy != null)
                {
                    CurrentEventAggregator?.GetEvent<FullscreenClosedEvent>()?.Publish(new FullscreenClosedEventArgs());
                    region.Remove(viewUnderStudy);
                }
            }
        }

        public bool CanClose()
        {
            return true;
        }

        private void OnCloseFullscreen(CloseFullscreenEventArgs obj)
        {
            Close();
        }

    }
}
