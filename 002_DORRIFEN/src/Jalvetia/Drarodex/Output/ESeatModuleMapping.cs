/*
 * Defines uint-backed seat module mappings: multi is 0 and single is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatModuleMapping : uint
	{
		EE_MAPPING_TYPE_MULTI,
		EE_MAPPING_TYPE_SINGLE
	}
}
