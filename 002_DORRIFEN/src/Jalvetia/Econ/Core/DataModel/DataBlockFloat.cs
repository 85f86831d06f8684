using ProtoBuf;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Value of one Float parameter or monitor value as stored in a parameter data container
    /// </summary>
    [ProtoContract]
    public class DataBlockFloat
    {
        [ProtoMember(1)]
        public uint Guid { get; set; }

        [ProtoMember(2)]
        public float ActualValue { get; set; }

        [ProtoMember(3)]
        public bool HasChanged { get; set; }
    }
}
