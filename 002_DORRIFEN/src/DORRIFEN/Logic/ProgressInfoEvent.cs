namespace DORRIFEN.Logic
{
    /// <summary>
    /// Delegate for progress info
    /// </summary>
    public delegate void ProgressInfoEvent(string aProgressInfo);
}
