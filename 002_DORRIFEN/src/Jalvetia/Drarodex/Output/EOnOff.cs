/*
 * Defines uint-backed off and on as 0 and 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EOnOff : uint
	{
		EE_OO_OFF,
		EE_OO_ON
	}
}
