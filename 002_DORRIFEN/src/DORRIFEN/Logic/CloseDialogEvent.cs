namespace DORRIFEN.Logic
{
    /// <summary>
    /// Event to close a dialog.
    /// </summary>
    /// <param name="aClose">To close a dialog, set it to true.</param>
    public delegate void CloseDialogEvent(bool aClose);
}
