/*
 * Collects the commands the seat configuration screens bind to, one settable property per command,
 * grouped by area: seat lifecycle and observers, save and delete, actuators, basic and combined
 * functions, restrictions and fallback restrictions, mappings, and the main window's load and
 * unload. It holds no logic: handlers are built elsewhere, assigned here and executed by the view.
 * The properties raise no change notifications, so each command must be assigned before the view
 * binds to it, or the view keeps the earlier value.
 */
namespace DORRIFEN.Models.SeatMainWindow
{

    using Prism.Commands;
    using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
    using DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration;
    using DORRIFEN.SeatConfiguration.MappingConfiguration;
    using DORRIFEN.SeatConfiguration.Restrictions;

    /// <summary>
    /// This is a plain class with no base type and no INotifyPropertyChanged, unlike the other
    /// models. Every member is a command holder, and the backing fields are declared at the end.
    /// </summary>
    public class SeatConfigurationCommandsModel
    {
        /// <summary>
        /// All properties start null, and a control bound to a null Command has nothing to run when
        /// activated.
        /// </summary>
        public DelegateCommand<object> SeatUnloadedCommand
        {
            get { return _seatUnloadedCommand; }
            set { _seatUnloadedCommand = value; }
        }

        public DelegateCommand<object> RegisterObserversCommand
        {
            // RegisterObserversCommand sits with SeatUnloadedCommand among the general seat
            // commands; its object parameter is left for the handler to interpret.
            get { return _registerObserversCommand; }
            set { _registerObserversCommand = value; }
        }

        /// <summary>
        /// SaveButtonClickCommand and SaveButtonNewClickCommand are separate commands, so the two
        /// save actions can run different handlers and each needs its own assignment.
        /// </summary>
        public DelegateCommand<object> SaveButtonClickCommand
        {
            get { return _saveButtonClickCommand; }
            set { _saveButtonClickCommand = value; }
        }

        public DelegateCommand<object> SaveButtonNewClickCommand
        {
            get { return _saveButtonNewClickCommand; }
            set { _saveButtonNewClickCommand = value; }
        }

        /// <summary>
        /// This command takes an object parameter, so the view may pass any value, including null,
        /// and the handler decides how to read it.
        /// </summary>
        public DelegateCommand<object> DeleteButtonClickCommand
        {
            get { return _deleteButtonClickCommand; }
            set { _deleteButtonClickCommand = value; }
        }

        /// <summary>
        /// Typed commands such as this one take ActuatorData. Prism's DelegateCommand&lt;T&gt;
        /// casts the parameter to T, so a binding that passes another type fails when the command
        /// runs.
        /// </summary>
        public DelegateCommand<ActuatorData> OnSelectedActuatorOneCommand
        {
            get { return _onSelectedActuatorOneCommand; }
            set { _onSelectedActuatorOneCommand = value; }
        }

        /// <summary>
        /// AddNewActuatorCommand takes a plain object, while RemoveActuatorCommand takes the
        /// ActuatorData to remove.
        /// </summary>
        public DelegateCommand<object> AddNewActuatorCommand
        {
            get { return _addNewActuatorCommand; }
            set { _addNewActuatorCommand = value; }
        }

        public DelegateCommand<ActuatorData> RemoveActuatorCommand
        {
            get { return _removeActuatorCommand; }
            set { _removeActuatorCommand = value; }
        }

        /// <summary>
        /// Restrictions, fallback restrictions, mapping and the main window each have both a loaded
        /// and an unloaded command here. Actuators, combined functions and the seat have only an
        /// unloaded command, and basic functions have only a loaded one.
        /// </summary>
        public DelegateCommand<object> ActuatorsConfigurationViewOnUnloadedCommand
        {
            get { return _actuatorsConfigurationViewOnUnloadedCommand; }
            set { _actuatorsConfigurationViewOnUnloadedCommand = value; }
        }

        public DelegateCommand<object> BasicFunctionsLoadedCommand
        {
            get { return _basicFunctionsLoadedCommand; }
            set { _basicFunctionsLoadedCommand = value; }
        }

        public DelegateCommand<object> SelectionChangedCommand
        {
            get { return _selectionChangedCommand; }
            set { _selectionChangedCommand = value; }
        }

        /// <summary>
        /// Remove commands take the entry being removed, FunctionReferenceData here. Add commands
        /// vary, taking object, object[], RestrictionData or HardwareAssignmentData.
        /// </summary>
        public DelegateCommand<FunctionReferenceData> CombinedFunctionViewOnRemoveReferenceFunctionCommand
        {
            get { return _combinedFunctionViewOnRemoveReferenceFunctionCommand; }
            set { _combinedFunctionViewOnRemoveReferenceFunctionCommand = value; }
        }

        /// <summary>
        /// This is the only command taking object[], so the caller packs several values into one
        /// array. The order of those values is fixed by the handler assigned here, not by this
        /// class.
        /// </summary>
        public DelegateCommand<object[]> CombinedFunctionViewOnAddReferenceFunctionCommand
        {
            get { return _combinedFunctionViewOnAddReferenceFunctionCommand; }
            set { _combinedFunctionViewOnAddReferenceFunctionCommand = value; }
        }

        public DelegateCommand<CombinedFunctionsData> CombinedFunctionViewOnRemoveCombinedFunctionCommand
        {
            get { return _combinedFunctionViewOnRemoveCombinedFunctionCommand; }
            set { _combinedFunctionViewOnRemoveCombinedFunctionCommand = value; }
        }

        public DelegateCommand<object> CombinedFunctionViewOnAddCombinedFunctionCommand
        {
            get { return _combinedFunctionViewOnAddCombinedFunctionCommand; }
            set { _combinedFunctionViewOnAddCombinedFunctionCommand = value; }
        }

        public DelegateCommand<object> CombinedFunctionsOnUnloadedCommand
        {
            get { return _combinedFunctionsOnUnloadedCommand; }
            set { _combinedFunctionsOnUnloadedCommand = value; }
        }

        /// <summary>
        /// A restriction is added with an object parameter and removed by passing its
        /// RestrictionData. A condition is added by passing a RestrictionData and removed by
        /// passing a ConditionsData.
        /// </summary>
        public DelegateCommand<RestrictionData> RestrictionsTableOnRemoveRestrictionCommand
        {
            get { return _restrictionsTableOnRemoveRestrictionCommand; }
            set { _restrictionsTableOnRemoveRestrictionCommand = value; }
        }

        public DelegateCommand<object> RestrictionsTableOnAddRestrictionCommand
        {
            get { return _restrictionsTableOnAddRestrictionCommand; }
            set { _restrictionsTableOnAddRestrictionCommand = value; }
        }

        public DelegateCommand<ConditionsData> RestrictionsTableOnRemoveConditionCommand
        {
            get { return _restrictionsTableOnRemoveConditionCommand; }
            set { _restrictionsTableOnRemoveConditionCommand = value; }
        }

        public DelegateCommand<RestrictionData> RestrictionsTableOnAddConditionCommand
        {
            get { return _restrictionsTableOnAddConditionCommand; }
            set { _restrictionsTableOnAddConditionCommand = value; }
        }

        public DelegateCommand<object> RestrictionsLoadedCommand
        {
            get { return _restrictionsLoadedCommand; }
            set { _restrictionsLoadedCommand = value; }
        }

        public DelegateCommand<object> RestrictionsOnUnloadedCommand
        {
            get { return _restrictionsOnUnloadedCommand; }
            set { _restrictionsOnUnloadedCommand = value; }
        }

        /// <summary>
        /// The fallback commands mirror the restriction commands one for one, with the same
        /// parameter types. They are separate properties, so assigning one set does not fill the
        /// other.
        /// </summary>
        public DelegateCommand<RestrictionData> FallbackRestrictionsTableOnRemoveRestrictionCommand
        {
            get { return _fallbacRestrictionsTableOnRemoveRestrictionCommand; }
            set { _fallbacRestrictionsTableOnRemoveRestrictionCommand = value; }
        }

        public DelegateCommand<object> FallbackRestrictionsTableOnAddRestrictionCommand
        {
            get { return _fallbacRestrictionsTableOnAddRestrictionCommand; }
            set { _fallbacRestrictionsTableOnAddRestrictionCommand = value; }
        }

        public DelegateCommand<ConditionsData> FallbackRestrictionsTableOnRemoveConditionCommand
        {
            get { return _fallbacRestrictionsTableOnRemoveConditionCommand; }
            set { _fallbacRestrictionsTableOnRemoveConditionCommand = value; }
        }

        public DelegateCommand<RestrictionData> FallbackRestrictionsTableOnAddConditionCommand
        {
            get { return _fallbacRestrictionsTableOnAddConditionCommand; }
            set { _fallbacRestrictionsTableOnAddConditionCommand = value; }
        }

        public DelegateCommand<object> FallbackRestrictionsLoadedCommand
        {
            get { return _fallbacRestrictionsLoadedCommand; }
            set { _fallbacRestrictionsLoadedCommand = value; }
        }

        public DelegateCommand<object> FallbackRestrictionsOnUnloadedCommand
        {
            get { return _fallbacRestrictionsOnUnloadedCommand; }
            set { _fallbacRestrictionsOnUnloadedCommand = value; }
        }

        public DelegateCommand<object> MappingLoadedCommand
        {
            get { return _mappingLoadedCommand; }
            set { _mappingLoadedCommand = value; }
        }

        public DelegateCommand<object> MappingUnloadedCommand
        {
            get { return _mappingUnloadedCommand; }
            set { _mappingUnloadedCommand = value; }
        }

        /// <summary>
        /// Both mapping commands take HardwareAssignmentData, so the view must supply one even when
        /// adding.
        /// </summary>
        public DelegateCommand<HardwareAssignmentData> AddNewMappingCommand
        {
            get { return _addNewMappingCommand; }
            set { _addNewMappingCommand = value; }
        }

        public DelegateCommand<HardwareAssignmentData> RemoveMappingCommand
        {
            get { return _removeMappingCommand; }
            set { _removeMappingCommand = value; }
        }

        /// <summary>
        /// These are the main window's lifecycle commands; SeatUnloadedCommand at the top is a
        /// separate command, not the main window's unload.
        /// </summary>
        public DelegateCommand<object> SeatMainWindowLoadedCommand
        {
            get { return _seatMainWindowLoadedCommand; }
            set { _seatMainWindowLoadedCommand = value; }
        }

        public DelegateCommand<object> SeatMainWindowUnloadedCommand
        {
            get { return _seatMainWindowUnloadedCommand; }
            set { _seatMainWindowUnloadedCommand = value; }
        }

        /// <summary>
        /// The backing fields are declared after the properties. Each is read and written only
        /// through its property, whose setter assigns with no checks.
        /// </summary>
        private DelegateCommand<object> _seatUnloadedCommand;
        private DelegateCommand<object> _registerObserversCommand;

        private DelegateCommand<object> _saveButtonClickCommand;
        private DelegateCommand<object> _saveButtonNewClickCommand;
        private DelegateCommand<object> _deleteButtonClickCommand;

        private DelegateCommand<ActuatorData> _onSelectedActuatorOneCommand;

        private DelegateCommand<object> _addNewActuatorCommand;
        private DelegateCommand<ActuatorData> _removeActuatorCommand;
        private DelegateCommand<object> _actuatorsConfigurationViewOnUnloadedCommand;
        private DelegateCommand<object> _basicFunctionsLoadedCommand;
        private DelegateCommand<object> _selectionChangedCommand;
        private DelegateCommand<FunctionReferenceData> _combinedFunctionViewOnRemoveReferenceFunctionCommand;
        private DelegateCommand<object[]> _combinedFunctionViewOnAddReferenceFunctionCommand;
        private DelegateCommand<CombinedFunctionsData> _combinedFunctionViewOnRemoveCombinedFunctionCommand;
        private DelegateCommand<object> _combinedFunctionViewOnAddCombinedFunctionCommand;
        private DelegateCommand<object> _combinedFunctionsOnUnloadedCommand;
        private DelegateCommand<RestrictionData> _restrictionsTableOnRemoveRestrictionCommand;
        private DelegateCommand<object> _restrictionsTableOnAddRestrictionCommand;
        private DelegateCommand<ConditionsData> _restrictionsTableOnRemoveConditionCommand;
        private DelegateCommand<RestrictionData> _restrictionsTableOnAddConditionCommand;
        private DelegateCommand<object> _restrictionsLoadedCommand;
        private DelegateCommand<object> _restrictionsOnUnloadedCommand;
        /// <summary>
        /// These field names use the stem _fallbac, while the public properties say Fallback;
        /// search by this stem when tracing them.
        /// </summary>
        private DelegateCommand<RestrictionData> _fallbacRestrictionsTableOnRemoveRestrictionCommand;
        private DelegateCommand<object> _fallbacRestrictionsTableOnAddRestrictionCommand;
        private DelegateCommand<ConditionsData> _fallbacRestrictionsTableOnRemoveConditionCommand;
        private DelegateCommand<RestrictionData> _fallbacRestrictionsTableOnAddConditionCommand;
        private DelegateCommand<object> _fallbacRestrictionsLoadedCommand;
        private DelegateCommand<object> _fallbacRestrictionsOnUnloadedCommand;
        private DelegateCommand<object> _mappingLoadedCommand;
        private DelegateCommand<object> _mappingUnloadedCommand;
        private DelegateCommand<HardwareAssignmentData> _addNewMappingCommand;
        private DelegateCommand<HardwareAssignmentData> _removeMappingCommand;
        private DelegateCommand<object> _seatMainWindowLoadedCommand;
        private DelegateCommand<object> _seatMainWindowUnloadedCommand;
    }

}
