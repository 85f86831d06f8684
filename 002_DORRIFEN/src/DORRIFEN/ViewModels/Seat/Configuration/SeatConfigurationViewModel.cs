/*
 * Backs the seat configuration editor. It loads the active container's seat configuration into a
 * shared data model and mirrors its actuators, basic and combined functions, restrictions,
 * fallback restrictions and hardware assignments into observable tables. UI commands then edit
 * both the tables and the underlying SeatConfig in step. Replacing DisplayedSeatConfiguration
 * makes SeatConfigurationChanged rebuild every table, and each new restriction table rebuilds the
 * derived angle, movement and speed threshold tables. Saving prunes incomplete entries, rebuilds
 * hardware assignments from the mapping table, sends through the SendSeatConfig delegate and keeps
 * a clone as the system baseline. A one-second timer compares the displayed configuration with
 * that baseline to refresh the title suffixes and the save button, and leaving the view offers to
 * save or discard unsent edits.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using jalvetia.x1menutree.v00;
using prineNia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using DORRIFEN.DataTypes.Enums;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Models.SeatMainWindow;
using DORRIFEN.SeatConfiguration;
using DORRIFEN.SeatConfiguration.BasicFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.Restrictions;
using DORRIFEN.ViewModels.Features;
using DORRIFEN.ViewModels.Main;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using BasicFunctionsData = Jalvetia.Econ.Core.DataModel.SeatConfiguration.BasicFunctionsData;
using MenuItem = System.Windows.Controls.MenuItem;
using DORRIFEN.SeatConfiguration.MappingConfiguration;
using DORRIFEN.Logic.VarType;

namespace DORRIFEN.ViewModels.Seat.Configuration
{
    /// <summary>
    /// Holds one editing session tied to a single container item, with the commands that the seat
    /// views bind to and the baselines used to detect unsent edits.
    /// </summary>
    public class SeatConfigurationViewModel : DisposableBaseViewModel
    {
        /// <summary>
        /// Container item found by the active container name at construction. It supplies the
        /// displayed configuration, and it is the only container whose SeatConfiguration changes
        /// and save requests this instance reacts to.
        /// </summary>
        private global::Core.Logic.XPAHandler.Data.XpaContainerItem _dataContainer;
        /// <summary>
        /// Set by DisconnectedEvent and read by DoSave. No method in this class clears it, so after
        /// a disconnect this instance never shows the save prompt again.
        /// </summary>
        private bool _disconnected;
        /// <summary>
        /// Created when the seat main window loads and disposed on unload or Dispose; it drives the
        /// periodic title and save-state refresh.
        /// </summary>
        private Timer _titleTimer;
        private readonly IEventAggregator _currentEventAggregator;
        private readonly INotificationDialogService _notificationDialogService;

        private readonly MainWindowViewModel _mainViewModel;

        /// <summary>
        /// Protobuf-serialized size of the displayed configuration at the previous title refresh.
        /// SetSeatConfigName compares the new size with it to decide whether to run the var type
        /// size check.
        /// </summary>
        private long _previousConfigurationSize;

        private readonly IVarTypeService _varTypeService;

        /// <summary>
        /// Becomes true after the first successful send, and nothing in this class resets it. The
        /// title shows the saved suffix only while it is true and the displayed configuration still
        /// equals the system copy.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Copied from the main view model at construction. IsSaveSeatConfigurationEnabled reads
        /// false whenever this is false.
        /// </summary>
        private readonly bool _isOnlineSystem;


        /// <summary>
        /// Sends a configuration. The arguments are the configuration, the negated IsOfflineSystem
        /// flag, the force-new-format flag and the target tab name, and the task result reports
        /// success. It is assigned only when a main view model is given, SaveConfiguration skips
        /// sending while it is null, and Dispose clears it.
        /// </summary>
        public Func<SeatConfig, bool, bool, string, Task<bool>> SendSeatConfig;

        /// <summary>
        /// Event subscriptions come first, then the command set, then the data model.
        /// ConfigureDataModel hands SeatCommands to the sub view models it creates, so the commands
        /// must exist before it runs.
        /// </summary>
        public SeatConfigurationViewModel(MainWindowViewModel mainViewModel, FeaturesViewModel featuresModel, IEventAggregator currentEventAggregator, INotificationDialogService notificationDialogService, IVarTypeService varTypeService)
        {
            FeaturesModel = featuresModel;
            _currentEventAggregator = currentEventAggregator;
            if (_currentEventAggregator != null)
            {
                // A disconnect only latches _disconnected. The event arguments are not inspected.
                _currentEventAggregator.GetEvent<DisconnectedEvent>().Subscribe(DisconnectedChanged);
                // Other components can publish this event to ask for revalidation. The arguments
                // are discarded by the overload below.
                _currentEventAggregator.GetEvent<CheckSeatValidityEvent>().Subscribe(CheckNsetSeatConfigValidity);
            }
            _mainViewModel = mainViewModel;
            _isOnlineSystem = mainViewModel._isOnlineSystem;
            _notificationDialogService = notificationDialogService;
            _varTypeService = varTypeService;
            // Each command routes to one handler here. The fallback add-condition command reuses
            // RestrictionsTable_OnAddCondition, which serves both tables because it takes the
            // fallback flag from the RestrictionData it receives. The fallback remove commands
            // have their own handlers because they search the fallback model list.
            SeatCommands = new SeatConfigurationCommandsModel
            {
                SeatUnloadedCommand = new DelegateCommand<object>(SeatUnloaded),
                SaveButtonClickCommand = new DelegateCommand<object>(SaveButton_Click),
                SaveButtonNewClickCommand = new DelegateCommand<object>(SaveButtonNew_Click),
                DeleteButtonClickCommand = new DelegateCommand<object>(DeleteButton_Click),
                OnSelectedActuatorOneCommand = new DelegateCommand<ActuatorData>(OnSelectedActuatorOne),
                AddNewActuatorCommand = new DelegateCommand<object>(AddNewActuator),
                RemoveActuatorCommand = new DelegateCommand<ActuatorData>(RemoveActuator),
                ActuatorsConfigurationViewOnUnloadedCommand = new DelegateCommand<object>(ActuatorsConfigurationView_OnUnloaded),
                BasicFunctionsLoadedCommand = new DelegateCommand<object>(BasicFunctionsLoaded),
                SelectionChangedCommand = new DelegateCommand<object>(OnTabSelected),
                
                CombinedFunctionViewOnRemoveReferenceFunctionCommand = new DelegateCommand<FunctionReferenceData>(CombinedFunctionView_OnRemoveReferenceFunction),
                CombinedFunctionViewOnAddReferenceFunctionCommand = new DelegateCommand<object[]>(CombinedFunctionView_OnAddReferenceFunction),
                CombinedFunctionViewOnRemoveCombinedFunctionCommand = new DelegateCommand<CombinedFunctionsData>(CombinedFunctionView_OnRemoveCombinedFunction),
                CombinedFunctionViewOnAddCombinedFunctionCommand = new DelegateCommand<object>(CombinedFunctionView_OnAddCombinedFunction),
                CombinedFunctionsOnUnloadedCommand = new DelegateCommand<object>(CombinedFunctions_OnUnloaded),

                RestrictionsTableOnRemoveRestrictionCommand = new DelegateCommand<RestrictionData>(RestrictionsTable_OnRemoveRestriction),
                RestrictionsTableOnAddRestrictionCommand = new DelegateCommand<object>(RestrictionsTable_OnAddRestriction),
                RestrictionsTableOnRemoveConditionCommand = new DelegateCommand<ConditionsData>(RestrictionsTable_OnRemoveCondition),
                RestrictionsTableOnAddConditionCommand = new DelegateCommand<RestrictionData>(RestrictionsTable_OnAddCondition),
                RestrictionsLoadedCommand = new DelegateCommand<object>(Restrictions_Loaded),
                RestrictionsOnUnloadedCommand = new DelegateCommand<object>(Restrictions_OnUnloaded),

                FallbackRestrictionsTableOnRemoveRestrictionCommand = new DelegateCommand<RestrictionData>(FallbackRestrictionsTable_OnRemoveRestriction),
                FallbackRestrictionsTableOnAddRestrictionCommand = new DelegateCommand<object>(FallbackRestrictionsTable_OnAddRestriction),
                FallbackRestrictionsTableOnRemoveConditionCommand = new DelegateCommand<ConditionsData>(FallbackRestrictionsTable_OnRemoveCondition),
                FallbackRestrictionsTableOnAddConditionCommand = new DelegateCommand<RestrictionData>(RestrictionsTable_OnAddCondition),
                FallbackRestrictionsLoadedCommand = new DelegateCommand<object>(FallbackRestrictions_Loaded),
                FallbackRestrictionsOnUnloadedCommand = new DelegateCommand<object>(FallbackRestrictions_OnUnloaded),

                MappingLoadedCommand = new DelegateCommand<object>(Mapping_Loaded),
                MappingUnloadedCommand = new DelegateCommand<object>(Mapping_Unloaded),
                AddNewMappingCommand = new DelegateCommand<HardwareAssignmentData>(AddNewMapping),
                RemoveMappingCommand = new DelegateCommand<HardwareAssignmentData>(RemoveMapping),

                SeatMainWindowLoadedCommand = new DelegateCommand<object>(SeatMainWindowLoaded),
                SeatMainWindowUnloadedCommand = new DelegateCommand<object>(SeatMainWindowUnloaded)

            };

            // Must follow the SeatCommands assignment: the actuator and restriction view models
            // created inside take that same instance as their Commands.
            ConfigureDataModel(mainViewModel);
        }

        /// <summary>
        /// Reads through the data model on every access, so it always follows the current
        /// DisplayedSeatConfiguration after a replacement.
        /// </summary>
        private SeatConfig SeatConfiguration => SeatConfigurationDataModel.DisplayedSeatConfiguration;
        public FeaturesViewModel FeaturesModel { get; }
        public SeatConfigurationCommandsModel SeatCommands { get; }
        /// <summary>
        /// Assigned once, in ConfigureDataModel. Almost every handler dereferences it without a
        /// null check.
        /// </summary>
        public SeatConfigurationDataModel SeatConfigurationDataModel { get; private set; }

        private bool _isSaveSeatConfigurationEnabled;
        public bool IsSaveSeatConfigurationEnabled
        {
            // Reads false on offline systems whatever was stored. For example, a stored true on an
            // offline system still reads false. The setter raises change notification through
            // SetProperty only when the stored flag actually changes.
            get => _isSaveSeatConfigurationEnabled && _isOnlineSystem;
            set => SetProperty(ref _isSaveSeatConfigurationEnabled, value);
        }

        /// <summary>
        /// Only records that a disconnect happened; see DoSave for its effect.
        /// </summary>
        private void DisconnectedChanged(DisconnectedEventArgs disconnectedEventArgs)
        {
            _disconnected = true;
        }

        /// <summary>
        /// Creates the data model with its four sub view models. Only when a main view model is
        /// given does it wire change handlers, load the active container's data and connect the
        /// send and save-request paths. Otherwise the data model stays empty and _dataContainer
        /// stays null.
        /// </summary>
        private void ConfigureDataModel(MainWindowViewModel mainViewModel)
        {
            SeatConfigurationDataModel = new SeatConfigurationDataModel(_currentEventAggregator)
            {
                MappingViewModel = new SeatMappingViewModel(FeaturesModel),
                ActuatorsViewModel = new SeatActuatorViewModel(FeaturesModel)
                {
                    Commands = SeatCommands
                },
                RestrictionsViewModel = new SeatRestrictionsViewModel(FeaturesModel)
                {
                    Commands = SeatCommands
                },
                FallbackRestrictionsViewModel = new SeatFallbackRestrictionsViewModel(FeaturesModel)
                {
                    Commands = SeatCommands
                }
            };

            if (mainViewModel != null)
            {
                // Read-only mode comes from the main view model. While it is set,
                // DetermineSeatConfigurationSaveState and DoSave do nothing.
                FeaturesModel.ReadModeOnly = mainViewModel.IsReadAccessOnly();
                // Handlers are attached before the container values are copied in. That way the
                // later assignments of SystemDevices and DisplayedSeatConfiguration reach
                // OnDataModelPropertyChanged and build the preset menus and all tables, as far as
                // the data model raises change notification for them.
                SeatConfigurationDataModel.PropertyChanged += OnDataModelPropertyChanged;
                // The two restriction view models announce their new restriction collections.
                SeatConfigurationDataModel.RestrictionsViewModel.PropertyChanged += OnDataModelPropertyChanged;
                SeatConfigurationDataModel.FallbackRestrictionsViewModel.PropertyChanged += OnDataModelPropertyChanged;
                // getInstance may return null, and the search may find no container. In either
                // case nothing is loaded and the displayed configuration stays unset.
                _dataContainer = XpaDataContainer.getInstance()?.Search(XpaDataContainerBase.ActiveContainerName);
                if (_dataContainer != null)
                {
                    SeatConfigurationDataModel.TextContainer = _dataContainer.TextContainer;
                    SeatConfigurationDataModel.MetaStore = _dataContainer.MetaStore;
                    // SeatConfigurationOriginal is the fallback baseline for change detection and
                    // for discarding edits when no system copy exists.
                    SeatConfigurationDataModel.SeatConfigurationOriginal = _dataContainer.SeatConfigurationOriginal;
                    // The presets and their update number are set before SystemDevices, so
                    // BuildPresetsSubmenu, which the devices assignment triggers, already sees
                    // them.
                    SeatConfigurationDataModel.SystemSeatPresets = _dataContainer.SeatPresets;
                    SeatConfigurationDataModel.SystemSeatPresetsUpdateNo = _dataContainer.SeatPresetUpdateNr;
                    SeatConfigurationDataModel.SystemDevices = _dataContainer.DeviceList;
                    // The container name is stored as TargetTab. DataContainerOnPropertyChanged
                    // ignores container changes once the active container name no longer matches
                    // it, and the send calls pass it on.
                    SeatConfigurationDataModel.TargetTab = XpaDataContainerBase.ActiveContainerName;
                    SeatConfigurationDataModel.IsOfflineSystem = !mainViewModel._isOnlineSystem;
                    // The displayed configuration is the container's own instance, so edits go
                    // straight into it. CurrentSystemSeatConfiguration is a Clone of it, or null
                    // when the container has none, and serves as the unsaved-change baseline.
                    SeatConfigurationDataModel.DisplayedSeatConfiguration = _dataContainer.SeatConfiguration;
                    SeatConfigurationDataModel.CurrentSystemSeatConfiguration = _dataContainer.SeatConfiguration?.Clone();
                }
                // Sending is delegated to the main view model. SaveSeatRequested lets the main
                // view model ask this instance to save, and SaveCurrentXPASeat acts only for this
                // instance's own container.
                SendSeatConfig = mainViewModel.SendSeatConfigToTarget;
                mainViewModel.SaveSeatRequested += SaveCurrentXPASeat;
            }
            if (_dataContainer != null)
            {
                // When the container's SeatConfiguration is replaced, for example by a preset menu
                // click, DataContainerOnPropertyChanged carries the new value into the displayed
                // configuration.
                _dataContainer.PropertyChanged += DataContainerOnPropertyChanged;
            }

            // Features are evaluated after ReadModeOnly has been set above.
            FeaturesModel.EvaluateFeatures();
        }

        private void DataContainerOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Each guard returns early. A change is accepted only from this instance's own
            // container, only for SeatConfiguration, and only while that container is still the
            // active one. Any other change leaves the displayed configuration untouched.
            if (!(sender is global::Core.Logic.XPAHandler.Data.XpaContainerItem dataContainer)) return;
            if (SeatConfigurationDataModel == null) return;
            if (args.PropertyName != nameof(global::Core.Logic.XPAHandler.Data.XpaContainerItem.SeatConfiguration)) return;
            if (dataContainer != _dataContainer) return;
            if (SeatConfigurationDataModel.TargetTab != XpaDataContainerBase.ActiveContainerName) return;

            // Assigning the new value rebuilds every table through OnDataModelPropertyChanged.
            SeatConfigurationDataModel.DisplayedSeatConfiguration = dataContainer.SeatConfiguration;
        }

        /// <summary>
        /// Rebuilds the angle, actuator movement and speed threshold tables from the normal
        /// restriction table; the arguments are ignored. It runs when a new restriction table is
        /// assigned, whenever that table's items change, and on every tab selection. Existing
        /// collections are cleared and refilled rather than replaced, so the views bound to them
        /// keep their collection.
        /// </summary>
        private void UpdateAngleRestrictions(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (SeatConfigurationDataModel.AngleRestrictionTableSource == null)
            {
                SeatConfigurationDataModel.AngleRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            }
            else
            {
                SeatConfigurationDataModel.AngleRestrictionTableSource.Clear();
            }

            if (SeatConfigurationDataModel.ActuatorMovementAngleRestrictionTableSource == null)
            {
                SeatConfigurationDataModel.ActuatorMovementAngleRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            }
            else
            {
                SeatConfigurationDataModel.ActuatorMovementAngleRestrictionTableSource.Clear();
            }

            if (SeatConfigurationDataModel.SpeedRestrictionTableSource == null)
            {
                SeatConfigurationDataModel.SpeedRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            }
            else
            {
                SeatConfigurationDataModel.SpeedRestrictionTableSource.Clear();
            }


            // Movement and speed rows are gathered in plain lists so they can be sorted before
            // they are appended. Angle rows go into their table directly, in encounter order.
            List<InclinationConditionRestrictionData> ActuatorMovementAngleRestrictionTable = new List<InclinationConditionRestrictionData>();
            List<InclinationConditionRestrictionData> SpeedRestrictionTable = new List<InclinationConditionRestrictionData>();

            foreach (var restrictionData in SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource)
            {
                // A condition yields rows only if its inclination, actuator angle or actuator
                // condition has ShowInInclinationThresholds set. Each such condition always adds
                // one angle row, plus a movement row and a speed row depending on which
                // restriction kinds the restriction holds.
                if (restrictionData.Conditions.Any(conditionData => conditionData.InclinationCondition != null || conditionData.ActuatorAngleCondition != null || conditionData.ActuatorCondition != null))
                {
                    foreach (var conditionData in restrictionData.Conditions.Where(data => (data.InclinationCondition != null && data.InclinationCondition.ShowInInclinationThresholds) || (data.ActuatorAngleCondition != null && data.ActuatorAngleCondition.ShowInInclinationThresholds) || (data.ActuatorCondition != null && data.ActuatorCondition.ShowInInclinationThresholds)))
                    {
                        // Every row wraps the restriction together with a new ConditionsData built
                        // from the condition's model and end switches. The third argument is false
                        // here, while the fallback rebuild passes true.
                        SeatConfigurationDataModel.AngleRestrictionTableSource.Add(new InclinationConditionRestrictionData(restrictionData.RestrictionModel, SeatConfigurationDataModel.DisplayedSeatConfiguration, restrictionData.IsFallback) { Condition = new ConditionsData(conditionData.ConditionModel, conditionData.Endswitches, false, SeatConfiguration.SelectedActuatorsGuids) });

                        // A restriction holding both an actuator or function restriction and a
                        // drive restriction contributes a row to both lists.
                        if (restrictionData.ActuatorRestriction != null || restrictionData.FunctionRestriction != null)
                        {
                            ActuatorMovementAngleRestrictionTable.Add(new InclinationConditionRestrictionData(restrictionData.RestrictionModel, SeatConfigurationDataModel.DisplayedSeatConfiguration, restrictionData.IsFallback) { Condition = new ConditionsData(conditionData.ConditionModel, conditionData.Endswitches, false, SeatConfiguration.SelectedActuatorsGuids) });
                        }

                        if (restrictionData.DriveRestriction != null)
                        {
                            SpeedRestrictionTable.Add(new InclinationConditionRestrictionData(restrictionData.RestrictionModel, SeatConfigurationDataModel.DisplayedSeatConfiguration, restrictionData.IsFallback) { Condition = new ConditionsData(conditionData.ConditionModel, conditionData.Endswitches, false, SeatConfiguration.SelectedActuatorsGuids) });
                        }
                    }
                }
            }

            // Movement rows are ordered by the comparison in DealerViewTools.
            ActuatorMovementAngleRestrictionTable.Sort(DealerViewTools.OrderActuatorMovementTable);
            // Speed rows are ordered by RestrictionId plus a priority. For example, restriction 40
            // with an inclination condition gets key 41, and with an actuator angle condition on
            // actuator id 1, 2, 10 or 8 it gets 42, 43, 44 or 45. Any other id gets 46. OrderBy is
            // stable, so rows with equal keys keep their list order.
            var orderedSpeedRestrictions = SpeedRestrictionTable.OrderBy(restrictionData =>
            {
                var conditionData = restrictionData?.Condition;
                var priority = 0;
                if (conditionData?.InclinationCondition != null)
                {
                    priority = 1;
                }
                else if (conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue != 1 && conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue != 2 && conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue != 10 && conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue != 8)
                {
                    priority = 6;
                }
                else if (conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue == 1)
                {
                    priority = 2;
                }
                else if (conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue == 2)
                {
                    priority = 3;
                }
                else if (conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue == 10)
                {
                    priority = 4;
                }
                else if (conditionData?.ActuatorAngleCondition?.ActuatorId?.ActualValue == 8)
                {
                    priority = 5;
                }

                // A null row gets key 0 and sorts first.
                if (restrictionData == null)
                {
                    return 0;
                }   
                // RestrictionId is a uint and priority an int, so the sum is computed as a long.
                return restrictionData.RestrictionModel.RestrictionId + priority; //5 actuators so to place the drive restriction correctly in order, we cannot add 1..5, we need to add 2..6
            });

            // The sorted rows are appended in a single step after sorting, so the bound tables
            // never show an unsorted order.
            SeatConfigurationDataModel.ActuatorMovementAngleRestrictionTableSource.AddRange(ActuatorMovementAngleRestrictionTable);
            SeatConfigurationDataModel.SpeedRestrictionTableSource.AddRange(orderedSpeedRestrictions);
        }

        /// <summary>
        /// Mirrors UpdateAngleRestrictions for fallback restrictions, with three differences: only
        /// inclination conditions count, true is passed as the fallback argument, and a single
        /// unsorted table is built.
        /// </summary>
        private void UpdateAngleFallbackRestrictions(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (SeatConfigurationDataModel.AngleFallbackRestrictionTableSource == null)
            {
                SeatConfigurationDataModel.AngleFallbackRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            }
            else
            {
                SeatConfigurationDataModel.AngleFallbackRestrictionTableSource.Clear();
            }

            // Only restrictions with at least one inclination condition are visited. Within them,
            // only conditions flagged ShowInInclinationThresholds produce rows.
            foreach (var restrictionData in SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.Where(
                restrictionData => restrictionData.Conditions.Any(conditionData =>
                    conditionData.InclinationCondition != null)))
            {
                foreach (var conditionData in restrictionData.Conditions.Where(data => data.InclinationCondition != null && data.InclinationCondition.ShowInInclinationThresholds))
                {
                    SeatConfigurationDataModel.AngleFallbackRestrictionTableSource.Add(new InclinationConditionRestrictionData(restrictionData.RestrictionModel, SeatConfigurationDataModel.DisplayedSeatConfiguration, restrictionData.IsFallback) { Condition = new ConditionsData(conditionData.ConditionModel, conditionData.Endswitches, true, SeatConfiguration.SelectedActuatorsGuids) });
                }
            }
        }

        /// <summary>
        /// Rebuilds derived state when the data model, or one of its two restriction view models,
        /// replaces one of its members.
        /// </summary>
        protected void OnDataModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A restriction view model raises RestrictionTableSource when its collection is
            // replaced. The new collection gets the rebuild handler, so later additions and
            // removals refresh the angle tables, and one rebuild runs at once for the initial
            // content. The checks compare the sender, so each view model only drives its own
            // tables.
            if (args.PropertyName == "RestrictionTableSource" && sender == SeatConfigurationDataModel.RestrictionsViewModel)
            {
                SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource.CollectionChanged += UpdateAngleRestrictions;

                UpdateAngleRestrictions(null, null);
            }
            else if (args.PropertyName == "RestrictionTableSource" && sender == SeatConfigurationDataModel.FallbackRestrictionsViewModel)
            {
                SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.CollectionChanged += UpdateAngleFallbackRestrictions;

                UpdateAngleFallbackRestrictions(null, null);
            }
            else if (args.PropertyName == nameof(SeatConfigurationDataModel.SystemDevices))
            {
                if (SeatConfigurationDataModel.SystemDevices != null)
                {
                    BuildPresetsSubmenu();
                }
            }
            else if (args.PropertyName == nameof(SeatConfigurationDataModel.DisplayedSeatConfiguration))
            {
                // A new displayed configuration rebuilds every table from it.
                SeatConfigurationChanged();

            }
        }

        /// <summary>
        /// Creates a default actuator and, if the actuator count is still below the limit, adds it
        /// to the model and to the table. The meta store and text container are attached before
        /// SetDefaults runs.
        /// </summary>
        private void AddNewActuator(object actuator)
        {
            Actuator seatActuator = new Actuator();
            seatActuator.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
            seatActuator.SetDefaults();
            // The limit starts at 255 and grows by the output count of every required module of
            // every hardware assignment. For example, two modules whose device types map to 4 and
            // 8 outputs give 267. A device type missing from ActuatorsOutputNumber leaves
            // numberOfOutputs at 0 and adds nothing.
            int maxActuatorsCount = 255;
            foreach (var assignment in SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments)
            {
                foreach (var module in assignment.requiredModules)
                {
                    int numberOfOutputs;
                    Jalvetia.Econ.Core.DataModel.SeatConfiguration.Dependencies.ActuatorsOutputNumber.TryGetValue(module.assignedDeviceTypeId, out numberOfOutputs);
                    maxActuatorsCount += numberOfOutputs;
                }
            }

            if (SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.Count < maxActuatorsCount)
            {
                // Model and table are kept in step. UpdateBasicFunctions runs after the actuator
                // is in the model, so the new actuator is included.
                SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.Add(seatActuator);
                if (SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource == null)
                {
                    SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource = new ObservableCollection<ActuatorData>();
                }
                SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Add(new ActuatorData(seatActuator, SeatConfigurationDataModel.DisplayedSeatConfiguration));
                SeatConfigurationDataModel.DisplayedSeatConfiguration.UpdateBasicFunctions();
            }
            else
            {
                // At the limit nothing is added and the user is told there are no free outputs.
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Seat_No_More_Free_Outputs + Environment.NewLine + AppResources.Seat_No_More_Free_Outputs_Description);
            }
            // Validity is rechecked in both branches. Once the new row is in the table, the
            // configuration counts as invalid until that actuator has a specified, non-zero
            // logical id.
            CheckNsetSeatConfigValidity();
        }

        /// <summary>
        /// Removes the row and its model actuator, then recomputes basic functions. A null argument
        /// only triggers the revalidation.
        /// </summary>
        private void RemoveActuator(ActuatorData actuatorData)
        {
            if (actuatorData != null)
            {
                SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Remove(actuatorData);
                SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.Remove(actuatorData.ActuatorModel);
                SeatConfigurationDataModel.DisplayedSeatConfiguration.UpdateBasicFunctions();
            }
            CheckNsetSeatConfigValidity();
        }

        private void BasicFunctionsLoaded(object sender)
        {
            // Reacts only to Loaded events whose original source is a BasicFunctionsViewNG, or to
            // a null argument, so Loaded events bubbling up from other views are ignored.
            if (((sender as System.Windows.RoutedEventArgs)?.OriginalSource is BasicFunctionsViewNG) || sender == null)
            {
                // A fresh collection is built and assigned, so a null displayed configuration
                // yields an empty table.
                ObservableCollection<BasicFunctionsData> tableSource = new ObservableCollection<BasicFunctionsData>();
                if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null)
                {
                    foreach (BasicSeatFunction function in SeatConfigurationDataModel.DisplayedSeatConfiguration.basicSeatFunctions)
                    {
                        BasicFunctionsData data = new BasicFunctionsData()
                        {
                            BasicFunctionModel = function,
                        };
                        tableSource.Add(data);
                    }
                }
                SeatConfigurationDataModel.BasicFunctionsTableSource = tableSource;
            }
        }

        /// <summary>
        /// Choosing an actuator can change the derived basic functions, so they are recomputed and
        /// validity is rechecked.
        /// </summary>
        private void OnSelectedActuatorOne(ActuatorData actuatorData)
        {
            SeatConfigurationDataModel.DisplayedSeatConfiguration.UpdateBasicFunctions();
            CheckNsetSeatConfigValidity();
        }

        /// <summary>
        /// Adapter for CheckSeatValidityEvent; the event arguments are not used.
        /// </summary>
        private void CheckNsetSeatConfigValidity(CheckSeatValidityEventArgs obj)
        {
            CheckNsetSeatConfigValidity();
        }

        /// <summary>
        /// Valid only when there is at least one actuator, every actuator has a specified non-zero
        /// logical id, and no combined function has function id 0. For example, actuators 3 and 5
        /// with combined functions 7 and 9 give true, while an empty actuator table or one combined
        /// function with id 0 gives false. Both tables must be non-null; SeatConfigurationChanged
        /// assigns both.
        /// </summary>
        private void CheckNsetSeatConfigValidity()
        {
            bool noFunctionTypeUsed = SeatConfigurationDataModel.CombinedFunctionsTableSource.Any(data => data.FunctionModel.common.functionId == 0);
            SeatConfigurationDataModel.IsValidConfig = (SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Count > 0 && SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.All(actuatorData => actuatorData.ActuatorModel.logicalActuatorId != 0)
                                                        && SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.All(actuatorData => actuatorData.ActuatorModel.logicalActuatorIdSpecified)) && !noFunctionTypeUsed;
        }

        /// <summary>
        /// Adds a default combined function to the model, and a row carrying the configuration's
        /// PresetIdReference to the table. Validity is not rechecked here, even though a new
        /// function may still have id 0.
        /// </summary>
        private void CombinedFunctionView_OnAddCombinedFunction(object sender)
        {
            CombinedSeatFunction combinedFunction = new CombinedSeatFunction();
            combinedFunction.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
            combinedFunction.SetDefaults();
            SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.Add(combinedFunction);
            if (SeatConfigurationDataModel.CombinedFunctionsTableSource == null)
            {
                SeatConfigurationDataModel.CombinedFunctionsTableSource = new System.Collections.ObjectModel.ObservableCollection<CombinedFunctionsData>();
            }
            SeatConfigurationDataModel.CombinedFunctionsTableSource.Add(new CombinedFunctionsData(combinedFunction, SeatConfigurationDataModel.DisplayedSeatConfiguration, _currentEventAggregator) { PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference });
        }

        private void CombinedFunctionView_OnRemoveCombinedFunction(CombinedFunctionsData combinedFunctionsData)
        {
            // Acts only while the model still holds the function, so a null or stale row changes
            // nothing.
            if (combinedFunctionsData != null && SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.Contains(combinedFunctionsData.FunctionModel))
            {
                SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.Remove(combinedFunctionsData.FunctionModel);
                SeatConfigurationDataModel.CombinedFunctionsTableSource.Remove(combinedFunctionsData);
            }
        }

        /// <summary>
        /// data[1] is expected to be the combined function row; data[0] is not read. The dialog is
        /// owned by the main window and receives the basic function names as its DataContext.
        /// </summary>
        private void CombinedFunctionView_OnAddReferenceFunction(object[] data)
        {
            FunctionReferenceTypeDialog dialog = new FunctionReferenceTypeDialog()
            {
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow)
            };

            List<string> referenceFunctions = new List<string>();
            foreach (BasicSeatFunction basicFunction in SeatConfigurationDataModel.DisplayedSeatConfiguration.basicSeatFunctions)
            {
                string functionName;
                // A function id missing from AvailableSeatFunctionIds adds null instead of being
                // skipped. This keeps the list positions aligned with basicSeatFunctions, which
                // matters because dialog.Selected indexes straight back into that list.
                SeatConfigurationDataModel.DisplayedSeatConfiguration.AvailableSeatFunctionIds.TryGetValue(basicFunction.common.functionId, out functionName);
                referenceFunctions.Add(functionName);
            }

            dialog.DataContext = referenceFunctions;
            var combinedData = data[1] as CombinedFunctionsData;
            // Nothing is added if the dialog is not confirmed, the argument is not a combined
            // function row, or the combined function is no longer in the model.
            if (dialog.ShowDialog() == true && combinedData != null && SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.Contains(combinedData.FunctionModel))
            {
                // The reference stores the chosen basic function's id with its specified flag set.
                // It is added to the combined function model first and then wrapped as a row in
                // that function's References.
                BasicSeatFunctionReference functionReference = new BasicSeatFunctionReference() { referencedFunctionIdSpecified = true, referencedFunctionId = SeatConfigurationDataModel.DisplayedSeatConfiguration.basicSeatFunctions[dialog.Selected].common.functionId };
                functionReference.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                functionReference.SetDefaults();
                combinedData.FunctionModel.basicSeatFunctionReferences.Add(functionReference);
                combinedData.References.Add(new FunctionReferenceData(functionReference, SeatConfigurationDataModel.DisplayedSeatConfiguration));
            }
        }

        /// <summary>
        /// Removes the reference model from the first combined function that holds it, then the row
        /// from the first combined row whose References holds it. Each loop stops at its first
        /// match, and model and row are searched independently.
        /// </summary>
        private void CombinedFunctionView_OnRemoveReferenceFunction(FunctionReferenceData functionReferenceData)
        {
            foreach (CombinedSeatFunction combinedFunctionModel in SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions)
            {
                if (combinedFunctionModel.basicSeatFunctionReferences.Contains(functionReferenceData.FunctionModel))
                {
                    combinedFunctionModel.basicSeatFunctionReferences.Remove(functionReferenceData.FunctionModel);
                    break;
                }
            }

            foreach (CombinedFunctionsData combinedData in SeatConfigurationDataModel.CombinedFunctionsTableSource)
            {
                if (combinedData.References.Contains(functionReferenceData))
                {
                    combinedData.References.Remove(functionReferenceData);
                    break;
                }
            }
        }

        /// <summary>
        /// Creates a normal restriction with a random id from 0 to 16,777,214, since Random.Next
        /// excludes its upper bound, and adds it to the model and the table. Creating a missing
        /// table raises RestrictionTableSource, which wires the angle table rebuild before the row
        /// is added.
        /// </summary>
        private void RestrictionsTable_OnAddRestriction(object item)
        {
            Random rnd = new Random();
            Restriction restriction = new Restriction()
            {
                RestrictionId = (uint)rnd.Next(0, 16777215)
            };
            // The restriction receives the meta store and text container before it joins the
            // model.
            restriction.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer, false);
            SeatConfigurationDataModel.DisplayedSeatConfiguration.restrictions.Add(restriction);
            if (SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource == null)
            {
                SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource = new ObservableCollection<RestrictionData>();
            }
            SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource.Add(new RestrictionData(restriction, SeatConfigurationDataModel.DisplayedSeatConfiguration, false) { PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference });
        }

        /// <summary>
        /// Same as RestrictionsTable_OnAddRestriction, but the restriction goes into
        /// fallbackRestrictions and the row is marked as fallback.
        /// </summary>
        private void FallbackRestrictionsTable_OnAddRestriction(object item)
        {
            Random rnd = new Random();
            Restriction restriction = new Restriction()
            {
                RestrictionId = (uint)rnd.Next(0, 16777215)
            };
            restriction.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer, false);
            SeatConfigurationDataModel.DisplayedSeatConfiguration.fallbackRestrictions.Add(restriction);
            if (SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource == null)
            {
                SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource = new ObservableCollection<RestrictionData>();
            }
            SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.Add(new RestrictionData(restriction, SeatConfigurationDataModel.DisplayedSeatConfiguration, true) { PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference });
        }

        private void RestrictionsTable_OnRemoveRestriction(RestrictionData e)
        {
            // The row and the model are checked and removed separately, so each side is removed
            // even when the other no longer holds the entry.
            if (e != null && SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource.Contains(e))
            {
                SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource.Remove(e);
            }
            if (e != null && e.RestrictionModel != null && SeatConfigurationDataModel.DisplayedSeatConfiguration.restrictions.Contains(e.RestrictionModel))
            {
                SeatConfigurationDataModel.DisplayedSeatConfiguration.restrictions.Remove(e.RestrictionModel);
            }
        }

        private void FallbackRestrictionsTable_OnRemoveRestriction(RestrictionData e)
        {
            // Same two independent removals as for normal restrictions, applied to the fallback
            // table and fallbackRestrictions.
            if (e != null && SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.Contains(e))
            {
                SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.Remove(e);
            }
            if (e?.RestrictionModel != null && SeatConfigurationDataModel.DisplayedSeatConfiguration.fallbackRestrictions.Contains(e.RestrictionModel))
            {
                SeatConfigurationDataModel.DisplayedSeatConfiguration.fallbackRestrictions.Remove(e.RestrictionModel);
            }

        }

        /// <summary>
        /// Adds an empty condition to the restriction's model and a row to its condition list, for
        /// normal and fallback tables alike; the row takes the fallback flag from the restriction.
        /// </summary>
        private void RestrictionsTable_OnAddCondition(RestrictionData restrictionData)
        {
            if (restrictionData != null)
            {
                Condition condition = new Condition();
                condition.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                restrictionData.RestrictionModel.conditions.Add(condition);
                // The name counts the existing rows before the add, so with two conditions already
                // present the new one is numbered 3.
                condition.Name = string.Format("{0} {1}", AppResources.Seat_InclinationCondition, restrictionData.Conditions?.Count + 1);
                // The row carries the owning restriction's id and the configuration's
                // PresetIdReference, plus the available end switches and the selected actuator
                // guids.
                restrictionData.Conditions?.Add(new ConditionsData(condition, SeatConfigurationDataModel.DisplayedSeatConfiguration.AvailableEndswitches, restrictionData.IsFallback, SeatConfiguration.SelectedActuatorsGuids)
                {
                    RestrictionId = restrictionData.RestrictionModel.RestrictionId,
                    PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference
                });
            }
        }

        /// <summary>
        /// Removes the condition model from the first restriction that holds it and the row from
        /// the first restriction row that holds it. Then the conditions of every restriction are
        /// renamed Condition 1 to n. For example, removing the second of three leaves Condition 1
        /// and Condition 2. A null argument does nothing.
        /// </summary>
        private void RestrictionsTable_OnRemoveCondition(ConditionsData e)
        {
            if (e == null) return;
            foreach (var restriction in SeatConfigurationDataModel.DisplayedSeatConfiguration.restrictions)
            {
                if (restriction.conditions.Contains(e.ConditionModel))
                {
                    restriction.conditions.Remove(e.ConditionModel);
                    break;
                }
            }

            foreach (var restriction in SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource)
            {
                if (restriction.Conditions.Contains(e))
                {
                    restriction.Conditions.Remove(e);
                    break;
                }
            }

            foreach (var restriction in SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource)
            {
                for (var i = 0; i < restriction.Conditions.Count; i++)
                {
                    restriction.Conditions[i].Name = $"Condition {i + 1}";
                }
            }
        }

        /// <summary>
        /// Fallback counterpart of RestrictionsTable_OnRemoveCondition: the same three steps run on
        /// fallbackRestrictions and the fallback table.
        /// </summary>
        private void FallbackRestrictionsTable_OnRemoveCondition(ConditionsData e)
        {
            foreach (var restriction in SeatConfigurationDataModel.DisplayedSeatConfiguration.fallbackRestrictions)
            {
                if (restriction.conditions.Contains(e.ConditionModel))
                {
                    restriction.conditions.Remove(e.ConditionModel);
                    break;
                }
            }

            foreach (var restriction in SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource)
            {
                if (restriction.Conditions.Contains(e))
                {
                    restriction.Conditions.Remove(e);
                    break;
                }
            }

            foreach (var restriction in SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource)
            {
                for (var i = 0; i < restriction.Conditions.Count; i++)
                {
                    restriction.Conditions[i].Name = $"Condition {i + 1}";
                }
            }
        }

        private async void SaveButton_Click(object item)
        {
            // The view is disabled while pruning and sending run, so no edits can land in between.
            // It is enabled again once the send has finished, whatever the result.
            SeatConfigurationDataModel.IsEnabled = false;
            await SaveConfiguration();
            SeatConfigurationDataModel.IsEnabled = true;
        }
        /// <summary>
        /// Same as SaveButton_Click, but asks the send to force the new format.
        /// </summary>
        private async void SaveButtonNew_Click(object item)
        {
            SeatConfigurationDataModel.IsEnabled = false;
            await SaveConfiguration(true);
            SeatConfigurationDataModel.IsEnabled = true;
        }

        private async void DeleteButton_Click(object item)
        {
            // btnResult starts as Cancel. Unless the dialog callback has set it to OK by the time
            // ShowNotificationDialog returns, the method ends without any change.
            var btnResult = ButtonResult.Cancel;
            _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_Proceed_Delete_Seat, NotificationDialogButton.OkCancel, delegate (IDialogResult result)
            {
                btnResult = result.Result;
            });
            if (btnResult != ButtonResult.OK)
            {
                return;
            }
            // The displayed configuration is replaced by an empty one whose legacy module config
            // has mapping type 1, which rebuilds the tables, and it is then sent. Only a
            // successful send makes the empty configuration the new system copy and original, so
            // after a failed send it stays displayed and shows as modified.
            SeatConfigurationDataModel.DisplayedSeatConfiguration = new SeatConfig
            {
                moduleConfigLegacy = new ModuleConfig { mappingType = 1 }
            };
            SeatConfigurationDataModel.DisplayedSeatConfiguration.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
            if (SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource != null) SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Clear();
            if (await SendSeatConfig(SeatConfigurationDataModel.DisplayedSeatConfiguration, !SeatConfigurationDataModel.IsOfflineSystem, false, SeatConfigurationDataModel.TargetTab))
            {
                SeatConfigurationDataModel.CurrentSystemSeatConfiguration = SeatConfigurationDataModel.DisplayedSeatConfiguration.Clone();
                SeatConfigurationDataModel.SeatConfigurationOriginal = SeatConfigurationDataModel.CurrentSystemSeatConfiguration.Clone();
            }
        }

        /// <summary>
        /// Pruning comes before sending, so entries left incomplete are dropped from both model and
        /// tables. These are actuators without a non-zero logical id, combined functions without a
        /// non-zero function id, and normal or fallback restrictions with none of their five
        /// restriction parts. The hardware assignments are then rebuilt from the mapping table.
        /// </summary>
        private async Task SaveConfiguration(bool forceNewFormat = false)
        {
            CheckActuators();
            CheckCombinedFunctions();
            CheckRestrictions(false);
            CheckRestrictions(true);

            UpdateHardwareAssignments();

            // Without a send delegate or data model nothing is sent, and the baseline and _saved
            // stay as they were.
            if (SendSeatConfig != null && SeatConfigurationDataModel != null)
            {
                var result = await SendSeatConfig(SeatConfigurationDataModel?.DisplayedSeatConfiguration, !SeatConfigurationDataModel.IsOfflineSystem, forceNewFormat, SeatConfigurationDataModel.TargetTab);
                if (result)
                {
                    // On success the system copy becomes a clone of what was sent, so the next
                    // title refresh drops the modified suffix and disables the save button.
                    _saved = true;
                    SeatConfigurationDataModel.CurrentSystemSeatConfiguration = SeatConfigurationDataModel.DisplayedSeatConfiguration.Clone();
                    EconLogger.Log.Debug("Seat configuration has been saved.");
                }
                else
                {
                    EconLogger.Log.Warn("Seat configuration could not be saved!");
                }
            }
        }

        /// <summary>
        /// Replaces the model's assignment list with the mapping rows' models, in table order. Each
        /// row first writes its edits into its model through Update.
        /// </summary>
        private void UpdateHardwareAssignments()
        {
            SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments.Clear();
            foreach (var assignment in SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource)
            {
                assignment.Update(SeatConfigurationDataModel.DisplayedSeatConfiguration);
                SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments.Add(assignment.HwAssignmentModel);
            }
        }

        /// <summary>
        /// Stops the title timer and detaches every handler this instance attached to longer-lived
        /// objects: the container, the data model, both restriction view models and the main view
        /// model. Then it empties the tables.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _titleTimer?.Stop();
                _titleTimer?.Dispose();
                _titleTimer = null;

                if (_dataContainer != null)
                {
                    _dataContainer.PropertyChanged -= DataContainerOnPropertyChanged;
                }

                SendSeatConfig = null;

                // The handlers are detached before DisplayedSeatConfiguration is set to null. This
                // keeps the null assignment from reaching SeatConfigurationChanged, which reads
                // the configuration's lists.
                SeatConfigurationDataModel.PropertyChanged -= OnDataModelPropertyChanged;
                SeatConfigurationDataModel.RestrictionsViewModel.PropertyChanged -= OnDataModelPropertyChanged;
                SeatConfigurationDataModel.FallbackRestrictionsViewModel.PropertyChanged -= OnDataModelPropertyChanged;
                SeatConfigurationDataModel.DisplayedSeatConfiguration = null;

                // The tables are emptied, so views still bound to them show no rows.
                SeatConfigurationDataModel?.CombinedFunctionsTableSource?.Clear();
                SeatConfigurationDataModel?.ActuatorsViewModel?.ActuatorTableSource?.Clear();
                SeatConfigurationDataModel?.BasicFunctionsTableSource?.Clear();
                SeatConfigurationDataModel?.RestrictionsViewModel?.RestrictionTableSource?.Clear();
                SeatConfigurationDataModel?.FallbackRestrictionsViewModel?.RestrictionTableSource?.Clear();

                if (_mainViewModel != null)
                {
                    // Without this, the main view model's save requests would keep reaching this
                    // disposed instance.
                    _mainViewModel.SaveSeatRequested -= SaveCurrentXPASeat;
                }
            }
            if (!disposing)
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Every tab switch rebuilds both angle tables and refreshes each mapping row from the
        /// displayed configuration, so each tab reflects edits made on the others.
        /// </summary>
        private void OnTabSelected(object sender)
        {
            UpdateAngleRestrictions(this, null);
            UpdateAngleFallbackRestrictions(this, null);

            foreach (var assignment in SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource)
            {
                assignment.Update(SeatConfigurationDataModel.DisplayedSeatConfiguration);
            }
        }

        private void ActuatorsConfigurationView_OnUnloaded(object sender)
        {
            // Leaving the actuator view drops incomplete actuators immediately, not only on save.
            CheckActuators();
        }

        /// <summary>
        /// Drops actuators whose logical id is unspecified or zero, first from the model and then
        /// from the table, in two independent passes. After a removal i steps back so the element
        /// that moved into the slot is checked. For example, ids [0, 0, 5] remove the first at i=0,
        /// recheck index 0, remove the second and keep 5.
        /// </summary>
        private void CheckActuators()
        {
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null)
            {
                for (var i = 0; i < SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.Count; i++)
                {
                    var model = SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.ElementAt(i);
                    if (!model.logicalActuatorIdSpecified || model.logicalActuatorId == 0 )
                    {
                        SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.Remove(model);
                        i--;
                    }
                }
            }
            if (SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource != null)
            {
                for (var i = 0; i < SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Count; i++)
                {
                    var data = SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.ElementAt(i);
                    if (!data.ActuatorModel.logicalActuatorIdSpecified || data.ActuatorModel.logicalActuatorId == 0)
                    {
                        SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Remove(data);
                        i--;
                    }
                }
            }
        }


        /// <summary>
        /// Leaving the combined function view drops incomplete combined functions immediately.
        /// </summary>
        private void CombinedFunctions_OnUnloaded(object sender)
        {
            CheckCombinedFunctions();
        }

        /// <summary>
        /// Same two-pass pruning as CheckActuators, for combined functions whose function id is
        /// unspecified or zero.
        /// </summary>
        private void CheckCombinedFunctions()
        {
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null)
            {
                for (var i = 0; i < SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.Count; i++)
                {
                    var model = SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.ElementAt(i);
                    if (!model.common.functionIdSpecified || model.common.functionId == 0)
                    {
                        SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions.Remove(model);
                        i--;
                    }
                }
            }
            if (SeatConfigurationDataModel.CombinedFunctionsTableSource != null)
            {
                for (var i = 0; i < SeatConfigurationDataModel.CombinedFunctionsTableSource.Count; i++)
                {
                    var data = SeatConfigurationDataModel.CombinedFunctionsTableSource.ElementAt(i);
                    if (!data.FunctionModel.common.functionIdSpecified || data.FunctionModel.common.functionId == 0)
                    {
                        SeatConfigurationDataModel.CombinedFunctionsTableSource.Remove(data);
                        i--;
                    }
                }
            }
        }


        /// <summary>
        /// Leaving the restriction views prunes empty restrictions, normal or fallback depending on
        /// the view.
        /// </summary>
        private void Restrictions_OnUnloaded(object sender)
        {
            CheckRestrictions(false);
        }

        private void FallbackRestrictions_OnUnloaded(object item)
        {
            CheckRestrictions(true);
        }

        /// <summary>
        /// A restriction is kept if any of its actuator, drive, seat, memory seating or polarity
        /// definition parts is set, so conditions alone do not keep it. The flag chooses the
        /// fallback model list and table instead of the normal ones, and model and table are pruned
        /// independently with the same index step-back as CheckActuators.
        /// </summary>
        private void CheckRestrictions(bool fallback)
        {
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null)
            {
                var modelList = SeatConfigurationDataModel.DisplayedSeatConfiguration.restrictions;
                if (fallback)
                {
                    modelList = SeatConfigurationDataModel.DisplayedSeatConfiguration.fallbackRestrictions;
                }
                for (var i = 0; i < modelList.Count; i++)
                {
                    var model = modelList.ElementAt(i);
                    if (model.actuatorRestriction == null 
                        && model.driveRestriction == null 
                        && model.seatRestriction == null 
                        && model.memorySeatingRestriction == null
                        && model.polarityDefinitionRestriction == null)
                    {
                        modelList.Remove(model);
                        i--;
                    }
                }
            }

            var tableSource = SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource;
            if (fallback)
            {
                tableSource = SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource;
            }
            if (tableSource != null)
            {
                for (var i = 0; i < tableSource.Count; i++)
                {
                    var data = tableSource.ElementAt(i);
                    if ((data.RestrictionModel.actuatorRestriction == null
                        && data.RestrictionModel.driveRestriction == null
                        && data.RestrictionModel.seatRestriction == null 
                        && data.RestrictionModel.memorySeatingRestriction == null
                        && data.RestrictionModel.polarityDefinitionRestriction == null))
                    {
                        tableSource.Remove(data);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every table from DisplayedSeatConfiguration, which must be non-null here
        /// because its lists are read directly. Every table gets a new collection, so the views and
        /// the restriction view models see a replacement rather than edits.
        /// </summary>
        private void SeatConfigurationChanged()
        {
            // The actuator table is always replaced, so with no actuators it is left empty.
            SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource = new ObservableCollection<ActuatorData>();
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators.Count > 0)
            {
                foreach (Actuator actuatorModel in SeatConfigurationDataModel.DisplayedSeatConfiguration.actuators)
                {
                    // Each actuator receives the meta store and text container before its row is
                    // built.
                    actuatorModel.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                    SeatConfigurationDataModel.ActuatorsViewModel.ActuatorTableSource.Add(new ActuatorData(actuatorModel,SeatConfigurationDataModel.DisplayedSeatConfiguration));
                }
            }

            // Basic function rows wrap the configuration's functions in list order, as
            // BasicFunctionsLoaded does.
            SeatConfigurationDataModel.BasicFunctionsTableSource = new ObservableCollection<BasicFunctionsData>();
            
            foreach (BasicSeatFunction functionModel in SeatConfigurationDataModel.DisplayedSeatConfiguration.basicSeatFunctions)
            {
                BasicFunctionsData data = new BasicFunctionsData()
                {
                    BasicFunctionModel = functionModel,
                };
                SeatConfigurationDataModel.BasicFunctionsTableSource.Add(data);
            }

            var combinedFunctionsTableSource = new ObservableCollection<CombinedFunctionsData>();
            // The old combined function collection is emptied before the new one is assigned, so
            // anything still holding it sees it cleared.
            if (SeatConfigurationDataModel.CombinedFunctionsTableSource != null && SeatConfigurationDataModel.CombinedFunctionsTableSource.Count != 0)
            {
                SeatConfigurationDataModel.CombinedFunctionsTableSource.Clear();
            }

            foreach (CombinedSeatFunction function in SeatConfigurationDataModel.DisplayedSeatConfiguration.combinedSeatFunctions)
            {
                // Each combined row gets the event aggregator and the configuration's
                // PresetIdReference.
                CombinedFunctionsData data = new CombinedFunctionsData(function, SeatConfigurationDataModel.DisplayedSeatConfiguration, _currentEventAggregator) { PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference };
                combinedFunctionsTableSource.Add(data);
            }

            SeatConfigurationDataModel.CombinedFunctionsTableSource = combinedFunctionsTableSource;

            var tableSource = new ObservableCollection<RestrictionData>();
            // Clearing the old restriction collection raises its CollectionChanged, which reruns
            // UpdateAngleRestrictions on the now empty list. Assigning the new collection then
            // reruns it with the new rows.
            if (SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource != null && SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource.Count > 0)
            {
                SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource.Clear();
            }

            foreach (Restriction restrictionModel in SeatConfigurationDataModel.DisplayedSeatConfiguration.restrictions)
            {
                tableSource.Add(new RestrictionData(restrictionModel, SeatConfigurationDataModel.DisplayedSeatConfiguration, false) { PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference });
            }

            // This assignment reaches OnDataModelPropertyChanged through the restriction view
            // model, which subscribes to the new collection and rebuilds the angle tables.
            SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource = tableSource;

            var fallbackTableSource = new ObservableCollection<RestrictionData>();
            if (SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource != null && SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.Count > 0)
            {
                SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource.Clear();
            }

            foreach (Restriction restrictionModel in SeatConfigurationDataModel.DisplayedSeatConfiguration.fallbackRestrictions)
            {
                fallbackTableSource.Add(new RestrictionData(restrictionModel, SeatConfigurationDataModel.DisplayedSeatConfiguration, true) { PresetId = SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference });
            }

            // Same path as the normal table: UpdateAngleFallbackRestrictions is subscribed to the
            // new collection and runs once.
            SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource = fallbackTableSource;

            // The collection-changed handler moves from the old mapping collection to the new one.
            if (SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource != null)
            {
                SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource.CollectionChanged -= HardwareAssignmentsTableSourceChanged;
            }

            SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource = new ObservableCollection<HardwareAssignmentData>();
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null)
            {
                foreach (HardwareAssignment assignment in SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments)
                {
                    var data = new HardwareAssignmentData(SeatConfigurationDataModel.DisplayedSeatConfiguration, assignment);
                    SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource.Add(data);
                }
            }

            // The handler is attached only after the initial rows are in, so filling the table
            // does not run it.
            SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource.CollectionChanged += HardwareAssignmentsTableSourceChanged;

        }

        private void HardwareAssignmentsTableSourceChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (notifyCollectionChangedEventArgs.NewItems != null)
            {
                foreach (var obj in notifyCollectionChangedEventArgs.NewItems)
                {
                    if (obj is HardwareAssignment assignment)
                    {
                        HardwareAssignment seatHwassignment = new HardwareAssignment();
                        seatHwassignment.requiredModules.AddRange(assignment.requiredModules);
                    }
                }
            }
            else if (notifyCollectionChangedEventArgs.OldItems != null)
            {
                foreach (var obj in notifyCollectionChangedEventArgs.OldItems)
                {
                    for (int i = 0; i < SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments.Count; i++)
                    {
                        if (obj is HardwareAssignment assignment)
                        {
                            SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments.Remove(assignment);
                            i--;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds two preset menus. AllPresetsItems lists every preset, and
        /// CompatiblePresetsItems lists only presets whose configuration has no more actuators than
        /// the connected devices allow. With preset groups, each list gets one submenu per group,
        /// which can end up empty; without groups, both lists are flat.
        /// </summary>
        private void BuildPresetsSubmenu()
        {
            List<X1TopoDevice> connectedDevices = new List<X1TopoDevice>();
            connectedDevices.AddRange(SeatConfigurationDataModel.SystemDevices);
            // The maximum actuator count is computed from a list copy of the current system
            // devices.
            var maxNumberOfActuators = SeatConfig.GetMaxActuatorsCount(connectedDevices);

            SeatConfigurationDataModel.AllPresetsItems.Clear();
            SeatConfigurationDataModel.CompatiblePresetsItems.Clear();
            // Both menus are cleared first. With no presets they stay empty and the seat presets
            // feature is switched off for the current brand model.
            if (SeatConfigurationDataModel.SystemSeatPresets == null || SeatConfigurationDataModel.SystemSeatPresets.Presets == null || SeatConfigurationDataModel.SystemSeatPresets.Presets.Count < 1)
            {
                FeaturesModel.CurrentBrandModel.FeaturesSeatEnabled.SeatPresets = false;
                return;
            }

            if (SeatConfigurationDataModel.SystemSeatPresets.PresetGroups != null && SeatConfigurationDataModel.SystemSeatPresets.PresetGroups.Count > 0)
            {
                foreach (SeatPresetGroup group in SeatConfigurationDataModel.SystemSeatPresets.PresetGroups)
                {
                    // The group caption falls back to Group when there is no text in the current
                    // language or in English.
                    var groupText = GetText(@group.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                    MenuItem groupMenuItem = new MenuItem()
                    {
                        Header = string.IsNullOrEmpty(groupText) ? "Group" : groupText,
                        Style = System.Windows.Application.Current.TryFindResource("PresetMenuItemStyle") as System.Windows.Style,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                    };
                    MenuItem otherMenu = new MenuItem()
                    {
                        Header = string.IsNullOrEmpty(groupText) ? "Group" : groupText,
                        Style = System.Windows.Application.Current.TryFindResource("PresetMenuItemStyle") as System.Windows.Style,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                    };
                    // A preset belongs to a group when the group's PresetsIdReferences contains
                    // its id.
                    foreach (SeatPreset preset in SeatConfigurationDataModel.SystemSeatPresets.Presets.Where(preset => group.PresetsIdReferences.Contains(preset.Id)))
                    {
                        var text = GetText(preset.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                        string presetName;
                        if (string.IsNullOrEmpty(text))
                        {
                            // A preset without a usable name is shown as its id followed by -Seat
                            // Preset.
                            presetName = $"{preset.Id} -Seat Preset";
                        }
                        else
                        {
                            presetName = text;
                        }
                        MenuItem presetMenuItem = new MenuItem()
                        {
                            Header = presetName,
                            Style = System.Windows.Application.Current.TryFindResource("PresetMenuItemStyle") as System.Windows.Style,
                            HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                            VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                        };
                        // A click initializes the result of CreateCopy on the preset's
                        // configuration and makes it the displayed configuration, which rebuilds
                        // the tables. A clone is then written into the active container, so the
                        // container holds the choice as well. The lambda captures the loop's
                        // preset, so each item loads its own preset.
                        presetMenuItem.Click += (sender, args) =>
                        {
                            //set preset
                            SeatConfig copyConfig = CreateCopy(preset.Config);
                            copyConfig.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                            SeatConfigurationDataModel.DisplayedSeatConfiguration = copyConfig;
                            XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfigurationDataModel.DisplayedSeatConfiguration.Clone();
                        };
                        groupMenuItem.Items.Add(presetMenuItem);
                    }
                    SeatConfigurationDataModel.AllPresetsItems.Add(groupMenuItem);

                    // The compatible submenu filters on actuator count. For example, with a
                    // maximum of 6, a preset with 6 actuators is listed and one with 7 is not.
                    foreach (SeatPreset preset in SeatConfigurationDataModel.SystemSeatPresets.Presets.Where(preset => group.PresetsIdReferences.Contains(preset.Id) && preset.Config.actuators.Count <= maxNumberOfActuators))
                    {
                        var text = GetText(preset.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                        string presetName;
                        if (string.IsNullOrEmpty(text))
                        {
                            presetName = $"{preset.Id} -{"Seat Preset"}";
                        }
                        else
                        {
                            presetName = text;
                        }
                        MenuItem presetMenuItem = new MenuItem()
                        {
                            Header = presetName,
                            Style = System.Windows.Application.Current.TryFindResource("PresetMenuItemStyle") as System.Windows.Style,
                            HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                            VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                        };
                        presetMenuItem.Click += (sender, args) =>
                        {
                            //set preset
                            SeatConfig copyConfig = CreateCopy(preset.Config);
                            copyConfig.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                            SeatConfigurationDataModel.DisplayedSeatConfiguration = copyConfig;
                            XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfigurationDataModel.DisplayedSeatConfiguration.Clone();
                        };
                        otherMenu.Items.Add(presetMenuItem);
                    }
                    SeatConfigurationDataModel.CompatiblePresetsItems.Add(otherMenu);
                }
            }
            else
            {
                // Without groups, the compatible presets are added as top-level items first, and
                // every preset follows as a top-level item of the full list.
                foreach (SeatPreset preset in SeatConfigurationDataModel.SystemSeatPresets.Presets.Where(preset => preset.Config.actuators.Count <= maxNumberOfActuators))
                {
                    var text = GetText(preset.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                    string presetName;
                    if (string.IsNullOrEmpty(text))
                    {
                        presetName = $"{preset.Id} -{"Seat Preset"}";
                    }
                    else
                    {
                        presetName = text;
                    }
                    MenuItem otherMenu = new MenuItem()
                    {
                        Header = presetName,
                        Style = System.Windows.Application.Current.TryFindResource("PresetMenuItemStyle") as System.Windows.Style,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                    };
                    otherMenu.Click += (sender, args) =>
                    {
                        //set preset
                        SeatConfig copyConfig = CreateCopy(preset.Config);
                        copyConfig.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                        SeatConfigurationDataModel.DisplayedSeatConfiguration = copyConfig;
                        XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfigurationDataModel.DisplayedSeatConfiguration.Clone();
                    };
                    SeatConfigurationDataModel.CompatiblePresetsItems.Add(otherMenu);
                }
                // The full list repeats the naming and click handling for every preset, with no
                // actuator filter.
                foreach (SeatPreset preset in SeatConfigurationDataModel.SystemSeatPresets.Presets)

                {
                    var text = GetText(preset.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                    string presetName;
                    if (string.IsNullOrEmpty(text))
                    {
                        presetName = $"{preset.Id} -{"Seat Preset"}";
                    }
                    else
                    {
                        presetName = text;
                    }
                    MenuItem menuItem = new MenuItem()
                    {
                        Header = presetName,
                        Style = System.Windows.Application.Current.TryFindResource("PresetMenuItemStyle") as System.Windows.Style,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                    };
                    menuItem.Click += (sender, args) =>
                    {
                        //set preset
                        SeatConfig copyConfig = CreateCopy(preset.Config);
                        copyConfig.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                        SeatConfigurationDataModel.DisplayedSeatConfiguration = copyConfig;
                        XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfigurationDataModel.DisplayedSeatConfiguration.Clone();
                    };
                    SeatConfigurationDataModel.AllPresetsItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Returns the text for langCode, then the English text when that is missing or empty, and
        /// otherwise an empty string. For example, with English and French texts and German
        /// requested, the English text is returned. Callers treat the empty string as having no
        /// name.
        /// </summary>
        private string GetText(List<LanguageText> name, string langCode)
        {
            var text = name.FirstOrDefault(t => t.LanguageCode == langCode);
            if (text == null || string.IsNullOrEmpty(text.Text))
            {
                text = name.FirstOrDefault(t => t.LanguageCode == ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH));
            }
            if (text != null && !string.IsNullOrEmpty(text.Text))
            {
                return text.Text;
            }
            return string.Empty;
        }


        /// <summary>
        /// Sets the title once straight away, then refreshes it every 1000 ms. System.Timers.Timer
        /// raises Elapsed on a thread pool thread, so each refresh is posted to the WPF dispatcher
        /// at ContextIdle priority. Nothing is posted when there is no current application.
        /// </summary>
        protected void SeatMainWindowLoaded(object item)
        {
            SetSeatConfigName();
            _titleTimer = new Timer(1000)
            {
                AutoReset = true
            };
            _titleTimer.Start();
            _titleTimer.Elapsed += (sender, args) =>
                System.Windows.Application.Current?.Dispatcher?
                    .BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                        new Action(SetSeatConfigName));
        }

        private void SeatMainWindowUnloaded(object obj)
        {
            // Stops the periodic refresh when the window unloads; Dispose also handles a timer
            // that is still alive.
            _titleTimer?.Dispose();
        }

        /// <summary>
        /// Recomputes the title from the preset reference and the baselines, then updates the save
        /// button state. It runs at window load and on every timer tick.
        /// </summary>
        private void SetSeatConfigName()
        {
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null)
            {
                // The displayed configuration is serialized with protobuf on every tick to measure
                // its size.
                var stream = new MemoryStream();
                ProtoBuf.Serializer.Serialize(stream, SeatConfigurationDataModel.DisplayedSeatConfiguration);

                // The size check runs only when the size grew since the previous tick, because the
                // stored size always follows the last tick. For example, sizes 500, 520, 510, 515
                // trigger the check at 520 and at 515, but not at 510.
                if (stream.Length > _previousConfigurationSize)
                {
                    _previousConfigurationSize = stream.Length;
                    // The serialized stream is passed under a fixed key, with false as the second
                    // argument.
                    _varTypeService.CheckVarTypeSizes(new Dictionary<uint, MemoryStream> { { 0x80CD003E, stream } }, false);
                }
                _previousConfigurationSize = stream.Length;
            }
            // A non-zero PresetIdReference means the configuration came from a preset, so the
            // title names that preset. Otherwise the title reads None or Custom.
            if (SeatConfigurationDataModel.DisplayedSeatConfiguration != null && SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference != 0)
            {

                string seatName;
                if (SeatConfigurationDataModel.SystemSeatPresets != null)
                {
                    // The preset is looked up by id. If SystemSeatPresets exists but has no such
                    // preset, the title falls back to the configuration label with the id.
                    var systemPreset = SeatConfigurationDataModel.SystemSeatPresets.Presets.FirstOrDefault(seatPreset => SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference == seatPreset.Id);

                    if (systemPreset != null)
                    {
                        // The preset's own configuration, initialized like the displayed one, is
                        // the baseline for the preset-modified suffix.
                        SeatConfig copyConfig = systemPreset.Config?.CloneToNew();
                        copyConfig?.InitializeDataModel(SeatConfigurationDataModel.MetaStore, SeatConfigurationDataModel.TextContainer);
                        var currentPreset = SeatConfigurationDataModel.SystemSeatPresets.Presets.FirstOrDefault(seatPreset =>
                                SeatConfigurationDataModel.DisplayedSeatConfiguration != null &&
                                seatPreset.Id == SeatConfigurationDataModel.DisplayedSeatConfiguration
                                    .PresetIdReference);

                        seatName = GetPresetName(currentPreset);
                        // Suffixes are added in order. Saved appears after a successful save while
                        // nothing differs; Modified appears when the displayed configuration
                        // differs from the system copy or there is none. PresetModified is added
                        // independently when it differs from the preset, so an edited preset can
                        // show both Modified and PresetModified.
                        if (_saved && SeatConfigurationDataModel.CurrentSystemSeatConfiguration != null && SeatConfigurationDataModel.CurrentSystemSeatConfiguration.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration))
                        {
                            seatName = seatName + " " + AppResources.Txt_Saved;
                        }
                        else if (SeatConfigurationDataModel.CurrentSystemSeatConfiguration == null || !SeatConfigurationDataModel.CurrentSystemSeatConfiguration.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration))
                        {
                            seatName = seatName + " " + AppResources.Txt_Modified;
                        }
                        if (copyConfig == null || !copyConfig.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration))
                        {
                            seatName = seatName + " " + AppResources.Txt_PresetModified;
                        }
                    }
                    else
                    {
                        seatName = string.Format("{0} - {1}", AppResources.Seat_Configuration, SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference);
                    }
                }
                else
                {
                    seatName = string.Format("{0} - {1}", AppResources.Seat_Configuration, SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference);
                }

                SeatConfigurationDataModel.NameLabelContent = seatName;
            }
            else
            {
                // Without a preset reference the title reads None for a null or empty
                // configuration, and Custom otherwise. Custom is followed by Saved only when a
                // save happened and nothing differs from the system copy, and by Modified when it
                // differs or there is no system copy.
                string seatName = AppResources.Seat_Configuration + " -  ";

                if (SeatConfigurationDataModel.DisplayedSeatConfiguration == null || SeatConfigurationDataModel.DisplayedSeatConfiguration.IsEmpty)
                {
                    seatName = seatName + AppResources.Seat_None;
                }
                else
                {
                    seatName = seatName + AppResources.Seat_Custom;

                    if (SeatConfigurationDataModel.CurrentSystemSeatConfiguration != null && SeatConfigurationDataModel.CurrentSystemSeatConfiguration.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration))
                    {
                        if (_saved)
                        {
                            seatName = seatName + AppResources.Txt_Saved;
                        }
                    }                        
                    else
                    {
                        seatName = seatName + AppResources.Txt_Modified;
                    }
                }
                SeatConfigurationDataModel.NameLabelContent = seatName;
            }

            DetermineSeatConfigurationSaveState();
        }

        /// <summary>
        /// Decides whether the save button is enabled; the getter still forces false on offline
        /// systems. In read-only mode the stored flag is left unchanged.
        /// </summary>
        public void DetermineSeatConfigurationSaveState()
        {
            //Save seat configuration button enable/disable logic.
            var currentSystemConfigExists = SeatConfigurationDataModel?.CurrentSystemSeatConfiguration != null;
            bool isSaveSeatConfigurationEnabled;
            if (FeaturesModel.ReadModeOnly)
            {
                return;
            }
            // With a system copy, saving is enabled exactly when the displayed configuration
            // differs from it.
            if (SeatConfigurationDataModel != null && currentSystemConfigExists)
            {
                isSaveSeatConfigurationEnabled = !SeatConfigurationDataModel.CurrentSystemSeatConfiguration.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration);
            }
            else
            {
                // Without a system copy, saving is enabled only when an original exists and the
                // displayed configuration differs from it. With neither, saving is disabled.
                isSaveSeatConfigurationEnabled = SeatConfigurationDataModel?.CurrentSystemSeatConfiguration == null &&
                                                 SeatConfigurationDataModel?.SeatConfigurationOriginal != null && !SeatConfigurationDataModel.SeatConfigurationOriginal.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration);
            }
            IsSaveSeatConfigurationEnabled = isSaveSeatConfigurationEnabled;
        }

        /// <summary>
        /// Returns the group name and the preset name, joined by a slash, in the current language.
        /// With no matching group the group part is null, so the result starts with the slash. With
        /// no preset, or a preset without a name, it returns the configuration label with the
        /// preset id. PresetGroups must be non-null when a preset is given.
        /// </summary>
        private string GetPresetName(SeatPreset preset)
        {
            string presetName = null;
            string groupName = null;
            if (preset != null)
            {
                presetName = GetText(preset.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));

                var group = SeatConfigurationDataModel.SystemSeatPresets.PresetGroups.FirstOrDefault(
                    singleGroup =>
                        singleGroup.PresetsIdReferences.Any(guid =>
                            guid == preset.Id));
                if (group != null)
                {
                    groupName = GetText(group.Name, ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                }
            }
            if (!string.IsNullOrEmpty(presetName))
            {
                return groupName + " / " + presetName;
            }
            return string.Format(AppResources.Seat_Configuration + " - {0}", SeatConfigurationDataModel.DisplayedSeatConfiguration.PresetIdReference);
        }

        /// <summary>
        /// Every preset menu click goes through this; templateConfig must be non-null.
        /// </summary>
        private SeatConfig CreateCopy(SeatConfig templateConfig)
        {
            return templateConfig.CloneToNew();
        }

        /// <summary>
        /// On load, each condition's switch condition is refreshed; rows whose SwitchCondition is
        /// null are skipped.
        /// </summary>
        private void Restrictions_Loaded(object sender)
        {
            foreach (var data in SeatConfigurationDataModel.RestrictionsViewModel.RestrictionTableSource)
            {
                foreach (var conditionData in data.Conditions)
                {
                    conditionData.SwitchCondition?.Update();
                }
            }
        }

        /// <summary>
        /// Same refresh for the fallback restriction table.
        /// </summary>
        private void FallbackRestrictions_Loaded(object item)
        {
            foreach (var data in SeatConfigurationDataModel.FallbackRestrictionsViewModel.RestrictionTableSource)
            {
                foreach (var conditionData in data.Conditions)
                {
                    conditionData.SwitchCondition?.Update();
                }
            }
        }

        private void Mapping_Loaded(object item)
        {

        }

        private void Mapping_Unloaded(object item)
        {

        }

        /// <summary>
        /// Adds an empty assignment to the model and a row wrapping it to the mapping table,
        /// creating the table if missing. The parameter is not used.
        /// </summary>
        private void AddNewMapping(HardwareAssignmentData hwAssignment)
        {
            HardwareAssignment model = new HardwareAssignment();
            SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments.Add(model);
            if (SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource == null)
            {
                SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource = new ObservableCollection<HardwareAssignmentData>();
            }
            SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource.Add(new HardwareAssignmentData(SeatConfigurationDataModel.DisplayedSeatConfiguration, model));
        }

        /// <summary>
        /// Removes the row and its model assignment. A null argument does nothing.
        /// </summary>
        private void RemoveMapping(HardwareAssignmentData hwAssignment)
        {
            if (hwAssignment != null)
            {
                SeatConfigurationDataModel.MappingViewModel.HardwareAssignmentsTableSource.Remove(hwAssignment);
                SeatConfigurationDataModel.DisplayedSeatConfiguration.hwAssignments.Remove(hwAssignment.HwAssignmentModel);
            }
        }

        /// <summary>
        /// Leaving the seat view with unsent changes leads to the save prompt in DoSave. Changes
        /// are measured against the system copy when one exists, otherwise against the original,
        /// and with neither nothing happens.
        /// </summary>
        private void SeatUnloaded(object item)
        {
            if (SeatConfigurationDataModel.CurrentSystemSeatConfiguration != null && !SeatConfigurationDataModel.CurrentSystemSeatConfiguration.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration))
            {
                DoSave();
            }
            else if (SeatConfigurationDataModel.CurrentSystemSeatConfiguration == null && SeatConfigurationDataModel.SeatConfigurationOriginal != null && !SeatConfigurationDataModel.SeatConfigurationOriginal.Compare(SeatConfigurationDataModel.DisplayedSeatConfiguration))
            {
                DoSave();
            }
        }

        private async void DoSave()
        {
            // The prompt appears only while connected and not in read-only mode. The message
            // depends on whether the system is offline.
            if (!_disconnected && !FeaturesModel.ReadModeOnly)
            {
                // As in DeleteButton_Click, btnResult keeps Cancel unless the callback has run by
                // the time ShowNotificationDialog returns.
                var btnResult = ButtonResult.Cancel;
                _notificationDialogService.ShowNotificationDialog(
                    NotificationType.Confirmation,
                    SeatConfigurationDataModel.IsOfflineSystem ? AppResources.Txt_SeatSaveConfig : AppResources.Seat_SendConfirmation,
                    NotificationDialogButton.YesNoCancel,
                    result =>
                    {
                        btnResult = result.Result;
                    });

                // Yes saves and No discards; Cancel, or any other result, keeps the edits
                // displayed.
                switch (btnResult)
                {
                    case ButtonResult.Yes:
                        await SaveConfiguration();
                        break;
                    case ButtonResult.No:
                        // "No" discards the edits by restoring a clone of the system
                        // configuration, or of the original when no system copy exists.
                        SeatConfigurationDataModel.DisplayedSeatConfiguration = SeatConfigurationDataModel.CurrentSystemSeatConfiguration?.Clone() ?? SeatConfigurationDataModel.SeatConfigurationOriginal.Clone();
                        break;
                }
            }
        }

        /// <summary>
        /// Handler for the main view model's save requests. It returns false when either container
        /// is null or the request is for another container. Otherwise it saves and returns true,
        /// even when the send itself reported failure.
        /// </summary>
        private async Task<bool> SaveCurrentXPASeat(global::Core.Logic.XPAHandler.Data.XpaContainerItem activeXpa, bool forceNewFormat=false)
        {
            if (activeXpa == null || _dataContainer == null)
            {
                return false;
            }
            if (activeXpa != _dataContainer)
            {
                return false;
            }

            // Runs the same pruning and send as the save buttons, passing the requested format
            // flag through.
            await SaveConfiguration(forceNewFormat);
            return true;
        }


    }
}
