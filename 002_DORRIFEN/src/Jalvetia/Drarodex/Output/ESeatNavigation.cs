/*
 * Defines uint-backed seat navigation styles: standard is 0 and advanced is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESeatNavigation : uint
	{
		EE_SN_STANDARD,
		EE_SN_ADVANCED
	}
}
