using ProtoBuf;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// The values a patch file sets (as in a parameter value block), with its description and how it is applied (PatchMode 1 replaces).
    /// </summary>
    [ProtoContract]
    public class PatchParameterValueDataContainer : ParameterValueDataContainer
    {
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
