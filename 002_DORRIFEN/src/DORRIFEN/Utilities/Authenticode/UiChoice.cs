/*
 * Explicit values fix each choice's integer; no member is zero.
 */
namespace DORRIFEN.Utilities.Authenticode
{
    public enum UiChoice
    {
        All = 1,
        NoUI = 2,
        NoBad = 3,
        NoGood = 4
    }
}
