using System.Collections.Generic;

using Core.Logic.XPAHandler.Data;

using Jalvetia.Econ.Core.DataModel;

namespace Core.Logic.XPAHandler
{
    /// <summary>
    /// Utility class to handle the monitor data blocks e.g. create/init monitor values from binary data etc.
    /// </summary>
    public static class MonitorValueHandler
    {
        #region public methods

        /// <summary>
        /// Initializes (updates) the values for the monitors inside the MonitorRoot passed as parameter. If the Guid of a monitor and of a value inside the ParameterValueDataContainer match then the value of the monitor inside the Monitorroot will be updated.
        /// </summary>
        /// <param name="monitorRoot">The MOnitorRoot containing the instances of monitors</param>
        /// <param name="monitorValueDataContainer">the monitor values (binary xpa data) inside a ParameterValueDataContainer.</param>
        public static void InitMonitorValues(MonitorRoot monitorRoot, ParameterValueDataContainer monitorValueDataContainer)
        {
            // All three containers must be present. If any one is null, none of the values are
            // applied. monitorRoot itself is not checked.
            if(monitorValueDataContainer == null || monitorValueDataContainer.DataBlockEnumContainer == null || monitorValueDataContainer.DataBlockFloatContainer == null || monitorValueDataContainer.DataBlockInt32Container == null)
            {
                return;
            }
            // Values are applied enum first, then float, then int. A Guid present in two
            // containers ends with the later block's value, assuming SetSimpleValue matches by
            // Guid as documented.
            foreach(DataBlockEnum enumDataBlock in monitorValueDataContainer.DataBlockEnumContainer)
            {
                EnumMonitorValue enumMonitorValue = new EnumMonitorValue { Guid = enumDataBlock.Guid, ActualValue = enumDataBlock.ActualValue, DataType = ParameterDataType.Enum };
                monitorRoot.SetSimpleValue(enumMonitorValue);
            }
            foreach (DataBlockFloat float32DataBlock in monitorValueDataContainer.DataBlockFloatContainer)
            {
                Float32MonitorValue float32MonitorValue = new Float32MonitorValue { Guid = float32DataBlock.Guid, ActualValue = float32DataBlock.ActualValue, DataType = ParameterDataType.Float };
                monitorRoot.SetSimpleValue(float32MonitorValue);
            }
            foreach (DataBlockInt32 int32DataBlock in monitorValueDataContainer.DataBlockInt32Container)
            {
                Int32MonitorValue int32MonitorValue = new Int32MonitorValue { Guid = int32DataBlock.Guid, ActualValue = int32DataBlock.ActualValue, DataType = ParameterDataType.Int32 };
                monitorRoot.SetSimpleValue(int32MonitorValue);
            }
        }

        /// <summary>
        /// Creates a ParameterValueDataContainer from a list of BaseMonitorValue instances.
        /// </summary>
        /// <param name="monitorList">The list containing the instances of a BaseMonitorValue derived class.</param>
        /// <returns>return the ParameterValueDataContainer with the contents of the monitorList inside</returns>
        /// <remarks>Used to serialize a list of BaseMonitorValue derived instances.</remarks>
        public static ParameterValueDataContainer CreateMonitorDataContainer(List<BaseMonitorValue> monitorList)
        {
            ParameterValueDataContainer monitorValueDataContainer = new ParameterValueDataContainer { Magic = ParameterMagic.CURRENT };
            // A null monitorList throws NullReferenceException here.
            foreach(BaseMonitorValue monitor in monitorList)
            {
                // Monitors with any other DataType are skipped without notice. Each cast throws
                // InvalidCastException if DataType does not match the monitor's concrete class.
                switch(monitor.DataType)
                {
                    case ParameterDataType.Int32:
                        DataBlockInt32 dataBlockInt32 = new DataBlockInt32 { ActualValue = ((Int32MonitorValue)monitor).ActualValue, Guid = monitor.Guid };
                        monitorValueDataContainer.DataBlockInt32Container.Add(dataBlockInt32);
                        break;
                    case ParameterDataType.Enum:
                        DataBlockEnum dataBlockEnum = new DataBlockEnum { ActualValue = ((EnumMonitorValue)monitor).ActualValue, Guid = monitor.Guid };
                        monitorValueDataContainer.DataBlockEnumContainer.Add(dataBlockEnum);
                        break;
                    case ParameterDataType.Float:
                        DataBlockFloat dataBlockFloat = new DataBlockFloat { ActualValue = ((Float32MonitorValue)monitor).ActualValue, Guid = monitor.Guid };
                        monitorValueDataContainer.DataBlockFloatContainer.Add(dataBlockFloat);
                        break;
                }
            }
            return monitorValueDataContainer;
        }

        #endregion
    }
}
