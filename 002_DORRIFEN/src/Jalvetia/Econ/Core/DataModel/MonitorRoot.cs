using System;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// The model of the monitor values, built like the parameter model
    /// </summary>
    public class MonitorRoot : ModelRoot
    {
        /// <summary>
        /// Sets a monitor value from the bytes the controller sent
        /// </summary>
        public static void SetMonitorValue(BaseParameter monitor, byte[] value)
        {
            SetGobexValue(monitor, value);
        }

        /// <summary>
        /// Copies the value of monitor onto the model's monitor value of the same guid and type
        /// </summary>
        public void SetSimpleValue(BaseMonitorValue monitor)
        {
            var target = GetParameterRef(monitor.Guid) as BaseMonitorValue;
            if (target != null && target.DataType == monitor.DataType)
            {
                target.GetValues(monitor);
            }
        }

        /// <summary>
        /// The raw value of a monitor value, as ModelRoot.GetSimpleParametersValue gives it for a
        /// parameter: an int or enum as its uint, a float as the uint of its bits, scaled back by
        /// its target scale (the inverse of SetMonitorValue)
        /// </summary>
        public static object GetSimpleParametersValue(BaseMonitorValue monitor)
        {
            switch (monitor)
            {
                case Int32MonitorValue int32Monitor:
                    return unchecked((uint)int32Monitor.ActualValue);
                case EnumMonitorValue enumMonitor:
                    return enumMonitor.ActualValue;
                case Float32MonitorValue floatMonitor:
                    float value = floatMonitor.ActualValue;
                    float targetScale = floatMonitor.Float32ParamTypeRef.TargetScale;
                    if (targetScale != 0f && targetScale != 1f)
                    {
                        value /= targetScale;
                    }
                    return BitConverter.SingleToUInt32Bits(value);
                default:
                    return GetSimpleParametersValue((BaseParameter)monitor);
            }
        }
    }
}
