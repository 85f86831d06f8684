/*
 * Explicit values fix each option's integer, whatever order members take.
 */
namespace DORRIFEN.Utilities.Authenticode
{
    public enum AllocMethod
    {
        HGlobal = 0,
        CoTaskMem = 1
    }
}
