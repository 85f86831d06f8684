using ProtoBuf;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Value of one Int32 parameter or monitor value as stored in a parameter data container
    /// </summary>
    [ProtoContract]
    public class DataBlockInt32
    {
        [ProtoMember(1)]
        public uint Guid { get; set; }

        [ProtoMember(2)]
        public int ActualValue { get; set; }

        [ProtoMember(3)]
        public bool HasChanged { get; set; }
    }
}
