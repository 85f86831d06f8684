/*
 * The state fields pass every change through the base SetProperty. The screen starts with neither
 * configurator visible and not connected, but with both configurators enabled.
 */
using belviVel;
using DORRIFEN.Models;
using Jalvetia.Econ.Core.Utilities;
using Prism.Commands;

namespace DORRIFEN.ViewModels.ESM
{
    /// <summary>
    /// What the ESM/MIO screen binds to besides the mapping itself: the page mode, which of the two
    /// configurators is shown and enabled, the connection state, the status text and the commands.
    /// </summary>
    public class EsmUiData : BaseModel
    {
        private uint _esmMode;
        private bool _esmVisible;
        private bool _mioVisible;
        private bool _isConnected;
        private bool _isReadOnly;
        private string _stateLabelContent;
        /// <summary>
        /// Only these two flags start true; the other state fields start at 0, false or null.
        /// </summary>
        private bool _mioConfiguratorIsEnabled = true;
        private bool _esmConfigViewIsEnabled = true;

        public uint EsmMode
        {
            get { return _esmMode; }
            set { SetProperty(ref _esmMode, value); }
        }

        public bool EsmVisible
        {
            get { return _esmVisible; }
            set { SetProperty(ref _esmVisible, value); }
        }

        public bool MioVisible
        {
            get { return _mioVisible; }
            set { SetProperty(ref _mioVisible, value); }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set { SetProperty(ref _isConnected, value); }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { SetProperty(ref _isReadOnly, value); }
        }

        /// <summary>
        /// Unlike the state above, this is a plain auto-property that bypasses SetProperty, so a
        /// change to it is not passed through that path.
        /// </summary>
        public string TargetTab { get; set; }

        public string StateLabelContent
        {
            get { return _stateLabelContent; }
            set { SetProperty(ref _stateLabelContent, value); }
        }

        public bool MioConfiguratorIsEnabled
        {
            get { return _mioConfiguratorIsEnabled; }
            set { SetProperty(ref _mioConfiguratorIsEnabled, value); }
        }

        public bool EsmConfigViewIsEnabled
        {
            get { return _esmConfigViewIsEnabled; }
            set { SetProperty(ref _esmConfigViewIsEnabled, value); }
        }

        /// <summary>
        /// The commands are plain auto-properties, so the owning view model has to assign them
        /// before the view binds. A command replaced later is not passed through SetProperty.
        /// </summary>
        public DelegateCommand<object> SaveEsm { get; set; }

        public DelegateCommand<object> DeleteEsm { get; set; }

        /// <summary>
        /// Takes the configuration wrapped in EventArgs&lt;MappedIoConfig&gt;, while SaveEsm and
        /// DeleteEsm take an untyped parameter.
        /// </summary>
        public DelegateCommand<EventArgs<MappedIoConfig>> DirectSaveEsm { get; set; }

        /// <summary>
        /// EsmMioConfigurator's Loaded and Unloaded handlers run GuiLoaded and GuiUnloaded with the
        /// sender as parameter. They null-check each command, so leaving one unset does nothing.
        /// </summary>
        public DelegateCommand<object> GuiLoaded { get; set; }

        public DelegateCommand<object> GuiUnloaded { get; set; }

        public DelegateCommand<object> AddNewMio { get; set; }

        public DelegateCommand<object> DeleteAllMioMappings { get; set; }

        /// <summary>
        /// Takes the single MappedIo row to remove, while DeleteAllMioMappings takes an untyped
        /// parameter.
        /// </summary>
        public DelegateCommand<MappedIo> DeleteMioMapping { get; set; }
    }
}
