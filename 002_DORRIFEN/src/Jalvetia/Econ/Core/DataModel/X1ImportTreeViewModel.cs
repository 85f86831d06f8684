using System.Collections.Generic;
using System.ComponentModel;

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
    }
}
