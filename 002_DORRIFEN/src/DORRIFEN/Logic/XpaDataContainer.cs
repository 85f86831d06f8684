using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using belviVel;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using jalvetia.x1menutree.v00;
using jalvetia_ex1_bbc_battery_statistic;
using prineNia;
using ProtoBuf;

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
        /// language; the identifier is left for the caller to set. The seat configuration, MIO
        /// mapping and battery statistics come from the file's buffers, under the guids the chair
        /// keeps them by; a file without a seat configuration gets an empty one, as a chair does.
        /// </summary>
        public static XpaContainerItem CreateDataContainerItem(ParameterHandler handler, string version)
        {
            var language = ProtoApplicationContext.CurrentLanguage;
            var textContainer = new SystemLanguageStorage(handler.GetDefaultTextData, handler.GetActiveTextData,
                handler.GetDefaultHelpData, handler.GetActiveHelpData, language);
            handler.GetMetaData?.SetTextContainer(textContainer);
            handler.GetMonitorData?.SetTextContainer(textContainer);

            var buffers = handler.ByteArrays ?? new Dictionary<uint, MemoryStream>();
            SeatConfig seatConfiguration = buffers.TryGetValue(GobexHandler.SeatConfigGuid, out MemoryStream seatBuffer)
                ? handler.DeserializeSeatConfiguration(seatBuffer.ToArray())
                : new SeatConfig();

            return new XpaContainerItem
            {
                SeatConfiguration = seatConfiguration,
                SeatConfigurationOriginal = seatConfiguration.Clone(),
                MioConfig = ReadBuffer<MappedIoConfig>(buffers, GobexHandler.MioConfigListGuid),
                BatteryStatistics = ReadBuffer<BatteryStatisticData>(buffers, GobexHandler.BatterySoHSoCDataGuid),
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

        private static T ReadBuffer<T>(Dictionary<uint, MemoryStream> buffers, uint guid) where T : class
        {
            return buffers.TryGetValue(guid, out MemoryStream buffer) ? Serializer.Deserialize<T>(new MemoryStream(buffer.ToArray())) : null;
        }

        /// <summary>
        /// The item's seat configuration, MIO mapping and battery statistics as the file's buffers;
        /// one that is missing or encodes to nothing (empty) is left out, as a missing block is.
        /// </summary>
        private static Dictionary<uint, MemoryStream> WriteBuffers(XpaContainerItem item)
        {
            var buffers = new Dictionary<uint, MemoryStream>();
            var data = new Dictionary<uint, object>
            {
                { GobexHandler.SeatConfigGuid, item.SeatConfiguration },
                { GobexHandler.MioConfigListGuid, item.MioConfig },
                { GobexHandler.BatterySoHSoCDataGuid, item.BatteryStatistics }
            };
            foreach (var entry in data.Where(entry => entry.Value != null))
            {
                var buffer = new MemoryStream();
                Serializer.NonGeneric.Serialize(buffer, entry.Value);
                if (buffer.Length > 0)
                {
                    buffers.Add(entry.Key, buffer);
                }
            }
            return buffers;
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
                ByteArrays = WriteBuffers(item),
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
