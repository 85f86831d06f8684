using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using prineNia;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// One row of a restriction table: the restriction, the editor of its kind (seat function,
    /// drive or actuator) and its conditions.
    /// </summary>
    public class RestrictionData
    {
        // Kinds of restriction, as RestrictionType gives them.
        public const int FUNCTION = 0;
        public const int ACTUATOR = 1;
        public const int DRIVE = 2;
        public const int POLARITY = 3;
        public const int MEMORY = 4;
        public const int NONE = -1;

        /// <summary>
        /// The configuration the row belongs to; the kind editors read its functions from it.
        /// </summary>
        public readonly SeatConfig _SeatConfiguration;

        public RestrictionData(Restriction restrictionModel, SeatConfig seatConfiguration, bool isFallback)
        {
            RestrictionModel = restrictionModel;
            _SeatConfiguration = seatConfiguration;
            IsFallback = isFallback;
            if (restrictionModel.seatRestriction != null)
            {
                FunctionRestriction = new SeatFunctionRestrictionData(restrictionModel.seatRestriction, seatConfiguration);
            }
            if (restrictionModel.driveRestriction != null)
            {
                DriveRestriction = new DriveRestrictionData(restrictionModel.driveRestriction, seatConfiguration);
            }
            if (restrictionModel.actuatorRestriction != null)
            {
                ActuatorRestriction = new ActuatorRestrictionData(restrictionModel.actuatorRestriction);
            }
            Conditions = new ObservableCollection<ConditionsData>(restrictionModel.conditions.Select(condition =>
                new ConditionsData(condition, seatConfiguration?.AvailableEndswitches, isFallback, seatConfiguration?.SelectedActuatorsGuids)
                {
                    RestrictionId = restrictionModel.RestrictionId
                }));
        }

        public Restriction RestrictionModel { get; }

        public bool IsFallback { get; }

        public ObservableCollection<ConditionsData> Conditions { get; }

        public SeatFunctionRestrictionData FunctionRestriction { get; set; }

        public DriveRestrictionData DriveRestriction { get; set; }

        public ActuatorRestrictionData ActuatorRestriction { get; set; }

        private uint _presetId;

        /// <summary>
        /// The preset the configuration came from; handed on to the conditions.
        /// </summary>
        public uint PresetId
        {
            get { return _presetId; }
            set
            {
                _presetId = value;
                foreach (var condition in Conditions)
                {
                    condition.PresetId = value;
                }
            }
        }

        /// <summary>
        /// The kind of the restriction (FUNCTION, ACTUATOR, DRIVE, POLARITY, MEMORY), NONE while no
        /// kind is set.
        /// </summary>
        public int RestrictionType
        {
            get
            {
                if (RestrictionModel.seatRestriction != null) return FUNCTION;
                if (RestrictionModel.actuatorRestriction != null) return ACTUATOR;
                if (RestrictionModel.driveRestriction != null) return DRIVE;
                if (RestrictionModel.polarityDefinitionRestriction != null) return POLARITY;
                if (RestrictionModel.memorySeatingRestriction != null) return MEMORY;
                return NONE;
            }
        }

        /// <summary>
        /// UI automation id of the row, numbered by the restrictions view model.
        /// </summary>
        public string RestrictionAutomationId { get; set; }

        public Visibility IgnoreInILevelVisibility { get; set; }

        public Visibility MemoryPositionVisibility { get; set; }

        public Visibility MemorySeatingRestrictionVisibility { get; set; }

        public Visibility MemorySeatingRestrictionTypeVisibility { get; set; }

        public Visibility StartILevelVisibility { get; set; }

        private Visibility _unreliableAngleConditionVisibility;

        /// <summary>
        /// Whether the unreliable angle conditions of the row show; handed on to its conditions.
        /// </summary>
        public Visibility UnreliableAngleConditionVisibility
        {
            get { return _unreliableAngleConditionVisibility; }
            set
            {
                _unreliableAngleConditionVisibility = value;
                foreach (var condition in Conditions)
                {
                    condition.UnreliableAngleConditionVisibility = value;
                }
            }
        }

        private Visibility _driveConditionVisibility;

        /// <summary>
        /// Whether the drive conditions of the row show; handed on to its conditions.
        /// </summary>
        public Visibility DriveConditionVisibility
        {
            get { return _driveConditionVisibility; }
            set
            {
                _driveConditionVisibility = value;
                foreach (var condition in Conditions)
                {
                    condition.DriveConditionVisibility = value;
                }
            }
        }
    }
}
