namespace jalvetia.ex1.logicalMaster.csrf
{
    /// <summary>
    /// What a button of a system function step does: select a value or adjust one.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"SelectorTypes")]
    public enum SelectorTypes
    {
        [global::ProtoBuf.ProtoEnum(Name = @"Select")]
        Select = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"Adjust")]
        Adjust = 1,
    }
}
