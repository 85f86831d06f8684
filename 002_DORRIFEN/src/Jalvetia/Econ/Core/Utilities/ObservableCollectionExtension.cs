using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Jalvetia.Econ.Core.Utilities
{
    public static class ObservableCollectionExtension
    {
        /// <summary>
        /// Adds the items one by one, each with its own change notification.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
