using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using Jalvetia.Econ.Resource.Localization;
using jalvetia.x1meta;
using ProtoBuf;

namespace prineNia
{
    /// <summary>
    /// Data-model side of the seat messages: the meta types that give each setting its limits and
    /// enumerators (resolved by InitializeDataModel from the meta store of the system), defaults, and
    /// the lookups the seat screens make over a whole configuration.
    /// </summary>
    public partial class SeatConfig
    {
        public X1MetaStore MetaDefinitions { get; private set; }

        internal SystemLanguageStorage TextContainer { get; private set; }

        public static Dictionary<string, uint> ModuleNames => Dependencies.ModulNames;

        public static int GetMaxActuatorsCount(List<X1TopoDevice> systemDevices)
        {
            return Dependencies.GetMaxActuatorsCount(systemDevices);
        }

        public static Dictionary<uint, string> GetEndSwitchIds()
        {
            return Dependencies.EndSwitchIds;
        }

        /// <summary>
        /// Binds every part of the configuration to the meta store and texts of the system.
        /// </summary>
        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            MetaDefinitions = metaStore;
            TextContainer = textContainer;
            actuators.ForEach(actuator => actuator.InitializeDataModel(metaStore, textContainer));
            basicSeatFunctions.ForEach(function => function.InitializeDataModel(metaStore, textContainer));
            combinedSeatFunctions.ForEach(function => function.InitializeDataModel(metaStore, textContainer));
            restrictions.ForEach(restriction => restriction.InitializeDataModel(metaStore, textContainer, false));
            fallbackRestrictions.ForEach(restriction => restriction.InitializeDataModel(metaStore, textContainer, true));
            foreach (var module in hwAssignments.SelectMany(assignment => assignment.requiredModules).Where(module => module.mounting != null))
            {
                module.mounting.InitializeDataModel(metaStore, textContainer);
            }
            moduleConfigLegacy?.InitializeDataModel(metaStore, textContainer);
        }

        /// <summary>
        /// The logical ids of the configured actuators (unset and 0 ids left out).
        /// </summary>
        public List<uint> SelectedActuatorsGuids
        {
            get { return actuators.Where(actuator => actuator.logicalActuatorIdSpecified && actuator.logicalActuatorId != 0).Select(actuator => actuator.logicalActuatorId).ToList(); }
        }

        /// <summary>
        /// The seat functions a restriction or a combined function can refer to: the basic functions of
        /// the configuration, then its combined functions, each with its user text or default name.
        /// </summary>
        public Dictionary<uint, string> AvailableSeatFunctionIds
        {
            get
            {
                var result = new Dictionary<uint, string>();
                foreach (var common in basicSeatFunctions.Select(function => function.common).Concat(combinedSeatFunctions.Select(function => function.common)).Where(common => common != null))
                {
                    if (result.ContainsKey(common.functionId))
                    {
                        continue;
                    }
                    string name = common.userText;
                    if (string.IsNullOrEmpty(name) && !Dependencies.BasicSeatFunctionIds.TryGetValue(common.functionId, out name))
                    {
                        Dependencies.CombinedSeatFunctionIds.TryGetValue(common.functionId, out name);
                    }
                    result.Add(common.functionId, name);
                }
                return result;
            }
        }

        /// <summary>
        /// The end switch bindings of all modules of the hardware assignments.
        /// </summary>
        public List<EndswitchBinding> AvailableEndswitches
        {
            get { return hwAssignments.SelectMany(assignment => assignment.requiredModules).SelectMany(module => module.endSwitchBindings).ToList(); }
        }

        /// <summary>
        /// The end switch conditions of all restrictions, one per logical end switch.
        /// </summary>
        public List<Switch> UsedEndswitches
        {
            get
            {
                return restrictions.Concat(fallbackRestrictions).SelectMany(restriction => restriction.conditions)
                    .Where(condition => condition.endSwitch != null).Select(condition => condition.endSwitch)
                    .GroupBy(endSwitch => endSwitch.assignedlogicalEndSwitchId).Select(group => group.First()).ToList();
            }
        }

        /// <summary>
        /// The logical inclination sensors the restriction conditions read.
        /// </summary>
        public List<uint> UsedInclinationsSensors
        {
            get
            {
                var conditions = restrictions.Concat(fallbackRestrictions).SelectMany(restriction => restriction.conditions).ToList();
                return conditions.Where(condition => condition.tiltTreshold != null).Select(condition => condition.tiltTreshold.assignedLogicalInclinationSensorId)
                    .Concat(conditions.Where(condition => condition.unreliableAngleSensing != null).Select(condition => condition.unreliableAngleSensing.assignedLogicalInclinationSensorId))
                    .Distinct().ToList();
            }
        }

        /// <summary>
        /// The modules a binding row can be assigned to: every known module type. The ones in use
        /// and the one just chosen are among them by construction.
        /// </summary>
        public List<string> GetAvailableModules(List<string> usedModules, string module)
        {
            return ModuleNames.Keys.Union(usedModules).Where(name => !string.IsNullOrEmpty(name)).ToList();
        }

        /// <summary>
        /// The physical end switch inputs of a module type, by id; empty for an unknown module.
        /// </summary>
        public Dictionary<uint, string> GetEndSwitchIdsPhysicalMapping(string module)
        {
            int inputs = 0;
            if (module != null && ModuleNames.TryGetValue(module, out var deviceType))
            {
                Dependencies.EndSwitchesInputNumber.TryGetValue(deviceType, out inputs);
            }
            return Dependencies.EndSwitchIdsPhysical.Take(inputs).ToDictionary(entry => entry.Key, entry => entry.Value);
        }

        public List<string> GetEndSwitchIdsPhysical(string module)
        {
            return GetEndSwitchIdsPhysicalMapping(module).Values.ToList();
        }

        /// <summary>
        /// Keeps one basic function for each actuator that has a seat function: adds the missing ones
        /// (with defaults) and drops those whose actuator is gone.
        /// </summary>
        public void UpdateBasicFunctions()
        {
            var actuatorIds = SelectedActuatorsGuids;
            basicSeatFunctions.RemoveAll(function => !actuatorIds.Contains(function.referencedActuatorId));
            foreach (var actuatorId in actuatorIds)
            {
                if (!Dependencies.SeatFunctionsForActuator.TryGetValue(actuatorId, out var functionId)
                    || basicSeatFunctions.Any(function => function.referencedActuatorId == actuatorId))
                {
                    continue;
                }
                var basicFunction = new BasicSeatFunction
                {
                    common = new SeatFunctionCommon { functionId = functionId },
                    referencedActuatorId = actuatorId
                };
                basicFunction.InitializeDataModel(MetaDefinitions, TextContainer);
                basicFunction.SetDefaults();
                basicSeatFunctions.Add(basicFunction);
            }
        }

        /// <summary>
        /// A deep copy bound to the same meta store and texts.
        /// </summary>
        public SeatConfig Clone()
        {
            var copy = CloneToNew();
            copy.InitializeDataModel(MetaDefinitions, TextContainer);
            return copy;
        }

        /// <summary>
        /// A deep copy for a device that reads the older mapping format: the modules of the
        /// hardware assignments stand in the legacy module list too (one the configuration already
        /// holds stays as it is).
        /// </summary>
        public SeatConfig CloneToLegacy()
        {
            var copy = Clone();
            if (copy.moduleConfigLegacy == null)
            {
                copy.moduleConfigLegacy = new ModuleConfig { mappingType = 1 };
            }
            if (copy.moduleConfigLegacy.modules.Count == 0)
            {
                copy.moduleConfigLegacy.modules.AddRange(copy.hwAssignments.SelectMany(assignment => assignment.requiredModules));
            }
            return copy;
        }

        /// <summary>
        /// A deep copy of the message content only; the caller binds it with InitializeDataModel.
        /// </summary>
        public SeatConfig CloneToNew()
        {
            return Serializer.DeepClone(this);
        }

        /// <summary>
        /// True when both configurations hold the same content (the same message bytes).
        /// </summary>
        public bool Compare(SeatConfig other)
        {
            if (other == null)
            {
                return false;
            }
            using (var mine = new MemoryStream())
            using (var theirs = new MemoryStream())
            {
                Serializer.Serialize(mine, this);
                Serializer.Serialize(theirs, other);
                return mine.ToArray().SequenceEqual(theirs.ToArray());
            }
        }

        /// <summary>
        /// No actuators, functions, restrictions or hardware assignments.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return actuators.Count == 0 && basicSeatFunctions.Count == 0 && combinedSeatFunctions.Count == 0
                       && restrictions.Count == 0 && fallbackRestrictions.Count == 0 && hwAssignments.Count == 0;
            }
        }
    }

    /// <summary>
    /// Looks up the meta types of the seat settings.
    /// </summary>
    internal static class SeatMetaTypes
    {
        internal static Int32ParameterType Integer(SeatMetaTypeGuids guid, X1MetaStore metaStore)
        {
            return MetaTypeFactory.Instance.GetIntegerTypeFromMetaStore((uint)guid, metaStore);
        }

        /// <summary>
        /// Never null: a type the store does not hold gives an enum type without enumerators.
        /// </summary>
        internal static EnumParameterType Enum(SeatMetaTypeGuids guid, X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            return MetaTypeFactory.Instance.GetEnumTypeFromMetaStore((uint)guid, metaStore, textContainer)
                   ?? new EnumParameterType { EnumDispTypeRef = new EnumTypeDefinition { EnumeratorValues = new List<uint>(), EtorDispNameGuids = new List<uint>() } };
        }

        internal static uint DefaultOf(EnumParameterType type)
        {
            return type?.DefaultValue ?? 0;
        }

        internal static int DefaultOf(Int32ParameterType type)
        {
            return type?.DefaultValue ?? 0;
        }
    }

    public partial class SeatFunctionCommon
    {
        public Int32ParameterType TimeoutType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            TimeoutType = SeatMetaTypes.Integer(SeatMetaTypeGuids.Timeout, metaStore);
        }

        internal void SetDefaults()
        {
            timeout = (uint)SeatMetaTypes.DefaultOf(TimeoutType);
        }
    }

    public partial class BasicSeatFunction
    {
        public Int32ParameterType AccelerationType { get; private set; }
        public Int32ParameterType DecelerationType { get; private set; }
        public Int32ParameterType MaxSpeedType { get; private set; }
        public EnumParameterType ActuatorRefType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            AccelerationType = SeatMetaTypes.Integer(SeatMetaTypeGuids.Acceleration, metaStore);
            DecelerationType = SeatMetaTypes.Integer(SeatMetaTypeGuids.Deceleration, metaStore);
            MaxSpeedType = SeatMetaTypes.Integer(SeatMetaTypeGuids.MaxSpeed, metaStore);
            ActuatorRefType = SeatMetaTypes.Enum(SeatMetaTypeGuids.ActuatorId, metaStore, textContainer);
            common?.InitializeDataModel(metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            acceleration = (uint)SeatMetaTypes.DefaultOf(AccelerationType);
            deceleration = (uint)SeatMetaTypes.DefaultOf(DecelerationType);
            maxSpeed = (uint)SeatMetaTypes.DefaultOf(MaxSpeedType);
            common?.SetDefaults();
        }
    }

    public partial class Actuator
    {
        /// <summary>
        /// The logical actuator ids (enumerators) an actuator can take.
        /// </summary>
        public EnumParameterType OutputIdType { get; private set; }
        public Int32ParameterType CutoutCurrentType { get; private set; }
        public Float32ParameterType CutoutCurrentTypeF32 { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            OutputIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.ActuatorId, metaStore, textContainer);
            CutoutCurrentType = SeatMetaTypes.Integer(SeatMetaTypeGuids.CutoutCurrent, metaStore);
            CutoutCurrentTypeF32 = MetaTypeFactory.Instance.GetFloatTypeFromMetaStore((uint)SeatMetaTypeGuids.CutoutCurrentF32, metaStore) ?? new Float32ParameterType();
        }

        /// <summary>
        /// The logical id stays unset: an actuator counts only once one is chosen.
        /// </summary>
        internal void SetDefaults()
        {
            cutoutCurrent = (uint)SeatMetaTypes.DefaultOf(CutoutCurrentType);
        }
    }

    public partial class CombinedSeatFunction
    {
        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            if (common == null)
            {
                common = new SeatFunctionCommon();
            }
            common.InitializeDataModel(metaStore, textContainer);
        }

        /// <summary>
        /// The function id stays unset until the user picks the combined function.
        /// </summary>
        internal void SetDefaults()
        {
            common.SetDefaults();
        }
    }

    public partial class BasicSeatFunctionReference
    {
        /// <summary>
        /// A reference holds no value of a meta type: nothing to set up.
        /// </summary>
        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
        }

        /// <summary>
        /// The referenced function is set by whoever creates the reference.
        /// </summary>
        internal void SetDefaults()
        {
        }
    }

    public partial class Restriction
    {
        /// <summary>
        /// Fallback restrictions (isFallback) hold inclination conditions only; the condition editor
        /// offers them no other kind.
        /// </summary>
        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer, bool isFallback)
        {
            conditions.ForEach(condition => condition.InitializeDataModel(metaStore, textContainer));
            actuatorRestriction?.InitializeDataModel(metaStore, textContainer);
            driveRestriction?.InitializeDataModel(metaStore, textContainer);
            seatRestriction?.InitialiazeDataModel(metaStore, textContainer);
        }
    }

    public partial class ActuatorRestriction
    {
        public EnumParameterType RestrictionTypeType { get; private set; }
        public EnumParameterType ActuatorIdType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            RestrictionTypeType = SeatMetaTypes.Enum(SeatMetaTypeGuids.RestrictionType, metaStore, textContainer);
            ActuatorIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.ActuatorId, metaStore, textContainer);
        }

        internal void InitialiazeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            InitializeDataModel(metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            restriction = SeatMetaTypes.DefaultOf(RestrictionTypeType);
            actuatorId = SeatMetaTypes.DefaultOf(ActuatorIdType);
        }
    }

    public partial class DriveRestriction
    {
        public Int32ParameterType DriveLimitType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            DriveLimitType = SeatMetaTypes.Integer(SeatMetaTypeGuids.DriveLimit, metaStore);
        }

        internal void InitialiazeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            InitializeDataModel(metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            driveLimit = (uint)SeatMetaTypes.DefaultOf(DriveLimitType);
        }
    }

    public partial class SeatFunctionRestriction
    {
        public EnumParameterType RestrictionTypeType { get; private set; }
        public EnumParameterType FunctionIdType { get; private set; }

        internal void InitialiazeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            RestrictionTypeType = SeatMetaTypes.Enum(SeatMetaTypeGuids.RestrictionType, metaStore, textContainer);
            FunctionIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.FunctionId, metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            restrictionType = SeatMetaTypes.DefaultOf(RestrictionTypeType);
        }
    }

    public partial class Condition
    {
        public X1MetaStore MetaDefStore { get; private set; }

        internal SystemLanguageStorage TextContainer { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            MetaDefStore = metaStore;
            TextContainer = textContainer;
            actuatorPosition?.InitialiazeDataModel(metaStore, textContainer);
            endSwitch?.InitializeDataModel(metaStore, textContainer);
            tiltTreshold?.InitializeDataModel(metaStore, textContainer);
            driving?.InitializeDataModel(metaStore, textContainer);
            unreliableAngleSensing?.InitializeDataModel(metaStore, textContainer);
            actuatorAngle?.InitialiazeDataModel(metaStore, textContainer);
        }

        /// <summary>
        /// The names of the condition kinds the editor offers; the actuator kinds only when
        /// withActuators.
        /// </summary>
        public List<string> CreateConditionTypeNames(bool withActuators)
        {
            var names = new List<string> { AppResources.Seat_Switch_Condition, AppResources.Seat_Inclination_Condition };
            if (withActuators)
            {
                names.Add(AppResources.Seat_Actuator_Condition);
                names.Add(AppResources.Seat_ActuatorAngle_Condition);
            }
            names.Add(AppResources.Seat_Drive_Condition);
            names.Add(AppResources.Seat_UnreliableAngle_Condition);
            return names;
        }
    }

    public partial class ActuatorPosition
    {
        public EnumParameterType ActuatorIdType { get; private set; }
        public EnumParameterType PositionType { get; private set; }

        internal void InitialiazeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            ActuatorIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.ActuatorId, metaStore, textContainer);
            PositionType = SeatMetaTypes.Enum(SeatMetaTypeGuids.ActuatorPosition, metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            actuatorId = SeatMetaTypes.DefaultOf(ActuatorIdType);
            position = SeatMetaTypes.DefaultOf(PositionType);
        }
    }

    public partial class Switch
    {
        public EnumParameterType EndSwitchIdType { get; private set; }
        public EnumParameterType SwitchStateType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            EndSwitchIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.EndSwitchId, metaStore, textContainer);
            SwitchStateType = SeatMetaTypes.Enum(SeatMetaTypeGuids.SwitchState, metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            assignedlogicalEndSwitchId = SeatMetaTypes.DefaultOf(EndSwitchIdType);
            switchState = SeatMetaTypes.DefaultOf(SwitchStateType);
        }
    }

    public partial class InclinationSensorAngle
    {
        public EnumParameterType SensorIdType { get; private set; }
        public Int32ParameterType AngleType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            SensorIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.InclinationSensorId, metaStore, textContainer);
            AngleType = SeatMetaTypes.Integer(SeatMetaTypeGuids.Angle, metaStore);
        }

        /// <summary>
        /// Defaults to the seat recline sensor and the whole angle range of the meta type.
        /// </summary>
        internal void SetDefaults()
        {
            assignedLogicalInclinationSensorId = (uint)ch.jalvetia.econ.Resx.Guids.ModulSensorIds.InclinationSeatRecline;
            lowerAngle = AngleType?.AbsoluteMinimum ?? 0;
            upperAngle = AngleType?.AbsoluteMaximum ?? 0;
        }
    }

    public partial class Driving
    {
        public EnumParameterType DrivingState { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            DrivingState = SeatMetaTypes.Enum(SeatMetaTypeGuids.DrivingState, metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            drivingState = SeatMetaTypes.DefaultOf(DrivingState);
        }
    }

    public partial class UnreliableAngleSensing
    {
        public EnumParameterType SensorIdType { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            SensorIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.InclinationSensorId, metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            assignedLogicalInclinationSensorId = (uint)ch.jalvetia.econ.Resx.Guids.ModulSensorIds.InclinationSeatRecline;
        }
    }

    public partial class ActuatorAngle
    {
        public EnumParameterType ActuatorIdType { get; private set; }
        public Int32ParameterType AngleType { get; private set; }

        internal void InitialiazeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            ActuatorIdType = SeatMetaTypes.Enum(SeatMetaTypeGuids.ActuatorId, metaStore, textContainer);
            AngleType = SeatMetaTypes.Integer(SeatMetaTypeGuids.Angle, metaStore);
        }

        internal void SetDefaults()
        {
            actuatorId = SeatMetaTypes.DefaultOf(ActuatorIdType);
            lowerAngle = AngleType?.AbsoluteMinimum ?? 0;
            upperAngle = AngleType?.AbsoluteMaximum ?? 0;
        }
    }

    public partial class Mounting
    {
        public EnumParameterType DefinitionType { get; private set; }
        public EnumParameterType DirectionType { get; private set; }

        /// <summary>
        /// The settings' own names come from their meta types.
        /// </summary>
        public EntityBase DefinitionParameter => DefinitionType;
        public EntityBase DirectionParameter => DirectionType;

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            DefinitionType = SeatMetaTypes.Enum(SeatMetaTypeGuids.TiltAngleDefinition, metaStore, textContainer);
            DirectionType = SeatMetaTypes.Enum(SeatMetaTypeGuids.TiltAngleDirection, metaStore, textContainer);
        }

        internal void InitialiazeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            InitializeDataModel(metaStore, textContainer);
        }

        internal void SetDefaults()
        {
            tiltAngleDefinition = SeatMetaTypes.DefaultOf(DefinitionType);
            tiltAngleDirection = SeatMetaTypes.DefaultOf(DirectionType);
        }
    }

    public partial class HardwareAssignment
    {
        /// <summary>
        /// The required module of a device type, added when the assignment has none yet.
        /// </summary>
        public Module GetRequiredModule(uint deviceTypeId)
        {
            var module = requiredModules.FirstOrDefault(candidate => candidate.assignedDeviceTypeId == deviceTypeId);
            if (module == null)
            {
                module = new Module { assignedDeviceTypeId = deviceTypeId };
                requiredModules.Add(module);
            }
            return module;
        }
    }

    public partial class ModuleConfig
    {
        public X1MetaStore MetaDefStore { get; private set; }

        internal SystemLanguageStorage TextContainer { get; private set; }

        internal void InitializeDataModel(X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            MetaDefStore = metaStore;
            TextContainer = textContainer;
            foreach (var module in modules.Where(module => module.mounting != null))
            {
                module.mounting.InitializeDataModel(metaStore, textContainer);
            }
        }

        /// <summary>
        /// Removes the modules of the type a module name (as in ModuleNames) stands for.
        /// </summary>
        public void RemoveModule(string moduleName)
        {
            if (moduleName != null && Dependencies.ModulNames.TryGetValue(moduleName, out var moduleTypeId))
            {
                modules.RemoveAll(module => module.assignedModuleTypeId == moduleTypeId);
            }
        }
    }
}
