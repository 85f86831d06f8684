using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using ProtoBuf;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// The parameter (or monitor) values of a parameter set, as stored in the value block of an xpa file.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(PatchParameterValueDataContainer))]
    public class ParameterValueDataContainer
    {
        public ParameterValueDataContainer()
        {
        }

        /// <summary>
        /// Builds a container holding the same values as the given one.
        /// </summary>
        public ParameterValueDataContainer(ParameterValueDataContainer other)
        {
            Magic = other.Magic;
            DataBlockInt32Container.AddRange(other.DataBlockInt32Container);
            DataBlockFloatContainer.AddRange(other.DataBlockFloatContainer);
            DataBlockEnumContainer.AddRange(other.DataBlockEnumContainer);
            DataBlockStringContainer.AddRange(other.DataBlockStringContainer);
        }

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
    }
}
