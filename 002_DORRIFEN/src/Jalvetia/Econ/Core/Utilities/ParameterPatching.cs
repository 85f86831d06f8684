using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.Utilities
{
    /// <summary>
    /// The back-angle patch: the controller counts the total back angle and the inclination sensor
    /// angles from the horizontal, the program shows them 90 degrees on. Values of the patched
    /// parameters are shifted by 90 (times the target scale of a float) when shown and shifted
    /// back before they are written; enum and string parameters are never patched.
    /// </summary>
    public static class ParameterPatching
    {
        /// <summary>
        /// Fixed ids chosen here: nothing in the tree gives the controller's ids for these
        /// parameters, types and monitor values. They are distinct and must stay stable.
        /// </summary>
        public const uint TotalBackAngleHeadControl = 0x0B0A0001;
        public const uint TiltTresholdHeadControlType = 0x0B0A0002;
        public const uint InclinationSensorAngleType = 0x0B0A0003;
        public const uint LmAam1InclinationSensorTiltAngleXZ = 0x0B0A0004;
        public const uint LmtAm1InclinationSensorTiltAngleXZ = 0x0B0A0005;

        private const int Offset = 90;

        /// <summary>
        /// Set by the settings: the legacy back angle is shown as the controller counts it
        /// </summary>
        public static bool DisableBackAngle { get; set; }

        /// <summary>
        /// Patches the values and the ranges of all parameters of the model, each type once
        /// </summary>
        public static void PathModelRoot(ModelRoot model)
        {
            var patchedTypes = new HashSet<BaseParameterType>();
            foreach (var param in model.ParameterReferences)
            {
                Patch(param, 1, patchedTypes);
            }
        }

        /// <summary>
        /// Shifts the value of a patched parameter (and its range, if it has one) to the shown angle
        /// </summary>
        public static void TrySetPathValue(BaseParameter param)
        {
            Patch(param, 1, new HashSet<BaseParameterType>());
        }

        /// <summary>
        /// Shifts the value of a patched parameter back to the controller's angle
        /// </summary>
        public static void TryRemovePathValue(BaseParameter param)
        {
            Patch(param, -1, null);
        }

        /// <summary>
        /// Shifts the range of a patched type to the shown angles
        /// </summary>
        public static void TrySetPathValue(Float32ParameterType type)
        {
            if (!DisableBackAngle && IsPatchedType(type) && type.AbsoluteMaximum > type.AbsoluteMinimum)
            {
                float offset = FloatOffset(type);
                type.AbsoluteMinimum += offset;
                type.AbsoluteMaximum += offset;
            }
        }

        /// <summary>
        /// Shifts the range of a patched type to the shown angles
        /// </summary>
        public static void TrySetPathValue(Int32ParameterType type)
        {
            if (!DisableBackAngle && IsPatchedType(type) && type.AbsoluteMaximum > type.AbsoluteMinimum)
            {
                type.AbsoluteMinimum += Offset;
                type.AbsoluteMaximum += Offset;
            }
        }

        /// <summary>
        /// The shown value of a monitor value of the given id
        /// </summary>
        public static int TrySetMonitorPathValue(int value, uint guid)
        {
            return IsPatchedMonitor(guid) ? value + Offset : value;
        }

        /// <summary>
        /// The shown value of a monitor value of the given id
        /// </summary>
        public static float TrySetMonitorPathValue(float value, uint guid)
        {
            return IsPatchedMonitor(guid) ? value + Offset : value;
        }

        /// <summary>
        /// The shown actual value of a monitor value (each kind keeps it in its own typed
        /// ActualValue, as the device and the file set it)
        /// </summary>
        public static object PatchedActualValue(BaseMonitorValue monitor)
        {
            object value = monitor is Int32MonitorValue int32Monitor ? int32Monitor.ActualValue
                : monitor is Float32MonitorValue float32Monitor ? float32Monitor.ActualValue
                : monitor is EnumMonitorValue enumMonitor ? enumMonitor.ActualValue
                : monitor.ActualValue;
            if (value is int intValue)
            {
                return TrySetMonitorPathValue(intValue, monitor.Guid);
            }
            if (value is float floatValue)
            {
                return TrySetMonitorPathValue(floatValue, monitor.Guid);
            }
            return value;
        }

        private static bool IsPatchedMonitor(uint guid)
        {
            return !DisableBackAngle &&
                   (guid == LmAam1InclinationSensorTiltAngleXZ || guid == LmtAm1InclinationSensorTiltAngleXZ);
        }

        private static bool IsPatchedType(BaseParameterType type)
        {
            return type != null && (type.Guid == InclinationSensorAngleType || type.Guid == TiltTresholdHeadControlType);
        }

        private static float FloatOffset(Float32ParameterType type)
        {
            return type != null && type.TargetScale != 0 ? Offset * type.TargetScale : Offset;
        }

        /// <summary>
        /// Shifts the value by sign times the offset; with patchedTypes, the range of a type not yet
        /// in it too (and the parameter's own limits)
        /// </summary>
        private static void Patch(BaseParameter param, int sign, HashSet<BaseParameterType> patchedTypes)
        {
            if (DisableBackAngle)
            {
                return;
            }
            if (param is Int32Parameter intParam)
            {
                var type = intParam.Int32ParamTypeRef;
                if (param.Guid == TotalBackAngleHeadControl || IsPatchedType(type))
                {
                    intParam.ActualValue += sign * Offset;
                    if (patchedTypes != null && type != null && patchedTypes.Add(type) &&
                        IsPatchedType(type) && type.AbsoluteMaximum > type.AbsoluteMinimum)
                    {
                        TrySetPathValue(type);
                        intParam.Minimum += Offset;
                        intParam.Maximum += Offset;
                    }
                }
            }
            else if (param is Float32Parameter floatParam)
            {
                var type = floatParam.Float32ParamTypeRef;
                if (param.Guid == TotalBackAngleHeadControl || IsPatchedType(type))
                {
                    float offset = FloatOffset(type);
                    floatParam.ActualValue += sign * offset;
                    if (patchedTypes != null && type != null && patchedTypes.Add(type) &&
                        IsPatchedType(type) && type.AbsoluteMaximum > type.AbsoluteMinimum)
                    {
                        TrySetPathValue(type);
                        floatParam.Minimum += offset;
                        floatParam.Maximum += offset;
                    }
                }
            }
        }
    }
}
