/*
 * Explicit values fix each option's integer, whatever order members take.
 */
namespace DORRIFEN.Utilities.Authenticode
{
    public enum RevocationCheckFlags
    {
        None = 0,
        WholeChain = 1
    }
}
