using belviVel;

namespace DORRIFEN.Logic
{
    public delegate void GobexCompletedEvent(bool success);

    /// <summary>
    /// Same name exists in DORRIFEN.Models.PhotoAlbum; qualify it when both namespaces are imported.
    /// </summary>
    public delegate void ProgressEvent(int aProgress);

    public delegate void WriteMioParamsEvent(MappedIoConfig aMioMapping);
}
