/*
 * Lists the commands the photo album manager control can issue.
 */
namespace DORRIFEN.Dialogs.Input
{
    public enum PhotoAlbumManagerControlCommandTyps
    {
        DoNothing,
        Upload,
        Download,
        OpenFile,
        Delete,
        DeleteAll,
        Cancel,
        Export,
        Import
    }
}
