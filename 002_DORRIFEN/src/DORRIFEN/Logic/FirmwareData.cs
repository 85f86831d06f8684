/*
 * Holds everything a device connector read from the connected system, as plain settable properties
 * plus four public text dictionaries keyed by uint: model and monitor roots, loaded menu and
 * monitor levels, seat, MIO, battery, meta and preset data, the paths and the baud rate. Nothing
 * here is computed or checked, so each member stays null or zero until the reader fills it.
 */
using System.Collections.Generic;
using belviVel;
using jalvetia.monitortree;
using jalvetia.systemfunctions;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using jalvetia_ex1_bbc_battery_statistic;
using Jalvetia.Econ.Core.DataModel;
using prineNia;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// What a device connector has read from the connected system, handed to the main window with OnFirmwareData.
    /// </summary>
    public class FirmwareData
    {
        public Dictionary<uint, string> _defaultTextDictStorage;
        public Dictionary<uint, string> _activeTextDictStorage;
        public Dictionary<uint, string> _defaultHelpTextDictStorage;
        public Dictionary<uint, string> _activeHelpTextDictStorage;

        public ModelRoot Modelroot { get; set; }

        public MonitorRoot Monitorroot { get; set; }

        public SeatConfig SeatConfig { get; set; }

        /// <summary>
        /// Keyed by uint, the form MenuDataProvider.SetMenuData takes, where each key holds the
        /// tree of one access level.
        /// </summary>
        public Dictionary<uint, List<X1MenuNode>> LoadedMenuLevels { get; set; }

        public Dictionary<uint, List<MonitorNode>> LoadedMonitorLevels { get; set; }

        public SystemFunctionData SystemFunctions { get; set; }

        public MappedIoConfig MioConfig { get; set; }

        public BatteryStatisticData BatteryStatistics { get; set; }

        public X1MetaStore MetaStore { get; set; }

        public XfwList SystemsXfw { get; set; }

        public SeatPresetStore SeatPresets { get; set; }

        public uint SeatPresetsUpdateNo { get; set; }

        public string DefaultParamsPath { get; set; }

        public string PhotoAlbumPath { get; set; }

        public int BaudRate { get; set; }
    }
}
