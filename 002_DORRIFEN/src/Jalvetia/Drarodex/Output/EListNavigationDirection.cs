/*
 * Defines five uint-backed list navigation directions numbered 0 to 4, with inactive last.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EListNavigationDirection : uint
	{
		EE_LND_SCROLL_UP = 0u,
		EE_LND_BACK_UP,
		EE_LND_SCROLL_DOWN,
		EE_LND_SELECT,
		EE_LND_INACTIVE
	}
}
