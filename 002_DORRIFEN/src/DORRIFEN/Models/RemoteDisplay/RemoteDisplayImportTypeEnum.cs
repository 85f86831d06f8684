/*
 * Four import source variants; with no explicit values, declaration order fixes each integer.
 */
namespace DORRIFEN.Models.RemoteDisplay
{
    public enum RemoteDisplayImportTypeEnum
    {
        RemoteDisplayImportHcs,
        RemoteDisplayImportDm,
        RemoteDisplayImportPrideHcs,
        RemoteDisplayImportPrideHcAd
    }
}
