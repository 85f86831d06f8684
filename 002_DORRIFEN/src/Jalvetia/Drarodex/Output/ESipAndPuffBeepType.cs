/*
 * Defines uint-backed sip-and-puff beep types: off is 0, continuous is 1 and short is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESipAndPuffBeepType : uint
	{
		EE_SIPANDPUFF_BEEP_TYPE_OFF,
		EE_SIPANDPUFF_BEEP_TYPE_CONTINUOUS,
		EE_SIPANDPUFF_BEEP_TYPE_SHORT
	}
}
