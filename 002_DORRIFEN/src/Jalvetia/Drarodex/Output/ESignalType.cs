/*
 * Defines uint-backed signal polarity: low active is 0 and high active is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESignalType : uint
	{
		EE_SIGNAL_TYPE_LOW_ACTIVE,
		EE_SIGNAL_TYPE_HIGH_ACTIVE
	}
}
