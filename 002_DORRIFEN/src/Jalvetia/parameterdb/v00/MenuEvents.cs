namespace jalvetia.parameterdb.v00
{
    /// <summary>
    /// Asks whether the menu may be used now; false while a system function runs.
    /// </summary>
    public delegate bool CheckMenuActiveEvent();
}
