using ProtoBuf;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// One byte array value of a parameter set, as stored in a byte array block of an xpa file.
    /// </summary>
    [ProtoContract]
    public class ByteArrayDataContainer
    {
        [ProtoMember(1)]
        public ByteArrayMagic Magic { get; set; }

        [ProtoMember(2)]
        public byte[] Buffer { get; set; }

        [ProtoMember(3)]
        public bool HasChanged { get; set; }
    }
}
