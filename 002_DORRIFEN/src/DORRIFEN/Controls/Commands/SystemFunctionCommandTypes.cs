namespace DORRIFEN.Controls.Commands
{
    /// <summary>
    /// Input command from the system function control.
    /// </summary>
    public enum SystemFunctionCommandTypes
    {
        DoNothing
    }
}
