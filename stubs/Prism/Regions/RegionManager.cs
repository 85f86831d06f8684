// Stands in for Prism.Regions (Prism.Wpf), which no registry here serves: written from the program's callers.
namespace Prism.Regions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public interface IRegion
    {
        IEnumerable<object> Views { get; }

        void Add(object view, string viewName);

        object GetView(string viewName);

        void Remove(object view);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager AddToRegion(string regionName, object view);
    }

    /// <summary>
    /// A named place in a ContentControl (shows the last view added) or an ItemsControl (shows all
    /// views added).
    /// </summary>
    public class Region : IRegion
    {
        private readonly FrameworkElement _host;
        private readonly List<KeyValuePair<string, object>> _views = new List<KeyValuePair<string, object>>();

        public Region(FrameworkElement host)
        {
            _host = host;
        }

        public IEnumerable<object> Views => _views.Select(v => v.Value).ToList();

        public void Add(object view, string viewName)
        {
            // Adding under a view name already in the region gives a second entry here, where
            // Prism's Region.Add throws InvalidOperationException.
            _views.Add(new KeyValuePair<string, object>(viewName, view));
            if (_host is ItemsControl items)
            {
                items.Items.Add(view);
            }
            else if (_host is ContentControl content)
            {
                content.Content = view;
            }
        }

        public object GetView(string viewName) => _views.FirstOrDefault(v => v.Key == viewName).Value;

        public void Remove(object view)
        {
            // Removing a view that is not in the region does nothing here, where Prism's
            // Region.Remove throws ArgumentException.
            _views.RemoveAll(v => ReferenceEquals(v.Value, view));
            if (_host is ItemsControl items)
            {
                items.Items.Remove(view);
            }
            else if (_host is ContentControl content && ReferenceEquals(content.Content, view))
            {
                content.Content = _views.Count > 0 ? _views[_views.Count - 1].Value : null;
            }
        }
    }

    /// <summary>
    /// Knows the regions that XAML names with the attached property RegionName. A region named again
    /// (a new instance of the view that hosts it) replaces the older one.
    /// </summary>
    public class RegionManager : IRegionManager, IRegionCollection
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        private static readonly Dictionary<string, IRegion> AllRegions = new Dictionary<string, IRegion>();

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        public IRegionCollection Regions => this;

        public IRegion this[string regionName]
        {
            get
            {
                lock (AllRegions)
                {
                    return AllRegions.TryGetValue(regionName, out var region)
                        ? region
                        : throw new KeyNotFoundException($"No region is named '{regionName}'.");
                }
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            lock (AllRegions)
            {
                return AllRegions.ContainsKey(regionName);
            }
        }

        public IRegionManager AddToRegion(string regionName, object view)
        {
            Regions[regionName].Add(view, null);
            return this;
        }

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is string name && element is FrameworkElement host)
            {
                lock (AllRegions)
                {
                    // A region name that is already registered is silently replaced here, and the
                    // static AllRegions is shared by every RegionManager; Prism keeps regions per
                    // region manager and throws on a duplicate name.
                    AllRegions[name] = new Region(host);
                }
            }
        }
    }
}
