using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using jalvetia.x1meta;
using belviVel;

namespace Jalvetia.Econ.Core.DataModel.Mio
{
    /// <summary>
    /// The MIO mapping being edited: the switch and function definitions of the system and the
    /// mapping list (MioMappedIoConfig) that is sent to the chair. MioMappingData is that list
    /// itself; MioMappingDataNoEsm shows the mappings that are not on an ESM switch, and what is
    /// added to or removed from it is added to or removed from the list.
    /// </summary>
    public class MioSupportDataContext : INotifyPropertyChanged
    {
        protected ObservableCollection<FunctionDefinition> _mioFunctionData = new ObservableCollection<FunctionDefinition>();
        private List<MappedIo> _mioMappedIoConfig = new List<MappedIo>();
        private bool _isSaveEsmConfigEnabled;

        public event PropertyChangedEventHandler PropertyChanged;

        internal SystemLanguageStorage TextContainer { get; set; }

        public List<X1TopoDevice> DeviceDataList { get; set; } = new List<X1TopoDevice>();

        public ObservableCollection<SwitchDefinition> MioSwitchData { get; set; } = new ObservableCollection<SwitchDefinition>();

        public ObservableCollection<FunctionDefinition> MioFunctionData
        {
            get { return _mioFunctionData; }
            set { _mioFunctionData = value; }
        }

        public ObservableCollection<CombinedFunctionDefinition> MioCombinedFunctionData { get; set; } = new ObservableCollection<CombinedFunctionDefinition>();

        /// <summary>
        /// Set after the definitions: each mapping gets the switch and function its ids name.
        /// </summary>
        public List<MappedIo> MioMappedIoConfig
        {
            get { return _mioMappedIoConfig; }
            set
            {
                _mioMappedIoConfig = value;
                foreach (MappedIo mappedIo in value)
                {
                    var function = MioFunctionData.FirstOrDefault(definition => definition.Guid == mappedIo.outputID);
                    if (function != null)
                    {
                        mappedIo.FunctionReference = function;
                    }
                    var switchDefinition = MioSwitchData.FirstOrDefault(definition => definition.Guid == mappedIo.inputId);
                    if (switchDefinition != null)
                    {
                        mappedIo.SwitchReference = switchDefinition;
                    }
                }
                MioMappingDataNoEsm = new ObservableCollection<MappedIo>(value.Where(mappedIo => !MioTools.SwitchPosition.ContainsKey(mappedIo.inputId)));
                MioMappingDataNoEsm.CollectionChanged += MioMappingDataNoEsmChanged;
                Changed("MioMappingDataNoEsm");
            }
        }

        public List<MappedIo> MioMappingData
        {
            get { return _mioMappedIoConfig; }
        }

        public ObservableCollection<MappedIo> MioMappingDataNoEsm { get; private set; } = new ObservableCollection<MappedIo>();

        public bool IsSaveEsmConfigEnabled
        {
            get { return _isSaveEsmConfigEnabled; }
            set
            {
                _isSaveEsmConfigEnabled = value;
                Changed("IsSaveEsmConfigEnabled");
            }
        }

        /// <summary>
        /// Drops the mappings that have no function; reading the ESM positions adds one for every
        /// switch.
        /// </summary>
        public void CleanUp()
        {
            _mioMappedIoConfig.RemoveAll(mappedIo => mappedIo.outputID == 0);
        }

        private void MioMappingDataNoEsmChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _mioMappedIoConfig.RemoveAll(mappedIo => !MioTools.SwitchPosition.ContainsKey(mappedIo.inputId));
                return;
            }
            if (e.OldItems != null)
            {
                foreach (MappedIo mappedIo in e.OldItems)
                {
                    _mioMappedIoConfig.Remove(mappedIo);
                }
            }
            if (e.NewItems != null)
            {
                foreach (MappedIo mappedIo in e.NewItems)
                {
                    _mioMappedIoConfig.Add(mappedIo);
                }
            }
        }

        protected void Changed(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
