namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Modification state of a parameter value as shown by the parameter controls.
    /// </summary>
    public enum ValueModifiedState
    {
        UnModified,
        Default,
        Modified,
        ModifiedAndWritten,
        HasNotBeenWrittenToDevice,
        ModifiedDiffAsConnect,
        AsConnect,
        OutOfRange,
        OutOfStep,
        CtrlParVerified,
        CtrlParModified
    }
}
