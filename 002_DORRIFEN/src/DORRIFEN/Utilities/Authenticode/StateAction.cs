/*
 * Explicit values fix each action's integer, whatever order members take.
 */
namespace DORRIFEN.Utilities.Authenticode
{
    public enum StateAction
    {
        Ignore = 0,
        Verify = 1,
        Close = 2,
        AutoCache = 3,
        AutoCacheFlush = 4
    }
}
