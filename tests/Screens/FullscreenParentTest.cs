/*
 * Checks that ParentFullscreenViewModel raises RequestClose only once when CloseFullscreenEvent is
 * published twice. A stub region manager reports that it has no regions. A subclass returns a
 * static EventAggregator, so the test publishes on the same aggregator the view model listens to.
 */
using System;
using System.Collections.Generic;
using DORRIFEN.DataTypes.Events.Notification;
using DORRIFEN.ViewModels.Fullscreen;
using NUnit.Framework;
using Prism.Events;
using Prism.Regions;

namespace DORRIFEN.Tests.Screens
{
    [TestFixture]
    public class FullscreenParentTest
    {
        /// <summary>
        /// No full-screen region: the main window, which holds it, is WPF.
        /// </summary>
        private class NoRegions : IRegionManager, IRegionCollection
        {
            /// <summary>
            /// The stub is its own region collection; a lookup by name throws and
            /// ContainsRegionWithName answers false.
            /// </summary>
            public IRegionCollection Regions => this;

            public IRegion this[string regionName] => throw new KeyNotFoundException(regionName);

            public bool ContainsRegionWithName(string regionName) => false;

            public IRegionManager AddToRegion(string regionName, object view) => throw new InvalidOperationException();
        }

        /// <summary>
        /// The parent takes the event aggregator from the running App; here the test's.
        /// </summary>
        private class Parent : ParentFullscreenViewModel
        {
            /// <summary>
            /// Static so the test can reach the same aggregator the instance returns.
            /// </summary>
            public static readonly IEventAggregator Aggregator = new EventAggregator();

            public Parent() : base(new NoRegions())
            {
            }

            public override IEventAggregator CurrentEventAggregator => Aggregator;
        }

        [Test]
        public void AClosedParentActsOnNoLaterCloseOfTheFullScreen()
        {
            var parent = new Parent();
            var closes = 0;
            parent.RequestClose += () => closes++;

            Parent.Aggregator.GetEvent<CloseFullscreenEvent>().Publish(new CloseFullscreenEventArgs());
            // After the first close the parent no longer acts, so this second publish must not
            // raise RequestClose again.
            Parent.Aggregator.GetEvent<CloseFullscreenEvent>().Publish(new CloseFullscreenEventArgs());

            Assert.AreEqual(1, closes);
        }
    }
}
