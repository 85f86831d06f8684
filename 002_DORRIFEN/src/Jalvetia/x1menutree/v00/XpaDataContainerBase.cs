using System.Collections.Generic;
using System.Linq;
using Core.Logic.XPAHandler.Data;

namespace jalvetia.x1menutree.v00
{
    /// <summary>
    /// The open parameter files (XPA) of the program, one item each, and which of them is active.
    /// </summary>
    public class XpaDataContainerBase
    {
        protected static readonly List<XpaContainerItem> ContainerItems = new List<XpaContainerItem>();

        /// <summary>
        /// Identifier of the active item; empty while no file is active.
        /// </summary>
        public static string ActiveContainerName { get; set; } = string.Empty;

        /// <summary>
        /// The active item, or null when no item has the active name.
        /// </summary>
        public static XpaContainerItem Current()
        {
            return Find(ActiveContainerName);
        }

        /// <summary>
        /// Identifiers of all items whose file header carries the brand id.
        /// </summary>
        public static List<string> FindContainerItemsForBrandId(uint brandId)
        {
            lock (ContainerItems)
            {
                return ContainerItems.Where(item => item.XpaHeaderData != null && item.XpaHeaderData.BrandId == brandId)
                    .Select(item => item.Identifier).ToList();
            }
        }

        protected static XpaContainerItem Find(string identifier)
        {
            lock (ContainerItems)
            {
                return ContainerItems.FirstOrDefault(item => item.Identifier == identifier);
            }
        }
    }
}
