/*
 * Defines two uint-backed measurement systems: US is 0 and EU is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMetricSystem : uint
	{
		EE_METRIC_SYSTEM_US,
		EE_METRIC_SYSTEM_EU
	}
}
