/*
 * A protobuf-net contract enum with one member, CURRENT, serialised under that name with value
 * 1024.
 */
using ProtoBuf;

namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{
    [global::ProtoBuf.ProtoContract(Name = @"XpaFileListMagic")]
    public enum XpaFileListMagic {
		[global::ProtoBuf.ProtoEnum(Name = @"CURRENT", Value = 1024)]
		CURRENT = 1024
	}
}
