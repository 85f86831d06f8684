using jalvetia.x1meta;
using System;


namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Represents  the value of a monitor after it is read  from the device. </br>
    /// This  value  can be float, int32 or enum depending  on the define monitor type.
    /// </summary>
    abstract class MonitorValue
    {

        /// <summary>
        /// Each kind of value implements the same three steps: allowed values, unit, and the text
        /// of a raw reading.
        /// </summary>
        public abstract string GetValueIndexes(BaseMonitorValue baseMonitor);

        public abstract string GetUnit(BaseMonitorValue baseMonitor);

        /// <summary>
        /// Subclasses throw when they do not handle the CAN data type.
        /// </summary>
        public abstract string GetValue(MonitorDataType canDataType, float conversionFactor, byte[] data, uint dataSize);

        /// <summary>
        /// Any data type other than Float, Enum or Int32 gives null, so callers must check the
        /// result.
        /// </summary>
        public static MonitorValue Create(ParameterDataType aType)
        {
            switch (aType)
            {
                case ParameterDataType.Float:
                    return (MonitorValue)Activator.CreateInstance(typeof(MonitorValueFloat));
                case ParameterDataType.Enum:
                    return (MonitorValue)Activator.CreateInstance(typeof(MonitorValueEnum));
                case ParameterDataType.Int32:
                    return (MonitorValue)Activator.CreateInstance(typeof(MonitorValueInt32)); 
                default:
                    return null;
            }
        }
    }

    

}
