using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DORRIFEN.Logic;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// One node of the import selection tree: a menu node or a parameter (Tag) with a check box.
    /// Checking or unchecking a node sets all its children; null means partly checked.
    /// </summary>
    public class X1ImportTreeViewModel : INotifyPropertyChanged
    {
        private bool? _isChecked = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public object Tag { get; set; }

        public List<X1ImportTreeViewModel> Children { get; } = new List<X1ImportTreeViewModel>();

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                if (value.HasValue)
                {
                    foreach (var child in Children)
                    {
                        child.IsChecked = value;
                    }
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        /// <summary>
        /// The selection tree of the open system's menu at the current access level: one root per
        /// menu node, with its parameters and sub nodes as children.
        /// </summary>
        public static List<X1ImportTreeViewModel> CreateTargetParameterList()
        {
            var roots = new List<X1ImportTreeViewModel>();
            foreach (var node in MenuDataProvider.GetMenuNodes(ApplicationStettingsProvider.ApplicationSettings.AccessLevel) ?? new List<MenuModelNode>())
            {
                var root = new X1ImportTreeViewModel { Name = node.Name, Tag = node };
                var entries = (node.Leafs ?? new List<MenuModelParam>()).Cast<MenuModelEntry>().Concat(node.SubEntries ?? Enumerable.Empty<MenuModelEntry>());
                root.Children.AddRange(entries.Select(entry => new X1ImportTreeViewModel { Name = entry.Name, Tag = entry }));
                roots.Add(root);
            }
            return roots;
        }
    }
}
