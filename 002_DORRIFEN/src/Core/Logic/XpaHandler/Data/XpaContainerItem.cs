using System.Collections.Generic;
using System.ComponentModel;
using belviVel;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.monitortree;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using jalvetia_ex1_bbc_battery_statistic;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using prineNia;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// Everything the program keeps of one open parameter file (XPA) or of the online system:
    /// the models, trees, texts, values and devices, under the file name as Identifier. A new
    /// seat configuration is announced, so the open seat screen shows it.
    /// </summary>
    public class XpaContainerItem : INotifyPropertyChanged
    {
        private SeatConfig _seatConfiguration;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Identifier { get; set; }
        public string Version { get; set; }
        public bool HasChanged { get; set; }

        public XpaHeaderDataBlock XpaHeaderData { get; set; }
        public XfwList SystemXfwList { get; set; }

        public ModelRoot Modelroot { get; set; }
        public MonitorRoot Monitorroot { get; set; }
        public X1MetaStore MetaStore { get; set; }
        public Dictionary<uint, List<X1MenuNode>> MenuTree { get; set; }
        public Dictionary<uint, List<MonitorNode>> MonitorTree { get; set; }

        public SeatConfig SeatConfiguration
        {
            get { return _seatConfiguration; }
            set
            {
                _seatConfiguration = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SeatConfiguration)));
            }
        }
        public SeatConfig SeatConfigurationOriginal { get; set; }
        public MappedIoConfig MioConfig { get; set; }
        public SeatPresetStore SeatPresets { get; set; }
        public uint SeatPresetUpdateNr { get; set; }
        public BatteryStatisticData BatteryStatistics { get; set; }
        public List<Exception> ExceptionData { get; set; }
        public List<X1TopoDevice> DeviceList { get; set; }

        public ParameterValueDataContainer ParameterValueData { get; set; }
        public PatchParameterValueDataContainer PatchParameterValueData { get; set; }
        public ParameterValueDataContainer MonitorValueData { get; set; }
        public List<StringParameter> StrParameter { get; set; }

        public ELanguage CurrentLanguage { get; set; }
        public SystemLanguageStorage TextContainer { get; set; }
        public Dictionary<ELanguage, Dictionary<uint, string>> AdditionalText { get; set; }
        public Dictionary<ELanguage, Dictionary<uint, string>> AdditionalHelp { get; set; }
        public FilePreloadContentContainer FilePreloadContentContainer { get; set; }

        /// <summary>
        /// Takes the values of the model (numbers and strings) into this item, to be saved with it.
        /// </summary>
        public void SetParameterValues(ModelRoot model)
        {
            ParameterValueDataContainer values;
            ParameterValueHandler.DuplicateRootModelToContainer(model, out values);
            ParameterValueData = values;
            StrParameter = ParameterValueHandler.GetStringParameterList(model);
            HasChanged = true;
        }
    }
}
