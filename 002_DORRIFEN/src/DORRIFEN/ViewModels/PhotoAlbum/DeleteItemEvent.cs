/*
 * Delete callback taking an object, so handlers must cast it.
 */
namespace DORRIFEN.ViewModels.PhotoAlbum
{
    public delegate void DeleteItemEvent(object control);
}
