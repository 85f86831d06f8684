/*
 * Explicit values fix each context's integer, whatever order members take.
 */
namespace DORRIFEN.Utilities.Authenticode
{
    public enum UiContext
    {
        Execute = 0,
        Install = 1
    }
}
