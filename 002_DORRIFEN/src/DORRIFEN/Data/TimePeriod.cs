/*
 * Two-value enum splitting a clock time into before and after noon.
 */
namespace DORRIFEN.Data
{
    public enum TimePeriod
    {
        am,
        pm
    }
}
