/*
 * Renders a raw float monitor reading as text. GetValue decodes a number from the start of the
 * buffer according to the CAN data type, scales it by the conversion factor and prints it with
 * three decimals in invariant culture. GetUnit looks up the unit symbol of the monitor's
 * Float32MonitorType, and GetValueIndexes returns an empty string.
 */
using System;
using System.Globalization;


namespace Jalvetia.Econ.Core.DataModel
{

    class MonitorValueFloat : MonitorValue
    {
        public override string GetValueIndexes(BaseMonitorValue baseMonitor)
        {          
            return (string.Empty);
        }

        public override string GetUnit(BaseMonitorValue baseMonitor)
        {
            // baseMonitor must be a Float32MonitorValue with a type set; otherwise the as-cast
            // gives null and the property access throws.
            string  unit  = JalvetiaUnits.LookupUnitScientificSymbol ((baseMonitor as Float32MonitorValue).Float32ParamTypeRef.Unit);
            // A unit with no symbol shows as empty text instead of null.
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
            if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int16))
            {
                // Every branch reads from index 0 and uses dataSize only in the error text, so
                // data needs at least as many bytes as the type reads.
                double tempActualValue = BitConverter.ToInt16(data, 0);
                // A factor of 0 means no scaling: raw 250 with factor 0 prints 250.000, and with
                // factor 0.1 it prints 25.000.
                if (conversionFactor != 0)
                {
                    tempActualValue = conversionFactor * tempActualValue;
                }
                // "F3" with invariant culture always prints a dot and three decimals, so 1.23456
                // becomes 1.235.
                return (tempActualValue.ToString("F3", CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Uint16))
            {
                double tempActualValue = BitConverter.ToUInt16(data, 0);
                if (conversionFactor != 0)
                {
                    tempActualValue = conversionFactor * tempActualValue;
                }
                return (tempActualValue.ToString("F3", CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Float32))
            {
                double tempActualValue = BitConverter.ToSingle(data, 0);
                if (conversionFactor != 0)
                {
                    tempActualValue = conversionFactor * tempActualValue;
                }
                return (tempActualValue.ToString("F3", CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int32))
            {
                double tempActualValue = BitConverter.ToInt32(data, 0);
                if (conversionFactor != 0)
                {
                    tempActualValue = conversionFactor * tempActualValue;
                }
                return (tempActualValue.ToString("F3", CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Uint32))
            {
                double tempActualValue = BitConverter.ToUInt32(data, 0);
                if (conversionFactor != 0)
                {
                    tempActualValue = conversionFactor * tempActualValue;
                }
                return (tempActualValue.ToString("F3", CultureInfo.InvariantCulture));
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int8))
            {
                // Int8 reads one byte with sign, so 0xFF shows as -1, not 255.
                double tempActualValue = (sbyte)data[0];
                if (conversionFactor != 0)
                {
                    tempActualValue = conversionFactor * tempActualValue;
                }
                return (tempActualValue.ToString("F3", CultureInfo.InvariantCulture));
            }
            else
            {
                // Bool and any other type not listed above end here with an exception.
                throw new Exception("Unsupported Data_type: " + canDataType + " for Float and dataSize: " + dataSize);
            }

        }

    }

}
