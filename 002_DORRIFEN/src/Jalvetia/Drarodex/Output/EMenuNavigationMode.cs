/*
 * Defines three uint-backed menu navigation modes: manual is 0, auto repeat is 1 and auto change
 * is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EMenuNavigationMode : uint
	{
		EE_MNM_MANUAL = 0u,
		EE_MNM_AUTO_REPEAT,
		EE_MNM_AUTO_CHANGE
	}
}
