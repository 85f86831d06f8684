/*
 * Renders a raw int32 monitor reading as whole-number text. GetValue decodes the start of the
 * buffer according to the CAN data type, multiplies by the conversion factor when it is nonzero,
 * truncates the product and prints it in invariant culture. GetUnit looks up the unit symbol of
 * the monitor's Int32MonitorType, and GetValueIndexes returns an empty string.
 */
using System;
using System.Globalization;


namespace Jalvetia.Econ.Core.DataModel
{

    /// <summary>
    /// represents  a  monitor  value of type  int32
    /// </summary>
    class MonitorValueInt32 : MonitorValue
    {
        public override string GetValueIndexes(BaseMonitorValue baseMonitor)
        {
            return (string.Empty);
        }

        public override string GetUnit(BaseMonitorValue baseMonitor)
        {
            // The as-cast needs an Int32MonitorValue with Int32ParamTypeRef set; otherwise the
            // property access throws.
            string unit = JalvetiaUnits.LookupUnitScientificSymbol((baseMonitor as Int32MonitorValue).Int32ParamTypeRef.Unit);
            if (unit == null)
            {
                return (string.Empty);
            }
            else
            {
                return (unit);
            }
        }

        public override string GetValue(jalvetia.x1meta.MonitorDataType canDataType, float conversionFactor, byte[] data, uint dataSize)
        {
            // Each branch reads from index 0, and dataSize is used only in the error text.
            if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int16))
            {
                int tempValAct = BitConverter.ToInt16(data, 0);
                if (conversionFactor != 0)
                {
                    // The product is cut toward zero, not rounded: raw 15 with factor 0.5 gives 7,
                    // and raw -15 gives -7.
                    tempValAct = (int)(conversionFactor * tempValAct);
                }
                return (tempValAct.ToString(CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Uint16))
            {
                uint tempValAct = BitConverter.ToUInt16(data, 0);
                if (conversionFactor != 0)
                {
                    // Unsigned values are truncated the same way: raw 99 with factor 0.1 gives 9.
                    tempValAct = (uint)(conversionFactor * tempValAct);
                }
                return (tempValAct.ToString(CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int32))
            {
                int tempValAct = BitConverter.ToInt32(data, 0);
                if (conversionFactor != 0)
                {
                    tempValAct = (int)(conversionFactor * tempValAct);
                }
                return (tempValAct.ToString(CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Uint32))
            {
                uint tempValAct = BitConverter.ToUInt32(data, 0);
                if (conversionFactor != 0)
                {
                    tempValAct = (uint)(conversionFactor * tempValAct);
                }
                return (tempValAct.ToString(CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Float32))
            {
                float tempValAct = BitConverter.ToSingle(data, 0);
                if (conversionFactor != 0)
                {
                    tempValAct = conversionFactor * tempValAct;
                }
                // Float readings are cut to an integer after any scaling, so 2.9 prints as 2 even
                // with factor 0.
                return (((int)tempValAct).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // Int8, Bool and any other type not listed end here with an exception.
                throw new Exception("Unsupported Data_type: " + canDataType + " for Int32 and dataSize: " + dataSize);
            }

        }

    }

}
