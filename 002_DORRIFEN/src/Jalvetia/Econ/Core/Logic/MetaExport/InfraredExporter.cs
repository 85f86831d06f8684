using System;
using System.IO;
using belviVel;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Logic.MetaExport
{
    /// <summary>
    /// Each method always returns a new stream. A serialization error is swallowed, and the stream
    /// may then be empty or hold partial data.
    /// </summary>
    public static class InfraredExporter
    {

        /// <summary>
        /// Write IR codes to protocol buffers stream.
        /// </summary>
        public static void SerializeIrCodeConfig(IRCode irCodeConfig, out MemoryStream stream)
        {
            // serialize RC message
            stream = new MemoryStream();
            try
            {
                // The stream is left positioned at its end, so callers must seek to 0 before
                // reading.
                Serializer.Serialize(stream, irCodeConfig);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Write IRConfiguration to protocol buffers stream.
        /// </summary>
        public static void SerializeIrMenuConfig(IRConfiguration irMenuConfig, out MemoryStream stream)
        {
            // serialize RC message
            stream = new MemoryStream();
            try
            {
                Serializer.Serialize(stream, irMenuConfig);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Write IRScreen to protocol buffers stream.
        /// </summary>
        public static void SerializeIrScreen(IRScreen irScreen, out MemoryStream stream)
        {
            // serialize RC message
            stream = new MemoryStream();
            try
            {
                Serializer.Serialize(stream, irScreen);
            }
            catch (Exception)
            {
            }
        }
    }
}
