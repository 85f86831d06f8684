namespace DORRIFEN.Controls.Commands
{
    /// <summary>
    /// Input command from the Mio support control.
    /// </summary>
    public enum MioCommandTypes
    {
        DoNothing
    }
}
