/*
 * Defines two uint-backed contact types: normally open is 0 and normally closed is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ENormallyOpenNormallyClosed : uint
	{
		EE_NO_NC_NOPEN,
		EE_NO_NC_NCLOSED
	}
}
