/*
 * Wraps one seat restriction condition model for WPF editing. The constructor finds the first
 * non-null of the model's six condition sub-objects and builds a matching wrapper in a dependency
 * property. The ConditionType index, read against the lazily built ConditionCollection of
 * localized type names, switches the condition kind. Switching clears the other model fields and
 * wrappers, then creates, initializes and defaults the new model part. ConditionCollection must be
 * read before ConditionType, because both its getter and setter use the backing field directly.
 * RestrictionId and PresetId are forwarded to the inclination wrapper whenever they change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using prineNia;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using Jalvetia.Econ.Resource;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    using EndswitchBinding = prineNia.EndswitchBinding;
    using Condition = prineNia.Condition;

    /// <summary>
    /// Derives from DependencyObject so the condition wrappers and visibility values below are
    /// dependency properties, and WPF bindings see each SetValue on them.
    /// </summary>
    public class ConditionsData : DependencyObject
    {
        /// <summary>
        /// Every edit writes into this model; ConditionType nulls and replaces its sub-objects in
        /// place rather than swapping this object.
        /// </summary>
        public Condition ConditionModel { get; set; }

        /// <summary>
        /// Each SwitchData this class creates receives this same list reference, so the switch
        /// wrapper and this object share one list.
        /// </summary>
        public List<EndswitchBinding> Endswitches { get; set; }
        /// <summary>
        /// Reads and writes straight through to the model, so ConditionModel must be non-null
        /// whenever Name is used.
        /// </summary>
        public string Name
        {
            get => ConditionModel.Name;
            set => ConditionModel.Name = value;
        }

        /// <summary>
        /// Tests the model's sub-objects in a fixed order and wraps only the first non-null one.
        /// For example, if both actuatorPosition and endSwitch are set, only ActuatorCondition is
        /// created and the switch part gets no wrapper.
        /// </summary>
        public ConditionsData(Condition condition, List<EndswitchBinding> endswitches, bool isFallback, 
            List<uint> availableActuatorsIds)
        {
            ConditionModel = condition;
            Endswitches = endswitches;
            IsFallback = isFallback;
            AvailableActuatorsIds = availableActuatorsIds;

            if (condition.actuatorPosition != null)
            {
                ActuatorCondition =
                    new ActuatorPositionData(condition.actuatorPosition, availableActuatorsIds);
            }
            else if (condition.endSwitch != null)
            {
                SwitchCondition = new SwitchData { SwitchModel = condition.endSwitch, Endswitches = Endswitches };
            }
            else if (condition.tiltTreshold != null)
            {
                // RestrictionId and PresetId still hold their default zero here, because a
                // constructor runs before any object initializer; the real IDs reach this wrapper
                // later through the property setters below.
                InclinationCondition =
                    new InclinationSensorDataWindows(condition.tiltTreshold, isFallback)
                    { RestrictionId = RestrictionId, PresetId = PresetId };
            }
            else if (condition.driving != null)
            {
                DriveCondition = new DriveConditionData(condition.driving);
            }
            else if (condition.unreliableAngleSensing != null)
            {
                UnreliableAngleCondition = new UnreliableAngleConditionData(condition.unreliableAngleSensing);                
            }
            else if (condition.actuatorAngle != null)
            {
                ActuatorAngleCondition = new ActuatorAngleDataWindows(condition.actuatorAngle, availableActuatorsIds);                
            }
        }

        /// <summary>
        /// Get-only; together with the actuator list it decides, at first read, which type names
        /// ConditionCollection offers, and it is also passed to each inclination wrapper.
        /// </summary>
        public bool IsFallback { get; }

        /// <summary>
        /// Handed to the actuator position and actuator angle wrappers, both here and when
        /// ConditionType switches to those kinds.
        /// </summary>
        public List<uint> AvailableActuatorsIds { get; }

        public SwitchData SwitchCondition
        {
            get => (SwitchData)GetValue(SwitchConditionProperty);
            set => SetValue(SwitchConditionProperty, value);
        }

        public static readonly DependencyProperty SwitchConditionProperty =
            DependencyProperty.Register("SwitchCondition", typeof(SwitchData), typeof(ConditionsData));

        public InclinationSensorData InclinationCondition
        {
            get => (InclinationSensorData)GetValue(InclinationConditionProperty);
            set => SetValue(InclinationConditionProperty, value);
        }

        public static readonly DependencyProperty InclinationConditionProperty =
            DependencyProperty.Register("InclinationCondition", typeof(InclinationSensorData), typeof(ConditionsData));


        public ActuatorPositionData ActuatorCondition
        {
            get => (ActuatorPositionData)GetValue(ActuatorConditionProperty);
            set => SetValue(ActuatorConditionProperty, value);
        }

        public static readonly DependencyProperty ActuatorConditionProperty =
            DependencyProperty.Register("ActuatorCondition", typeof(ActuatorPositionData), typeof(ConditionsData));

        public DriveConditionData DriveCondition
        {
            get => (DriveConditionData)GetValue(DriveConditionProperty);
            set => SetValue(DriveConditionProperty, value);
        }

        public static readonly DependencyProperty DriveConditionProperty =
            DependencyProperty.Register("DriveCondition", typeof(DriveConditionData), typeof(ConditionsData));

        public UnreliableAngleConditionData UnreliableAngleCondition
        {
            get => (UnreliableAngleConditionData)GetValue(UnreliableAngleConditionProperty);
            set => SetValue(UnreliableAngleConditionProperty, value);
        }

        public static readonly DependencyProperty UnreliableAngleConditionProperty =
            DependencyProperty.Register("UnreliableAngleCondition", typeof(UnreliableAngleConditionData), typeof(ConditionsData));

        /// <summary>
        /// Registered without metadata, so both visibility values read as Visibility.Visible, the
        /// enum's zero value, until something sets them.
        /// </summary>
        public static readonly DependencyProperty UnreliableAngleConditionVisibilityProperty =
            DependencyProperty.Register("UnreliableAngleConditionVisibility", typeof(Visibility), typeof(ConditionsData));

        public static readonly DependencyProperty DriveConditionVisibilityProperty =
            DependencyProperty.Register("DriveConditionVisibility", typeof(Visibility), typeof(ConditionsData));

        public ActuatorAngleDataWindows ActuatorAngleCondition
        {
            get => (ActuatorAngleDataWindows)GetValue(ActuatorAngleConditionProperty);
            set => SetValue(ActuatorAngleConditionProperty, value);
        }

        public static readonly DependencyProperty ActuatorAngleConditionProperty =
            DependencyProperty.Register("ActuatorAngleCondition", typeof(ActuatorAngleDataWindows), typeof(ConditionsData));



        /// <summary>
        /// Stays null until ConditionCollection is first read; ConditionType indexes this field
        /// directly, so that property has to be read first.
        /// </summary>
        private List<ComboBoxItem> _conditionCollection;
        public List<ComboBoxItem> ConditionCollection
        {
            get
            {
                // Built once and then cached. The flag passed is true only when at least one
                // actuator ID exists and the condition is not a fallback: three IDs with
                // IsFallback false gives true, while an empty list gives false. The positions in
                // this list are the values ConditionType reads and writes.
                return _conditionCollection ?? (_conditionCollection =
                           new List<ComboBoxItem>(ConditionModel.
                               CreateConditionTypeNames(AvailableActuatorsIds.Count > 0 && !IsFallback).
                               Select(name => new ComboBoxItem { Content = name })));
            }
        }

        /// <summary>
        /// Exposes the current kind as an index into the cached list, matched by its localized
        /// display text rather than by a fixed position.
        /// </summary>
        public int ConditionType
        {
            get
            {
                var condition = string.Empty;
                // Tests wrappers in a different order from the constructor, starting with the
                // switch; the first non-null wrapper decides which name is looked up.
                if (SwitchCondition != null)
                {
                    condition = AppResources.Seat_Switch_Condition;
                }
                else if (InclinationCondition != null)
                {
                    condition = AppResources.Seat_Inclination_Condition;
                }
                else if (ActuatorCondition != null)
                {
                    condition = AppResources.Seat_Actuator_Condition;
                }
                else if (DriveCondition != null)
                {
                    condition = AppResources.Seat_Drive_Condition;
                }
                else if (UnreliableAngleCondition != null)
                {
                    condition = AppResources.Seat_UnreliableAngle_Condition;
                }
                else if (ActuatorAngleCondition != null)
                {
                    condition = AppResources.Seat_ActuatorAngle_Condition;
                }

                
                // Compares the chosen name with each item's Content and returns the first matching
                // index, or -1 when no item matches.
                for (var i = 0; i < _conditionCollection.Count; i++)
                {
                    if (condition.Equals(_conditionCollection[i].Content))
                    {
                        return i;
                    }
                }

                return -1;
            }
            set
            {
                // value must be a valid index into the cached list, or the List indexer throws.
                // The item's text, not the index, selects the branch, so text that matches none of
                // the six names leaves everything unchanged.
                var item = _conditionCollection[value].Content.ToString();
                // Each branch follows one pattern: null the other five model fields and their
                // wrappers, then build a new model part and wrapper only if this kind's wrapper is
                // null. Reselecting the current kind therefore keeps its edited values.
                if (item.Equals(AppResources.Seat_Switch_Condition))
                {
                    ConditionModel.tiltTreshold = null;
                    ConditionModel.actuatorPosition = null;
                    ConditionModel.driving = null;
                    ConditionModel.unreliableAngleSensing = null;
                    ConditionModel.actuatorAngle = null;
                    ActuatorCondition = null;
                    InclinationCondition = null;
                    DriveCondition = null;
                    UnreliableAngleCondition = null;
                    ActuatorAngleCondition = null;
                    if (SwitchCondition == null)
                    {
                        // Unlike the inclination and actuator-angle branches, this always assigns
                        // a fresh Switch. It is initialized with the parent's MetaDefStore and
                        // TextContainer before SetDefaults runs, and the same order is used in
                        // every branch.
                        ConditionModel.endSwitch = new Switch();
                        ConditionModel.endSwitch.InitializeDataModel(ConditionModel.MetaDefStore,
                            ConditionModel.TextContainer);
                        ConditionModel.endSwitch.SetDefaults();
                        SwitchCondition = new SwitchData { SwitchModel = ConditionModel.endSwitch, Endswitches = Endswitches };
                    }
                }
                else if (item.Equals(AppResources.Seat_Inclination_Condition))
                {
                    ConditionModel.endSwitch = null;
                    ConditionModel.actuatorPosition = null;
                    ConditionModel.driving = null;
                    ConditionModel.unreliableAngleSensing = null;
                    ConditionModel.actuatorAngle = null;
                    ActuatorCondition = null;
                    SwitchCondition = null;
                    DriveCondition = null;
                    UnreliableAngleCondition = null;
                    ActuatorAngleCondition = null;
                    if (InclinationCondition == null)
                    {
                        // Reuses a tiltTreshold already on the model instead of replacing it, but
                        // still runs InitializeDataModel and SetDefaults on it before wrapping.
                        if (ConditionModel.tiltTreshold == null)
                        {
                            ConditionModel.tiltTreshold = new InclinationSensorAngle();
                        }
                        ConditionModel.tiltTreshold.InitializeDataModel(ConditionModel.MetaDefStore,
                            ConditionModel.TextContainer);
                        ConditionModel.tiltTreshold.SetDefaults();
                        // As in the constructor path, this new object gets the current
                        // RestrictionId and PresetId.
                        InclinationCondition = new InclinationSensorDataWindows(ConditionModel.tiltTreshold, IsFallback)
                        { RestrictionId = RestrictionId, PresetId = PresetId };
                    }
                }
                else if (item.Equals(AppResources.Seat_Actuator_Condition))
                {
                    ConditionModel.endSwitch = null;
                    ConditionModel.tiltTreshold = null;
                    ConditionModel.driving = null;
                    ConditionModel.unreliableAngleSensing = null;
                    ConditionModel.actuatorAngle = null;
                    InclinationCondition = null;
                    SwitchCondition = null;
                    DriveCondition = null;
                    UnreliableAngleCondition = null;
                    ActuatorAngleCondition = null;
                    if (ActuatorCondition == null)
                    {
                        // Always a new ActuatorPosition, replacing any earlier one; the wrapper
                        // also receives AvailableActuatorsIds, as in the constructor.
                        ConditionModel.actuatorPosition = new ActuatorPosition();
                        ConditionModel.actuatorPosition.InitialiazeDataModel(ConditionModel.MetaDefStore,
                            ConditionModel.TextContainer);
                        ConditionModel.actuatorPosition.SetDefaults();
                        ActuatorCondition =
                            new ActuatorPositionData(ConditionModel.actuatorPosition, AvailableActuatorsIds);
                    }
                }
                else if (item.Equals(AppResources.Seat_Drive_Condition))
                {
                    ConditionModel.endSwitch = null;
                    ConditionModel.tiltTreshold = null;
                    ConditionModel.actuatorPosition = null;
                    ConditionModel.unreliableAngleSensing = null;
                    ConditionModel.actuatorAngle = null;
                    InclinationCondition = null;
                    SwitchCondition = null;
                    ActuatorCondition = null;
                    UnreliableAngleCondition = null;
                    ActuatorAngleCondition = null;
                    if (DriveCondition == null)
                    {
                        // Always a new Driving model, so a previously cleared drive state is not
                        // restored; the wrapper only holds a reference to it.
                        ConditionModel.driving = new Driving();
                        ConditionModel.driving.InitializeDataModel(ConditionModel.MetaDefStore,
                            ConditionModel.TextContainer);
                        ConditionModel.driving.SetDefaults();
                        DriveCondition = new DriveConditionData(ConditionModel.driving);
                    }
                }
                else if (item.Equals(AppResources.Seat_UnreliableAngle_Condition))
                { 
                    ConditionModel.endSwitch = null;
                    ConditionModel.tiltTreshold = null;
                    ConditionModel.actuatorPosition = null;
                    ConditionModel.driving = null;
                    ConditionModel.actuatorAngle = null;
                    InclinationCondition = null;
                    SwitchCondition = null;
                    ActuatorCondition = null;
                    DriveCondition = null;
                    ActuatorAngleCondition = null;
                    if (UnreliableAngleCondition == null)
                    {
                        // Always a new UnreliableAngleSensing, initialized from the same parent
                        // stores before its defaults are applied.
                        ConditionModel.unreliableAngleSensing = new UnreliableAngleSensing();
                        ConditionModel.unreliableAngleSensing.InitializeDataModel(ConditionModel.MetaDefStore,
                            ConditionModel.TextContainer);
                        ConditionModel.unreliableAngleSensing.SetDefaults();
                        UnreliableAngleCondition = new UnreliableAngleConditionData(ConditionModel.unreliableAngleSensing);
                    }
                }
                else if (item.Equals(AppResources.Seat_ActuatorAngle_Condition))
                {
                    ConditionModel.endSwitch = null;
                    ConditionModel.tiltTreshold = null;
                    ConditionModel.actuatorPosition = null;
                    ConditionModel.driving = null;
                    ConditionModel.unreliableAngleSensing = null;
                    InclinationCondition = null;
                    ActuatorCondition = null;
                    SwitchCondition = null;
                    DriveCondition = null;
                    UnreliableAngleCondition = null;
                    if (ActuatorAngleCondition == null)
                    {
                        // Same reuse rule as the inclination branch: an existing actuatorAngle is
                        // kept, then reinitialized and defaulted before the wrapper is built.
                        if (ConditionModel.actuatorAngle == null)
                        {
                            ConditionModel.actuatorAngle = new ActuatorAngle();
                        }
                        ConditionModel.actuatorAngle.InitialiazeDataModel(ConditionModel.MetaDefStore, ConditionModel.TextContainer);
                        ConditionModel.actuatorAngle.SetDefaults();
                        ActuatorAngleCondition =
                            new ActuatorAngleDataWindows(ConditionModel.actuatorAngle, AvailableActuatorsIds);
                    }
                }
            }
        }

        /// <summary>
        /// Stored here and copied into the current inclination wrapper if one exists. A wrapper
        /// created later by the ConditionType setter receives the stored value when it is built.
        /// </summary>
        private uint _RestrictionId;
        public uint RestrictionId
        {
            get { return _RestrictionId; }
            set
            {
                _RestrictionId = value;
                if (InclinationCondition != null)
                {
                    InclinationCondition.RestrictionId = value;
                }
            }
        }
        /// <summary>
        /// Forwarded the same way as RestrictionId. For example, setting 7 while an inclination
        /// condition exists sets both this field and InclinationCondition.PresetId to 7; no other
        /// wrapper receives it.
        /// </summary>
        private uint _PresetId;
        public uint PresetId
        {
            get { return _PresetId; }
            set
            {
                _PresetId = value;
                if (InclinationCondition != null)
                {
                    InclinationCondition.PresetId = value;
                }
            }
        }

        /// <summary>
        /// Backed by the dependency properties registered above. Nothing in this class sets these
        /// two values, so only outside code or bindings change them.
        /// </summary>
        public Visibility DriveConditionVisibility
        {
            get => (Visibility)GetValue(DriveConditionVisibilityProperty);
            set => SetValue(DriveConditionVisibilityProperty, value);
        }

        public Visibility UnreliableAngleConditionVisibility
        {
            get => (Visibility)GetValue(UnreliableAngleConditionVisibilityProperty);
            set => SetValue(UnreliableAngleConditionVisibilityProperty, value);
        }
    }
}
