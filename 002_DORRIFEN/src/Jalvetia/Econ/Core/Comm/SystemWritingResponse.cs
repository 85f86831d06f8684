namespace Jalvetia.Econ.Core.Comm
{
    /// <summary>
    /// Outcome of writing a configuration (MIO, seat, battery statistic reset) to the system.
    /// The callers name the same outcomes differently; the aliases share the values.
    /// </summary>
    public enum SystemWritingResponse
    {
        SUCCESS,
        FAILURE,
        CANCELLED,
        Ok = SUCCESS,
        OK = SUCCESS,
        Success = SUCCESS,
        Succeed = SUCCESS,
        Failed = FAILURE,
        Error = FAILURE,
        FailedState = FAILURE,
        Aborted = CANCELLED
    }
}
