/*
 * Serializes a battery statistic object into a new in-memory stream with protobuf-net. The stream
 * is created before serialization is attempted, so the caller gets a stream even when
 * serialization throws and the exception is discarded.
 */
using System;
using System.IO;
using jalvetia_ex1_bbc_battery_statistic;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Logic.MetaExport
{
    public class BatteryStatisticDataExporter
    {
        /// <summary>
        /// Write battery statistic data to protocol buffers stream.
        /// </summary>
        public static void SerializeBatteryStatisticData(BatteryStatisticData aBatteryStatisticData, out MemoryStream stream)
        {
            // serialize message
            stream = new MemoryStream();
            try
            {
                Serializer.Serialize(stream, aBatteryStatisticData);
            }
            catch (Exception)
            {
            }
        }
    }
}
