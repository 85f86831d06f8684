/*
 * Serializes a mapped I/O configuration into a fresh MemoryStream with protobuf-net; serialization
 * errors are swallowed, so the caller may get an empty or partly written stream.
 */
namespace Jalvetia.Econ.Core.Logic.MetaExport
{
    using System;
    using System.IO;

    using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;

    using ProtoBuf;

    public class MioMappingExporter
    {
        public static void SerializeMioMapping(belviVel.MappedIoConfig aMappedIoList, out MemoryStream stream)
        {
            stream = new MemoryStream();
            try
            {
                Serializer.Serialize(stream, aMappedIoList);
            }
            catch (Exception)
            {
            }
        }
    }
}
