using System;
using System.Collections.Generic;
using Core.Logic.XPAHandler.Data;
using jalvetia.x1menutree.v00;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The one shared container of the open parameter files: adds, changes, finds and removes
    /// their items and tells its listeners.
    /// </summary>
    public class XpaDataContainer : XpaDataContainerBase, IDisposable
    {
        private static XpaDataContainer _instance;

        public event EventHandler<XpaContainerItem> ContainerItemAdded;
        public event EventHandler<XpaContainerItem> ContainerItemRemoved;

        public static XpaDataContainer getInstance()
        {
            return _instance ?? (_instance = new XpaDataContainer());
        }

        public XpaContainerItem Search(string identifier)
        {
            return Find(identifier);
        }

        /// <summary>
        /// An item with the identifier of one already held takes its place.
        /// </summary>
        public void Add(XpaContainerItem item)
        {
            lock (ContainerItems)
            {
                int index = ContainerItems.FindIndex(x => x.Identifier == item.Identifier);
                if (index >= 0)
                {
                    ContainerItems[index] = item;
                }
                else
                {
                    ContainerItems.Add(item);
                }
            }
            ContainerItemAdded?.Invoke(this, item);
        }

        /// <summary>
        /// Puts the item in the place of the held one with its identifier.
        /// </summary>
        public void Change(XpaContainerItem item)
        {
            lock (ContainerItems)
            {
                int index = ContainerItems.FindIndex(x => x.Identifier == item.Identifier);
                if (index >= 0)
                {
                    ContainerItems[index] = item;
                    return;
                }
            }
            Add(item);
        }

        public void Remove(string identifier)
        {
            List<XpaContainerItem> removed;
            lock (ContainerItems)
            {
                removed = ContainerItems.FindAll(x => x.Identifier == identifier);
                ContainerItems.RemoveAll(x => x.Identifier == identifier);
            }
            foreach (var item in removed)
            {
                ContainerItemRemoved?.Invoke(this, item);
            }
        }

        /// <summary>
        /// A file header for a file written by this program for the brand.
        /// </summary>
        public XpaHeaderDataBlock GenerateXpaHeader(uint brandId, uint year, uint month, uint day, uint brandingSerial)
        {
            return new XpaHeaderDataBlock
            {
                Programmertype = ProgrammerType.DorriFen,
                BrandId = brandId,
                Year = year,
                Month = month,
                Day = day,
                BrandingSerial = brandingSerial
            };
        }

        /// <summary>
        /// Drops the listeners; the items stay for the next user of the shared instance.
        /// </summary>
        public void Dispose()
        {
            ContainerItemAdded = null;
            ContainerItemRemoved = null;
        }
    }
}
