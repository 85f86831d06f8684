using System;
using System.Collections.Generic;
using System.Linq;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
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

        /// <summary>
        /// An item holding what the handler has loaded from a file, with the texts of the program's
        /// language; the identifier is left for the caller to set.
        /// </summary>
        public static XpaContainerItem CreateDataContainerItem(ParameterHandler handler, string version)
        {
            var language = ProtoApplicationContext.CurrentLanguage;
            var textContainer = new SystemLanguageStorage(handler.GetDefaultTextData, handler.GetActiveTextData,
                handler.GetDefaultHelpData, handler.GetActiveHelpData, language);
            handler.GetMetaData?.SetTextContainer(textContainer);
            handler.GetMonitorData?.SetTextContainer(textContainer);

            return new XpaContainerItem
            {
                Version = version,
                XpaHeaderData = handler.GetXpaHeaderData,
                Modelroot = handler.GetMetaData,
                Monitorroot = handler.GetMonitorData,
                MetaStore = handler.GetMetaStoreData,
                MenuTree = handler.GetMenuTree,
                MonitorTree = handler.GetMonitorTree,
                SeatPresets = handler.SeatPresetStore,
                SeatPresetUpdateNr = handler.SeatPresetUpdateNr,
                ExceptionData = handler.Exceptions.exception,
                DeviceList = handler.GetDeviceList,
                ParameterValueData = handler.GetParameterValueData,
                PatchParameterValueData = handler.GetPatchParameterValueData,
                MonitorValueData = handler.GetMonitorValueData,
                StrParameter = handler.GetMetaData == null ? new List<StringParameter>() : ParameterValueHandler.GetStringParameterList(handler.GetMetaData),
                CurrentLanguage = language,
                TextContainer = textContainer,
                AdditionalText = handler.GetAdditionalTextData,
                AdditionalHelp = handler.GetAdditionalHelpData,
                FilePreloadContentContainer = FilePreloadContentContainer.CreateContainer()
            };
        }

        /// <summary>
        /// Writes the item to an XPA file; the patch values go with it only when includePatch is
        /// set. The item's streams (texts, trees, meta) become the shared ones for the writing.
        /// </summary>
        public bool Save(XpaContainerItem item, string fileName, bool includePatch = true)
        {
            item.FilePreloadContentContainer?.SetToPreloadContentProvider();
            if (item.Modelroot != null && item.StrParameter != null)
            {
                ParameterValueHandler.WriteStringParameterValue(item.Modelroot, item.StrParameter);
            }

            var handler = new ParameterHandler(EconEnvironment.GetUserName());
            var contents = new XpaContents
            {
                XpaHeaderDataBlock = item.XpaHeaderData,
                NetTopoDevs = (item.DeviceList ?? new List<X1TopoDevice>()).ToArray(),
                ParameterValueDataContainer = item.ParameterValueData,
                PatchParameterValueDataContainer = includePatch ? item.PatchParameterValueData : null,
                MonitorValueDataContainer = item.MonitorValueData,
                Exceptions = item.ExceptionData,
                Version = EconEnvironment.GetVersionsInfo,
                TextContainer = item.TextContainer
            };
            return handler.SaveXpaFile(contents, fileName);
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
