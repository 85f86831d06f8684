/*
 * Serializes battery statistic data with protobuf-net into a new MemoryStream that is always
 * handed back; exceptions are dropped, so the stream may be empty or partly filled.
 */
namespace Jalvetia.Econ.Core.Logic.MetaExport
{
    using System;
    using System.IO;

    using ProtoBuf;

    public static class SerializeBatteryStatistics
    {
        public static void DoSerialize(jalvetia_ex1_bbc_battery_statistic.BatteryStatisticData aBatteryStatistic, out MemoryStream stream)
        {
            stream = new MemoryStream();
            try
            {
                Serializer.Serialize(stream, aBatteryStatistic);
            }
            catch (Exception)
            {
            }
        }
    }
}
