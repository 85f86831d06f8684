namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Status of a Gobex transfer as reported by the target. The loader states share the values
    /// of the transfer states: both checks of the entry status test the same four values.
    /// </summary>
    public enum GobexStatus
    {
        Ok,
        Failed,
        Data,
        Abort,
        LDR_STATUS_BUSY = Failed,
        LDR_STATUS_START_RUN_APP = Ok,
        LDR_STATUS_DATA_IO = Data,
        LDR_STATUS_PAUSE = Abort
    }
}
