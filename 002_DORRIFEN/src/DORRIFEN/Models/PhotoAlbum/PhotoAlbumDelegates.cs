namespace DORRIFEN.Models.PhotoAlbum
{
    public delegate void CloseDialogEvent(bool aClose);

    /// <summary>
    /// Same name as DORRIFEN.Logic.ProgressEvent; qualify it when both namespaces are imported.
    /// </summary>
    public delegate void ProgressEvent(int aProgress);

    public delegate void ProgressInfoEvent(string aProgressInfo);
}
