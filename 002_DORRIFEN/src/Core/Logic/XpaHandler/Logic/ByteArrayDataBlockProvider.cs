using Core.Logic.XPAHandler.Data;

namespace Core.Logic.XPAHandler.Logic
{
    /// <summary>
    /// Implements the serialization of byte array data containers.
    /// </summary>
    public static class ByteArrayDataBlockProvider
    {
        /// <summary>
        /// convert byte array data to stream
        /// </summary>
        /// <param name="aByteArrayDataContainer">byte array data container</param>
        /// <returns>stream of byte array data</returns>
        public static byte[] ParameterValueDataToStream(ByteArrayDataContainer aByteArrayDataContainer)
        {
            var ms = new System.IO.MemoryStream();
            // protobuf-net is used, so ByteArrayDataContainer must carry protobuf contract
            // attributes.
            ProtoBuf.Serializer.Serialize(ms, aByteArrayDataContainer);
            return ms.ToArray();
        }

        /// <summary>
        /// Convert a stream into a byte array data container
        /// </summary>
        /// <param name="aParameterValueDataStream">stream of byte array data</param>
        /// <returns>byte array data container</returns>
        public static ByteArrayDataContainer ParameterValueDataFromStream(byte[] aParameterValueDataStream)
        {
            var ms = new System.IO.MemoryStream(aParameterValueDataStream);
            // This reads the whole array, and a null argument throws in the MemoryStream
            // constructor.
            return ProtoBuf.Serializer.Deserialize<ByteArrayDataContainer>(ms);
        }
    }
}
