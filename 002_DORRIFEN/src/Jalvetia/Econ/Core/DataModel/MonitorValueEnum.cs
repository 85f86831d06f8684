/*
 * Turns raw monitor bytes into the text of an enum monitor value. GetValue decodes an integer from
 * the start of the buffer according to the CAN data type and prints it in invariant culture.
 * GetValueIndexes lists the enumerator values of the monitor's enum display type, and GetUnit
 * returns no unit.
 */
using System;
using System.Globalization;


namespace Jalvetia.Econ.Core.DataModel
{

    /// <summary>
    /// represents  a  monitor  value of type  enum
    /// </summary>
    class MonitorValueEnum : MonitorValue
    {
        public override string GetValueIndexes(BaseMonitorValue baseMonitor)
        {
            EnumMonitorValue enumMonValue = baseMonitor as EnumMonitorValue;
            // baseMonitor must be an EnumMonitorValue with its type and display type set;
            // enumerator values 0, 1 and 2 join to "0,1,2".
            return (String.Join(",", enumMonValue.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues));
        }

        public override string GetUnit(BaseMonitorValue baseMonitor)
        {
            return (string.Empty);
        }

        public override string GetValue(jalvetia.x1meta.MonitorDataType canDataType, float conversionFactor, byte[] data, uint dataSize)
        {
            int actualValue = 0;
            // Int8 and Bool take the first byte as unsigned, so 0xFF reads as 255; the chain below
            // assigns the same value again for these types.
            if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int8))
            {
                actualValue = data[0];
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Bool))
            {
                actualValue = data[0];
            }

            // Decoding always starts at index 0, and dataSize appears only in the error text. data
            // must therefore hold at least 2 bytes for the 16-bit types and 4 for the 32-bit ones,
            // read in the machine's byte order.
            if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int16))
            {
                actualValue = BitConverter.ToInt16(data, 0);
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Uint16))
            {
                actualValue = BitConverter.ToUInt16(data, 0);
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Bool))
            {
                actualValue = data[0];
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int8))
            {
                actualValue = data[0];
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Int32))
            {
                actualValue = BitConverter.ToInt32(data, 0);
            }
            else if (canDataType.Equals(jalvetia.x1meta.MonitorDataType.Data_Type_Uint32))
            {
                actualValue = (int)BitConverter.ToUInt32(data, 0);
            }
            else
            {
                // Any other data type, Float32 included, ends here with an exception.
                throw new Exception("Unsupported Data_type: " + canDataType + " for Enum and dataSize: " + dataSize);
            }
            return actualValue.ToString(CultureInfo.InvariantCulture);
        }

    }

}
