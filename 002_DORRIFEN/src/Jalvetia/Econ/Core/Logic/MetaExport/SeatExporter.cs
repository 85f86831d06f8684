/*
 * Serializes a seat configuration into a fresh MemoryStream with protobuf-net; any exception is
 * discarded, so the returned stream may be empty or partly written.
 */
namespace Jalvetia.Econ.Core.Logic.MetaExport
{
    using System;
    using System.IO;

    using prineNia;

    using ProtoBuf;

    public static class SeatExporter
    {
        public static void SerializeSeatConfig(SeatConfig modeSeatConfig, out MemoryStream stream)
        {
            stream = new MemoryStream();
            try
            {
                Serializer.Serialize(stream, modeSeatConfig);
            }
            catch (Exception)
            {
            }
        }
    }
}
