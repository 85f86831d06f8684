/*
 * Holds the editable state of a hardware assignment: one row per actuator, used end switch and
 * mounted inclination sensor, each tied to a module. When the stored assignment has no required
 * modules, rows are built from the seat configuration; otherwise they are built from the stored
 * required modules. Every row's PropertyChanged goes to DataPropertyChanged. A change to a row's
 * Module rebuilds the stored model: the offered module list is recomputed and each row is
 * regrouped under the required module for its ModuleType. Reading HwAssignmentModel runs the same
 * rebuild, and Update brings the rows in line with a changed seat configuration.
 */
using prineNia;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DORRIFEN.SeatConfiguration.MappingConfiguration
{
    public class HardwareAssignmentData : BindingData
    {
        private readonly HardwareAssignment _hwAssignmentModel;
        /// <summary>
        /// Set while UpdateModel runs, so that DataPropertyChanged ignores any Module notification
        /// raised during the rebuild.
        /// </summary>
        private bool _updatingModel;
        private Visibility _copyVisibility;
        private bool _actuatorsEnabled;
        private bool _endSwitchesEnabled;

        public HardwareAssignmentData(SeatConfig seatConfiguration, HardwareAssignment hwAssignmentModel)
        {
            SeatConfiguration = seatConfiguration;
            _hwAssignmentModel = hwAssignmentModel;

            ActuatorBindings = new ObservableCollection<ActuatorBindingData>();
            EndSwitchBindings = new ObservableCollection<EndSwitchBindingData>();
            MountingBindings = new ObservableCollection<MountingViewData>();

            // At first every known module name is offered, and this same list instance is handed
            // to every row created below until UpdateModel assigns a new one.
            Modules = SeatConfig.ModuleNames.Keys.ToList();

            // With no required modules stored, rows are created without a module from the seat
            // configuration's actuators, used end switches and used inclination sensors.
            if (hwAssignmentModel.requiredModules.Count == 0)
            {
                foreach (var actuator in seatConfiguration.actuators)
                {
                    var actuatorBindingData = new ActuatorBindingData(actuator, Modules);
                    actuatorBindingData.PropertyChanged += DataPropertyChanged;
                    ActuatorBindings.Add(actuatorBindingData);
                }

                foreach (var usedEndswitch in seatConfiguration.UsedEndswitches)
                {
                    var endSwitchBindingData = new EndSwitchBindingData(seatConfiguration, usedEndswitch.assignedlogicalEndSwitchId, Modules);
                    endSwitchBindingData.PropertyChanged += DataPropertyChanged;
                    EndSwitchBindings.Add(endSwitchBindingData);
                }

                UpdateMountings(seatConfiguration);
            }
            else
            {
                foreach (var requiredModule in hwAssignmentModel.requiredModules)
                {
                    foreach (var actuatorBinding in requiredModule.actuatorBindings)
                    {
                        // The actuator is matched by logical id; FirstOrDefault yields null when
                        // the seat configuration has no actuator with that id.
                        var actuatorBindingData = new ActuatorBindingData(
                            seatConfiguration.actuators.FirstOrDefault(x => x.logicalActuatorId == actuatorBinding.logicalActuatorId),
                            actuatorBinding,
                            requiredModule.assignedDeviceTypeId,
                            Modules);
                        actuatorBindingData.PropertyChanged += DataPropertyChanged;
                        ActuatorBindings.Add(actuatorBindingData);
                    }
                    foreach (var endSwitchBinding in requiredModule.endSwitchBindings)
                    {
                        var endSwitchBindingData = new EndSwitchBindingData(seatConfiguration, endSwitchBinding, requiredModule.assignedDeviceTypeId, Modules);
                        endSwitchBindingData.PropertyChanged += DataPropertyChanged;
                        EndSwitchBindings.Add(endSwitchBindingData);
                    }
                    // A missing mounting counts as sensor id 0. Ids 0 and 2161246215 get no
                    // mounting row, which is the same exclusion UpdateMountings applies.
                    var inclinationSensorId = requiredModule.mounting?.assignedLogicalInclinationSensorId ?? 0;
                    if (inclinationSensorId != 0 && inclinationSensorId != 2161246215)
                    {
                        // The loaded mounting receives the metadata and text definitions before it
                        // is wrapped, just as a newly created one does in UpdateMountings.
                        requiredModule.mounting.InitializeDataModel(seatConfiguration.MetaDefinitions, seatConfiguration.TextContainer);
                        var mountingViewData = new MountingViewData(requiredModule.mounting, requiredModule.assignedDeviceTypeId, Modules);
                        mountingViewData.PropertyChanged += DataPropertyChanged;
                        MountingBindings.Add(mountingViewData);
                    }
                }
            }
        }

        public SeatConfig SeatConfiguration { get; }

        public HardwareAssignment HwAssignmentModel
        {
            get
            {
                // Rebuilds the required modules from the current rows on every read, so the
                // returned model matches the rows at that moment.
                UpdateModel();
                return _hwAssignmentModel;
            }
        }

        public ObservableCollection<ActuatorBindingData> ActuatorBindings { get; }
        public ObservableCollection<EndSwitchBindingData> EndSwitchBindings { get; }
        public ObservableCollection<MountingViewData> MountingBindings { get; }

        public Visibility CopyVisibility
        {
            get { return _copyVisibility; }
            // Prism's SetProperty raises PropertyChanged only when the value actually changes.
            set { SetProperty(ref _copyVisibility, value); }
        }

        public bool ActuatorsEnabled
        {
            get { return _actuatorsEnabled; }
            set { SetProperty(ref _actuatorsEnabled, value); }
        }

        public bool EndswitchesEnabled
        {
            get { return _endSwitchesEnabled; }
            set { SetProperty(ref _endSwitchesEnabled, value); }
        }


        /// <summary>
        /// Adds rows for actuators and used end switches that have none, removes rows whose id is
        /// gone, then syncs mountings with cleanup. The stored model is not rebuilt here; that
        /// happens on the next Module change or the next read of HwAssignmentModel.
        /// </summary>
        public void Update(SeatConfig seatConfiguration)
        {
            foreach (var actuator in seatConfiguration.actuators)
            {
                if (GetActuatorBindingData(actuator.logicalActuatorId) == null)
                {
                    var actuatorBindingData = new ActuatorBindingData(actuator, Modules);
                    actuatorBindingData.PropertyChanged += DataPropertyChanged;
                    ActuatorBindings.Add(actuatorBindingData);
                }
            }

            // Walks backwards so that RemoveAt does not shift rows that are still to be checked.
            for (int i = ActuatorBindings.Count - 1; i >= 0; i--)
            {
                if (seatConfiguration.actuators.FirstOrDefault(actuator => actuator.logicalActuatorId == ActuatorBindings[i].ActuatorBinding.logicalActuatorId) == null)
                {
                    ActuatorBindings.RemoveAt(i);
                }
            }

            foreach (var usedEndswitch in seatConfiguration.UsedEndswitches)
            {
                if (GetEndSwitchBindingData(usedEndswitch.assignedlogicalEndSwitchId) == null)
                {
                    var endSwitchBindingData = new EndSwitchBindingData(seatConfiguration, usedEndswitch.assignedlogicalEndSwitchId, Modules);
                    endSwitchBindingData.PropertyChanged += DataPropertyChanged;
                    EndSwitchBindings.Add(endSwitchBindingData);
                }
            }

            for (int i = EndSwitchBindings.Count - 1; i >= 0; i--)
            {
                if (seatConfiguration.UsedEndswitches.FirstOrDefault(endSwitch => endSwitch.assignedlogicalEndSwitchId == EndSwitchBindings[i].EndSwitchBinding.logicalEndswitchId) == null)
                {
                    EndSwitchBindings.RemoveAt(i);
                }
            }

            UpdateMountings(seatConfiguration, true);
        }

        /// <summary>
        /// Adds a mounting row with defaults for each used inclination sensor that lacks one,
        /// skipping id 2161246215. When cleanup is set, it also removes rows whose sensor is no
        /// longer used.
        /// </summary>
        private void UpdateMountings(SeatConfig seatConfiguration, bool cleanup = false)
        {
            foreach (var inclinationSensor in seatConfiguration.UsedInclinationsSensors)
            {
                if (inclinationSensor != 2161246215 && GetMountingViewData(inclinationSensor) == null)
                {
                    var mounting = new Mounting
                    {
                        assignedLogicalInclinationSensorId = inclinationSensor
                    };
                    mounting.InitializeDataModel(seatConfiguration.MetaDefinitions, seatConfiguration.TextContainer);
                    mounting.SetDefaults();

                    var mountingViewData = new MountingViewData(mounting, Modules);
                    mountingViewData.PropertyChanged += DataPropertyChanged;
                    MountingBindings.Add(mountingViewData);
                }
            }

            if (cleanup)
            {
                for (int i = MountingBindings.Count - 1; i >= 0; i--)
                {
                    // FirstOrDefault returns 0 when no used sensor matches, so 0 means not found.
                    // For example, with used sensors {5, 7}, a row for 9 gets 0 and is removed,
                    // and a row whose own id is 0 is always removed as well.
                    if (seatConfiguration.UsedInclinationsSensors.FirstOrDefault(inclinationSensor => inclinationSensor == MountingBindings[i].Mounting.assignedLogicalInclinationSensorId) == 0)
                    {
                        MountingBindings.RemoveAt(i);
                    }
                }
            }
        }

        public void UpdateModules()
        {
            var usedModules = new List<string>();
            foreach (var actuatorBinding in ActuatorBindings)
            {
                if (!string.IsNullOrEmpty(actuatorBinding.Module) && !usedModules.Contains(actuatorBinding.Module))
                {
                    usedModules.Add(actuatorBinding.Module);
                }
            }
            foreach (var endSwitchBinding in EndSwitchBindings)
            {
                if (!string.IsNullOrEmpty(endSwitchBinding.Module) && !usedModules.Contains(endSwitchBinding.Module))
                {
                    usedModules.Add(endSwitchBinding.Module);
                }
            }
            foreach (var mounting in MountingBindings)
            {
                if (!string.IsNullOrEmpty(mounting.Module) && !usedModules.Contains(mounting.Module))
                {
                    usedModules.Add(mounting.Module);
                }
            }
        }

        /// <summary>
        /// These helpers find an existing row by id; a null result tells Update and UpdateMountings
        /// to add a row.
        /// </summary>
        private ActuatorBindingData GetActuatorBindingData(uint logicalActuatorId)
        {
            return ActuatorBindings.FirstOrDefault(actuatorBinding => actuatorBinding.ActuatorBinding.logicalActuatorId == logicalActuatorId);
        }

        private EndSwitchBindingData GetEndSwitchBindingData(uint logicalEndSwitchId)
        {
            return EndSwitchBindings.FirstOrDefault(endSwitchBinding => endSwitchBinding.EndSwitchBinding.logicalEndswitchId == logicalEndSwitchId);
        }

        private MountingViewData GetMountingViewData(uint inclinationSensorId)
        {
            return MountingBindings.FirstOrDefault(mountingViewData => mountingViewData.Mounting.assignedLogicalInclinationSensorId == inclinationSensorId);
        }

        /// <summary>
        /// Reacts only to Module changes made outside a rebuild. It passes on the row's new module
        /// name, or an empty string when the sender is not a BindingData.
        /// </summary>
        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("Module".Equals(e.PropertyName) && !_updatingModel)
            {
                string module = string.Empty;
                if (sender is BindingData bindingData)
                {
                    module = bindingData.Module;
                }

                UpdateModel(module);
            }
        }

        /// <summary>
        /// Collects distinct non-empty module names in first-seen order over actuators, then end
        /// switches, then mountings; for example, actuator rows A and empty plus end switch rows A
        /// and B give [A, B].
        /// </summary>
        private List<string> GetUsedModules()
        {
            var usedModules = new List<string>();
            foreach (var actuatorBinding in ActuatorBindings)
            {
                if (!string.IsNullOrEmpty(actuatorBinding.Module) && !usedModules.Contains(actuatorBinding.Module))
                {
                    usedModules.Add(actuatorBinding.Module);
                }
            }
            foreach (var endSwitchBinding in EndSwitchBindings)
            {
                if (!string.IsNullOrEmpty(endSwitchBinding.Module) && !usedModules.Contains(endSwitchBinding.Module))
                {
                    usedModules.Add(endSwitchBinding.Module);
                }
            }
            foreach (var mounting in MountingBindings)
            {
                if (!string.IsNullOrEmpty(mounting.Module) && !usedModules.Contains(mounting.Module))
                {
                    usedModules.Add(mounting.Module);
                }
            }

            return usedModules;
        }

        /// <summary>
        /// The rebuild order matters. The offered list is computed first from the names in use plus
        /// the changed one. The required modules are then cleared and refilled from the rows, and
        /// only after that does each row receive the new list.
        /// </summary>
        private void UpdateModel(string module = "")
        {
            _updatingModel = true;

            Modules = SeatConfiguration.GetAvailableModules(GetUsedModules(), module);

            // Clearing first means the grouping is built only from the current rows. Actuator and
            // end switch rows with no module have ModuleType 0 and are grouped under
            // GetRequiredModule(0).
            _hwAssignmentModel.requiredModules.Clear();
            foreach (var actuatorBinding in ActuatorBindings)
            {
                _hwAssignmentModel.GetRequiredModule(actuatorBinding.ModuleType).actuatorBindings.Add(actuatorBinding.ActuatorBinding);
                actuatorBinding.Modules = Modules;
            }

            foreach (var endSwitchBinding in EndSwitchBindings)
            {
                _hwAssignmentModel.GetRequiredModule(endSwitchBinding.ModuleType).endSwitchBindings.Add(endSwitchBinding.EndSwitchBinding);
                endSwitchBinding.Modules = Modules;
            }

            foreach (var mountingBinding in MountingBindings)
            {
                var deviceTypeId = mountingBinding.ModuleType;
                // This is a plain assignment, so when GetRequiredModule returns the same module
                // for several mounting rows, the last row replaces the earlier ones.
                _hwAssignmentModel.GetRequiredModule(deviceTypeId).mounting = mountingBinding.Mounting;
                mountingBinding.Modules = Modules;
            }

            // Cleared only after every row has received its new list.
            _updatingModel = false;
        }
    }
}
