using ProtoBuf;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Value of one Enum parameter or monitor value as stored in a parameter data container
    /// </summary>
    [ProtoContract]
    public class DataBlockEnum
    {
        [ProtoMember(1)]
        public uint Guid { get; set; }

        [ProtoMember(2)]
        public uint ActualValue { get; set; }

        [ProtoMember(3)]
        public bool HasChanged { get; set; }
    }
}
