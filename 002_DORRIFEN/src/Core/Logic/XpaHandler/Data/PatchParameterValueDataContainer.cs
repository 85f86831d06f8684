using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using ProtoBuf;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// The values a patch file sets, with its description and how it is applied (PatchMode 1 replaces).
    /// </summary>
    [ProtoContract]
    public class PatchParameterValueDataContainer
    {
        [ProtoMember(1)]
        public ParameterMagic Magic { get; set; }

        [ProtoMember(2)]
        public List<DataBlockInt32> DataBlockInt32Container { get; } = new List<DataBlockInt32>();

        [ProtoMember(3)]
        public List<DataBlockFloat> DataBlockFloatContainer { get; } = new List<DataBlockFloat>();

        [ProtoMember(4)]
        public List<DataBlockEnum> DataBlockEnumContainer { get; } = new List<DataBlockEnum>();

        [ProtoMember(5)]
        public List<DataBlockString> DataBlockStringContainer { get; } = new List<DataBlockString>();

        [ProtoMember(6)]
        public string Description { get; set; }

        [ProtoMember(7)]
        public uint PatchMode { get; set; }

        [ProtoMember(8)]
        public bool PatchSeat { get; set; }

        [ProtoMember(9)]
        public bool PatchMio { get; set; }
    }
}
