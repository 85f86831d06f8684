/*
 * Explicit values fix each choice's integer; no member is zero.
 */
namespace DORRIFEN.Utilities.Authenticode
{
    public enum UnionChoice
    {
        File = 1,
        Catalog = 2,
        Blob = 3,
        Signer = 4,
        Cert = 5
    }
}
